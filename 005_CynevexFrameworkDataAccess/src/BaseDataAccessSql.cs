namespace Cynevex.Framework.DataAccess
{
    // System Namespaces
    #region System Namespaces

    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    // Enterprise Library Namespaces
    #region Enterprise Library Namespaces

    using Microsoft.Practices.EnterpriseLibrary.Data;
    using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

    #endregion

    using Entities;
    using Entities.Attributes;

    using Cynevex.Framework.Core.Interfaces;

    #endregion

    /// <summary>
    /// Base data access object with common data access functionality.
    /// </summary>
    #region MSDN Documentation

    /// <remarks>
    /// The database connection string defined in the constructor for the BaseDataAccessSql class is used for:<br/>
    /// (1) Querying stored procedures, update commands and other commands in the SQL Server database defined in the connection string.<br/>
    /// (2) The connection to the database is established using the connection string.
    /// </remarks>
    #endregion
    public class BaseDataAccessSql : IDisposable, IDataAccessObject
    {
        #region Private Members

        /// <summary>
        /// If this object has been disposed of already, then this prevents
        /// it from continually disposing of itself.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// SQL Server connection string. By default it is empty.
        /// Value can be overwritten accordingly using the appropriate constructor.
        /// </summary>
        private string _connectionString = String.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// A constructor invoking the new object initialization using the default (empty) database connection string.
        /// </summary>
        public BaseDataAccessSql()
        {
        }

        /// <summary>
        /// A constructor invoking the new object initialization with the specific database connection string.
        /// </summary>
        /// <param name="connectionString">Overwrites the database connection string by setting the value of connectionString argument.</param>
        public BaseDataAccessSql(string connectionString)
        {
            // The value is stored without checks. A derived class that overrides ConnectionString
            // makes it unused.
            _connectionString = connectionString;
        }
        #endregion

        #region IDataAccessObject implementation

        /// <summary>
        /// Checks whether an object is connected to the database.
        /// </summary>
        /// <value>
        /// Always false.
        /// </value>
        public bool IsConnected
        {
            // No connection is held between calls, because each operation creates its own database
            // instance. This therefore always returns false.
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// Connection String to the database to be used while executing a query.
        /// This must be overriden in the case of DataAccess object using Reporting database.
        /// </summary>
        protected virtual string ConnectionString
        {
            // Transactions and CreateDatabaseInstance both read the connection string through this
            // property, so an override redirects every operation in this class.
            get { return _connectionString; }
        }

        /// <summary>
        /// Begins a new database transaction with the specified IsolationLevel value.
        /// </summary>
        /// <param name="isolationLevel">One of the System.Data.IsolationLevel values that specifies the isolation level for the new transaction.</param>
        /// <returns>An object representing the new transaction.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Can't suppress if instance of the transaction is returned")]
        public IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Every call opens a new connection that only the returned transaction refers to,
            // since this class keeps no reference to it. The caller owns that transaction and must
            // end it with CommitTransaction or RollbackTransaction. The query and non-query
            // methods in this class take no transaction, so commands they run do not join this
            // one.
            SqlConnection conn = new SqlConnection(ConnectionString);
            conn.Open();
            return conn.BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// Begins a new database transaction.
        /// </summary>
        /// <returns>An object representing the new transaction.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Can't suppress if instance of the transaction is returned")]
        public IDbTransaction BeginTransaction()
        {
            // Same as the overload above, but uses the server's default isolation level. The open
            // connection is reachable only through the returned transaction.
            SqlConnection conn = new SqlConnection(ConnectionString);
            conn.Open();
            return conn.BeginTransaction();
        }

        /// <summary>
        /// Commits the database transaction.
        /// </summary>
        /// <param name="transaction">Specifies the transaction.</param>
        /// <returns>
        /// True if transaction was successfully committed.
        /// </returns>
        public bool CommitTransaction(ref IDbTransaction transaction)
        {
            // A null transaction is accepted and ignored, and the method still reports success.
            // This method never returns false; failures show up only as exceptions.
            if (transaction != null)
            {
                // Commit must come before Dispose, because disposing a SqlTransaction that was
                // never committed rolls it back. If Commit throws, the exception propagates, the
                // transaction is not disposed, and the caller's reference is left as it was.
                IDbConnection connection = transaction.Connection;
                transaction.Commit();
                transaction.Dispose();
                connection.Dispose();
                // Clearing the caller's reference makes a second CommitTransaction or
                // RollbackTransaction on the same variable a no-op.
                transaction = null;
            }
            return true;
        }

        /// <summary>
        /// Performs a rollback of the database transaction.
        /// </summary>
        /// <param name="transaction">Specifies the transaction.</param>
        /// <returns>
        /// True if transaction rollback was successful.
        /// </returns>
        public bool RollbackTransaction(ref IDbTransaction transaction)
        {
            // As with commit, a null transaction is a no-op and the result is always true.
            if (transaction != null)
            {
                // If Rollback throws, the exception propagates, the transaction is not disposed,
                // and the caller's reference is not cleared.
                IDbConnection connection = transaction.Connection;
                transaction.Rollback();
                transaction.Dispose();
                connection.Dispose();
                transaction = null;
            }
            return true;
        }
        #endregion
        #region IDisposable implementation
        #region MSDN Documentation

        /// <summary>
        /// Allow objects to release any private resources that it is using.
        /// </summary>
        /// <remarks>
        /// A <see cref="BaseDataAccessSql"/> which owns a connection should implement this method to
        /// free that connection if it is active.
        /// This method also calls <see cref="GC.SuppressFinalize"/> which requests
        /// the system not call the finalizer method for the specified object.
        /// Moreover, the Dispose method calls Dispose(true), which actually performs the resource release.
        /// Class deriving from the BaseDataAccessSql class should override the .<see cref="Dispose(Boolean)"/> method to release any private resources that it is using.
        /// </remarks>
        #endregion
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) runs first so cleanup finishes before finalization is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Creates a database instance using a specified connection string.
        /// </summary>
        /// <returns>
        /// An instance of a SqlDatabase object with the specified connection string.
        /// </returns>
        protected Database CreateDatabaseInstance()
        {
            // A new instance is made on every call, so nothing is shared or cached between
            // operations.
            return new SqlDatabase(ConnectionString);
        }
        #region IDisposable helper

        #region MSDN Documentation

        /// <summary>
        /// Clean up any resources being used by the <see cref="BaseDataAccessSql"/> object
        /// and by the inheriting object if the Dispose has not already been called.
        /// </summary>
        /// <param name="disposing">
        /// True if managed and unmanaged resources should be cleaned up.
        /// This method guards against the <see cref="Dispose(Boolean)"/> being called a second time.
        /// </param>
        /// <remarks>
        /// You should free all unmanaged resources that are represented by members of the class only.
        /// Derived classes should implement this method in the following way:
        /// protected override void Dispose(bool disposing)
        /// {
        /// if (!this.disposed)
        /// {
        ///    if (disposing)
        ///    {
        ///      // Release managed resources of other objects that support IDisposable.
        ///    }
        ///    // Release your own unmanaged resources.
        /// }
        /// // Note disposing has been done.
        /// this.disposed = true;
        /// // Call Dispose on your base class.
        /// base.Dispose(disposing);
        /// }
        /// Deriving classes should always call their base Dispose method.
        /// </remarks>
        #endregion
        protected virtual void Dispose(bool disposing)
        {
            // The base class holds no resources, so disposing only records that it happened.
            if (!_disposed)
            {
                if (disposing) { }
            }
            // The flag is set outside the check, so repeated calls stay harmless. Derived
            // overrides should still call this method.
            _disposed = true;
        }
        #endregion
        #endregion
        #region Protected Queries Methods

        /// <summary>
        /// Executes an SQL query.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="sql">The SQL query to execute.</param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL query.
        /// </returns>
        protected Collection<T> ExecuteSqlQuery<T>(string sql) where T : new()
        {
            // The cast binds null to the params array itself, not to a single parameter value, so
            // Execute receives a null array rather than an array holding one null.
            return ExecuteSqlQuery<T>(sql, (object[])null);
        }

        /// <summary>
        /// Execute an SQL query.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="sql">The SQL query to execute.</param>
        /// <param name="parameters">
        /// Additional parameters done the SQL query.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL query.
        /// </returns>
        protected Collection<T> ExecuteSqlQuery<T>(string sql, params object[] parameters) where T : new()
        {
            // The cast makes null the parameter mapper argument. Without it, null and parameters
            // could be taken as two elements of a new params array.
            return ExecuteSqlQuery<T>(sql, (IParameterMapper)null, parameters);
        }

        /// <summary>
        /// Execute an SQL query.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="sql">The SQL query to execute.</param>
        /// <param name="parameterMapper">
        /// The IParameterMapper object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the SQL query.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL query.
        /// </returns>
        protected Collection<T> ExecuteSqlQuery<T>(string sql, IParameterMapper parameterMapper, params object[] parameters) where T : new()
        {
            // The cast selects the row-mapper overload. A bare null would fit both the IRowMapper
            // and IResultSetMapper overloads and would not compile.
            return ExecuteSqlQuery<T>(sql, parameterMapper, (IRowMapper<T>)null, parameters);
        }

        /// <summary>
        /// Execute an SQL query.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="sql">The SQL query to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="rowMapper">
        /// The <see cref="IRowMapper"/> object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the SQL query.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL query.
        /// </returns>
        protected Collection<T> ExecuteSqlQuery<T>(string sql, IParameterMapper parameterMapper, IRowMapper<T> rowMapper, params object[] parameters) where T : new()
        {
            Database db = CreateDatabaseInstance();

            // A null mapper is replaced with one built from T's public properties. The defaults
            // are rebuilt by reflection on every call.
            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }

            if (rowMapper == null)
            {
                rowMapper = CreateDefaultRowMapper<T>();
            }

            // Data Accessor: Provides data access capabilities for individual rows from IDataReaders that are sourced from query results.
            var sqlDataAccessor = db.CreateSqlStringAccessor(sql, parameterMapper, rowMapper);

            // ToList reads every row before the method returns, so the accessor's deferred
            // enumeration cannot outlive this call. An empty result gives an empty collection, not
            // null.
            return new Collection<T>(sqlDataAccessor.Execute(parameters).ToList());
        }

        /// <summary>
        /// Execute an SQL query.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="sql">The SQL query to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="resultSetMapper">
        /// The <see cref="IResultSetMapper"/> object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the SQL query.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL query.
        /// </returns>
        protected Collection<T> ExecuteSqlQuery<T>(string sql, IParameterMapper parameterMapper, IResultSetMapper<T> resultSetMapper, params object[] parameters) where T : new()
        {
            Database db = CreateDatabaseInstance();

            // A result-set mapper has no default, unlike the row mapper, so null is rejected here.
            if (resultSetMapper == null)
            {
                throw new ArgumentNullException("resultSetMapper");
            }
            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }

            // Data Accessor: Provides data access capabilities for result sets from IDataReaders that are sourced from query results.
            var sqlDataAccessor = db.CreateSqlStringAccessor(sql, parameterMapper, resultSetMapper);

            // As above, all mapped objects are read into the collection before returning.
            return new Collection<T>(sqlDataAccessor.Execute(parameters).ToList());
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the SQL stored procedure.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected Collection<T> ExecuteSprocQuery<T>(string storedProcedure) where T : new()
        {
            return ExecuteSprocQuery<T>(storedProcedure, (object[])null);
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="parameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// A collection of all objects <see cref="T"/> returned by the stored procedure.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected Collection<T> ExecuteSprocQuery<T>(string storedProcedure, params object[] parameters) where T : new()
        {
            return ExecuteSprocQuery<T>(storedProcedure, (IParameterMapper)null, parameters);
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the stored procedure.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected Collection<T> ExecuteSprocQuery<T>(string storedProcedure, IParameterMapper parameterMapper, params object[] parameters) where T : new()
        {
            return ExecuteSprocQuery<T>(storedProcedure, parameterMapper, (IRowMapper<T>)null, parameters);
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="rowMapper">
        /// The <see cref="IRowMapper"/> object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the stored procedure.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected Collection<T> ExecuteSprocQuery<T>(string storedProcedure, IParameterMapper parameterMapper, IRowMapper<T> rowMapper, params object[] parameters) where T : new()
        {
            Database db = CreateDatabaseInstance();

            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }
            // Defaults are built per call, as in the SQL text overloads.
            if (rowMapper == null)
            {
                rowMapper = CreateDefaultRowMapper<T>();
            }

            // Data Accessor: Provides data access capabilities for individual rows from IDataReaders that are sourced from query results.
            var sprocDataAccessor = db.CreateSprocAccessor(storedProcedure, parameterMapper, rowMapper);

            // Reads all rows before returning. No rows gives an empty collection.
            return new Collection<T>(sprocDataAccessor.Execute(parameters).ToList());
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="resultSetMapper">
        /// The <see cref="IResultSetMapper"/> object.
        /// </param>
        /// <param name="parameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// A collection <see cref="Collection&lt;&gt;"/> of all objects <see cref="T"/> returned by the stored procedure.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected Collection<T> ExecuteSprocQuery<T>(string storedProcedure, IParameterMapper parameterMapper, IResultSetMapper<T> resultSetMapper, params object[] parameters)
        {
            // This is the only query overload without the new() constraint. It builds no default
            // row mapper, and CreateDefaultParameterMapper does not need one.
            Database db = CreateDatabaseInstance();

            if (resultSetMapper == null)
            {
                throw new ArgumentNullException("resultSetMapper");
            }
            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }

            // Data Accessor: Provides data access capabilities for result sets from IDataReaders that are sourced from query results.
            var sprocDataAccessor = db.CreateSprocAccessor(storedProcedure, parameterMapper, resultSetMapper);

            // The accessor's results are read fully here, so the collection is complete when
            // returned.
            return new Collection<T>(sprocDataAccessor.Execute(parameters).ToList());
        }
        #endregion

        #region Protected Non query Methods

        /// <summary>
        /// Executes an SQL command, which does not return the data (e.g. an INSERT, UPDATE command).
        /// </summary>
        /// <param name="sql">
        /// The Sql command to execute against the database.
        /// </param>
        /// <param name="data">
        /// The object having its type values mapped to the parameters, which are later set to the Sql command.
        /// </param>
        /// <param name="additionalParameters">
        /// Additional parameters done the Sql command.
        /// </param>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions.
        /// These properties define mapping into corresponding SQL statement parameters using the DefaultParameterMapper.
        /// </typeparam>
        protected int ExecuteSqlNonQuery<T>(string sql, T data, params object[] additionalParameters)
        {
            // Passing null for the mapper makes the full overload build the default one for T.
            return ExecuteSqlNonQuery(sql, null, data, additionalParameters);
        }

        /// <summary>
        /// Executes an SQL command, which does not return the data (e.g. an INSERT, UPDATE command).
        /// </summary>
        /// <param name="sql">
        /// The Sql command to execute against the database.
        /// </param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="data">
        /// The object having its type values mapped to the parameters, which are later set to the Sql command.
        /// </param>
        /// <param name="additionalParameters">
        /// Additional parameters done the Sql command.
        /// </param>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions.
        /// These properties define mapping into corresponding SQL statement parameters using the DefaultParameterMapper.
        /// </typeparam>
        protected int ExecuteSqlNonQuery<T>(string sql, IParameterMapper parameterMapper, T data, params object[] additionalParameters)
        {
            // With params, leaving out the extra arguments gives an empty array, so only an
            // explicit null reaches this check.
            if (additionalParameters == null)
            {
                throw new ArgumentNullException("additionalParameters");
            }
            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }

            Database db = CreateDatabaseInstance();

            // Parameters to the SQL Non-Query: the data object followed by the additional parameters.
            object[] parameters = new object[additionalParameters.Length + 1];
            // The data object always comes first, and data itself may be null. For example,
            // additionalParameters { 5, "x" } gives parameters { data, 5, "x" }, with length 3.
            parameters[0] = data;
            // The index is shifted by one because slot 0 holds data. additionalParameters[0] lands
            // in parameters[1].
            for (int i = 1; i <= additionalParameters.Length; i++)
            {
                parameters[i] = additionalParameters[i - 1];
            }

            // The return value is whatever DatabaseExtension.ExecuteSqlNonQuery returns for this
            // command.
            return DatabaseExtension.ExecuteSqlNonQuery(db, sql, parameterMapper, parameters);
        }

        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions.
        /// These properties define mapping into corresponding stored procedure parameters using the DefaultParameterMapper.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="data">
        /// The object having its type values mapped to the parameters, which are later set to the stored procedure.
        /// </param>
        /// <param name="additionalParameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// The result of the stored procedure execution.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected int ExecuteSprocNonQuery<T>(string storedProcedure, T data, params object[] additionalParameters)
        {
            // The mapper is null, so the full overload builds the default parameter mapper for T.
            return ExecuteSprocNonQuery<T>(storedProcedure, null, data, additionalParameters);
        }
        /// <summary>
        /// Execute an SQL stored procedure.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions.
        /// These properties define mapping into corresponding stored procedure parameters using the DefaultParameterMapper.
        /// </typeparam>
        /// <param name="storedProcedure">The name of the stored procedure to execute.</param>
        /// <param name="parameterMapper">
        /// The <see cref="IParameterMapper"/> object.
        /// </param>
        /// <param name="data">
        /// The object having its type values mapped to the parameters, which are later set to the stored procedure.
        /// </param>
        /// <param name="additionalParameters">
        /// Additional parameters done the stored procedure.
        /// </param>
        /// <returns>
        /// The result of the stored procedure execution.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc",
            Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        protected int ExecuteSprocNonQuery<T>(string storedProcedure, IParameterMapper parameterMapper, T data, params object[] additionalParameters)
        {
            // Only an explicit null array is rejected; leaving out the extra arguments gives an
            // empty array.
            if (additionalParameters == null)
            {
                throw new ArgumentNullException("additionalParameters");
            }
            if (parameterMapper == null)
            {
                parameterMapper = CreateDefaultParameterMapper<T>();
            }

            Database db = CreateDatabaseInstance();

            // Parameters to the stored procedure: the data object followed by the additional parameters.
            object[] parameters = new object[additionalParameters.Length + 1];
            // Same layout as the SQL overload, with data at index 0 and the additional values
            // after it in their given order.
            parameters[0] = data;
            // Copies additionalParameters[i - 1] into parameters[i], keeping slot 0 for data.
            for (int i = 1; i <= additionalParameters.Length; i++)
            {
                parameters[i] = additionalParameters[i - 1];
            }

            // The return value is whatever DatabaseExtension.ExecuteSprocNonQuery returns.
            return DatabaseExtension.ExecuteSprocNonQuery(db, storedProcedure, parameterMapper, parameters);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the default mapper of a result set row to the type.
        /// </summary>
        /// <typeparam name="T">
        /// The type <see cref="T"/> must have visible public property definitions and contain all columns returned by the SQL query.
        /// Any columns, which are not mapped to the type properties, are ignored.
        /// </typeparam>
        /// <returns>
        /// The row mapper for the type <see cref="T"/>.
        /// </returns>
        private static IRowMapper<T> CreateDefaultRowMapper<T>() where T : new()
        {
            // Starts by mapping every public property by name, then removes the exclusions below.
            var mapperBuilder = MapBuilder<T>.MapAllProperties();
            Type entityType = typeof (T);

            foreach (var propertyInfo in entityType.GetProperties())
            {
                var attributes = propertyInfo.GetCustomAttributes(typeof(EntityPropertyOutputMappingAttribute), true);
                // Only the output attribute is checked here, so a property can be left out of
                // reading while still being sent as a parameter, or the other way round.
                if (attributes.Length == 1 && ((EntityPropertyOutputMappingAttribute)attributes[0]).SkipMapping)
                {
                    mapperBuilder.DoNotMap(propertyInfo);
                }

                // ExtensionDataObject properties are always left unmapped, whatever their
                // attributes say.
                if (propertyInfo.PropertyType == typeof(System.Runtime.Serialization.ExtensionDataObject))
                {
                    mapperBuilder.DoNotMap(propertyInfo);
                }
            }

            // IsSubclassOf is false when T is EntityBase itself, so the State override applies
            // only to derived types.
            if (typeof(T).IsSubclassOf(typeof(EntityBase)))
            {
                // Every row loaded into an EntityBase subclass gets State set to Unchanged,
                // whatever the result set holds. The cast goes through object because T has no
                // constraint tying it to EntityBase, so a direct cast from T does not compile.
                mapperBuilder.Map(x => ((EntityBase)(object)x).State).WithFunc(y => EntityState.Unchanged);
            }
            
            return mapperBuilder.Build();
        }
        private static IParameterMapper CreateDefaultParameterMapper<T>()
        {
            CommonParameterMapper<T> returnValue = new CommonParameterMapper<T>();
            Type entityType = typeof(T);
            foreach (var propertyInfo in entityType.GetProperties())
            {
                // Only the input attribute is checked, independent of the output attribute used
                // for row mapping.
                var attributes = propertyInfo.GetCustomAttributes(typeof(EntityPropertyInputMappingAttribute), true);
                if (attributes.Length == 1 && ((EntityPropertyInputMappingAttribute)attributes[0]).SkipMapping)
                {
                    returnValue.DoNotMap(propertyInfo);
                }

                // ExtensionDataObject properties are never turned into command parameters.
                if (propertyInfo.PropertyType == typeof(System.Runtime.Serialization.ExtensionDataObject))
                {
                    returnValue.DoNotMap(propertyInfo);
                }
                
            }
            return returnValue;
        }
        #endregion
    }
}
