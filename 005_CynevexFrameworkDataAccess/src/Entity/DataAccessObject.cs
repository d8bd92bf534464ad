using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Exceptions;
using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Attributes;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Cynevex.Framework.DataAccess.Entity
{
    /// <summary>
    /// This class is the base class for all sql server based data access 
    /// objects used in the framework.
    /// </summary>
    public abstract class DataAccessObject : IDataAccessObject
    {
        #region Member Variables

        /// <summary>
        /// Framework <see cref="Database" /> instance that is created from the provider.
        /// </summary>
        private Database _database;

        /// <summary>
        /// Indicates a boolean value that denotes whether or not this instance has 
        /// already been disposed.
        /// </summary>
        private bool _disposed;
        #endregion

        #region Construction

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="connectionString">Connection string used to establish a connection to the database.</param>
        protected DataAccessObject(string connectionString)
        {
            // The private setter means only this constructor assigns the connection string.
            // Derived classes read it when they create the database instance.
            this.ConnectionString = connectionString;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Abstract method used to create a database instance.
        /// </summary>
        protected abstract Database CreateDatabaseInstance();

        /// <summary>
        /// Abstract method used to create a command instance invoking a stored procedure.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        protected abstract System.Data.Common.DbCommand CreateStoredProcedureCommandInstance(string storedProcedure);

        /// <summary>
        /// Abstract method used to create a parameter mapper instance.
        /// </summary>
        protected abstract DefaultParameterMapper CreateDefaultParameterMapperInstance();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value that represents the connection string.
        /// </summary>
        protected string ConnectionString
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a <see cref="Database" /> instance that is used to access the database.
        /// </summary>
        protected Database Database
        {
            get
            {
                // The database is created on first access and then reused for the life of this
                // instance.
                if (this._database == null)
                    this._database = this.CreateDatabaseInstance();

                return this._database;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning a collection of results.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        protected Collection<TResult> ExecuteStoredProcedure<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters)
            where TResult : new()
        {
            // Both mappers are left null so that defaults built from TResult are used, and no
            // parameter data is sent beyond the audit values.
            return this.ExecuteStoredProcedure<TResult>(storedProcedure, dataAuditParameters, null);
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning a collection of results.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected Collection<TResult> ExecuteStoredProcedure<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters, object parameterData)
            where TResult : new()
        {
            // Null mappers select the defaults derived from TResult's mapping attributes.
            return this.ExecuteStoredProcedure<TResult>(storedProcedure, dataAuditParameters, null, (IRowMapper<TResult>)null, parameterData);
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning a collection of results.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        /// <param name="parameterMapper">Parameter mapper used to properly map all parameters.</param>
        /// <param name="rowMapper">Row mapper to map the results to a collection of <typeparamref name="TResult" /> collection.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected Collection<TResult> ExecuteStoredProcedure<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters, IParameterMapper parameterMapper, IRowMapper<TResult> rowMapper, object parameterData)
            where TResult : new()
        {
            // A null row mapper falls back to a mapper built from the Load flags on TResult.
            if (rowMapper == null)
                rowMapper = DataAccessObject.CreateDefaultRowMapper<TResult>();
            
            if (parameterMapper == null)
                parameterMapper = this.CreateDefaultParameterMapper(typeof(TResult));

            var accessor = this.Database.CreateSprocAccessor<TResult>(storedProcedure, parameterMapper, rowMapper);

            try
            {
                // ToList reads every row inside the try block, so a SqlException raised while rows
                // are read is translated here and not later in the caller.
                return new Collection<TResult>(accessor.Execute(CreateParameters(parameterData, dataAuditParameters)).ToList());
            }
            catch (SqlException exception)
            {
                // This call throws a translated exception for recognised errors. Otherwise it
                // returns, and the bare throw below rethrows the original exception with its stack
                // trace.
                HandleCustomSqlException(exception);
                throw;
            }
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning a collection of results.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        ///<param name="resultSetMapper">The result set mapper to use.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected Collection<TResult> ExecuteStoredProcedure<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters, IResultSetMapper<TResult> resultSetMapper, object parameterData)
        {
            // The null parameter mapper is replaced with the default mapper for TResult in the
            // overload called here.
            return ExecuteStoredProcedure(storedProcedure, dataAuditParameters, null, resultSetMapper, parameterData);
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning a collection of results.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        /// <param name="parameterMapper">Parameter mapper used to properly map all parameters.</param>
        ///<param name="resultSetMapper">The result set mapper to use.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected Collection<TResult> ExecuteStoredProcedure<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters, IParameterMapper parameterMapper, IResultSetMapper<TResult> resultSetMapper, object parameterData)
        {
            // No default exists for a result set mapper, so one must be supplied.
            if (resultSetMapper == null)
                throw new ArgumentNullException("resultSetMapper");

            if (parameterMapper == null)
                parameterMapper = this.CreateDefaultParameterMapper(typeof(TResult));

            var accessor = this.Database.CreateSprocAccessor<TResult>(storedProcedure, parameterMapper, resultSetMapper);

            try
            {
                // ToList reads every row inside the try block, so a SqlException raised while rows
                // are read is translated here and not later in the caller.
                return new Collection<TResult>(accessor.Execute(CreateParameters(parameterData, dataAuditParameters)).ToList());
            }
            catch (SqlException exception)
            {
                HandleCustomSqlException(exception);
                throw;
            }
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters, and returning the first column of the first row.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        /// <param name="parameterMapper">Parameter mapper used to properly map all parameters.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected TResult ExecuteScalar<TResult>(string storedProcedure, DataAuditParameters dataAuditParameters, IParameterMapper parameterMapper, object parameterData)
        {
            if (parameterMapper == null)
                parameterMapper = this.CreateDefaultParameterMapper(typeof(TResult));

            object result = null;

            // This command comes from the derived class's factory, unlike the non-query path,
            // which asks the Database for it.
            using (var command = this.CreateStoredProcedureCommandInstance(storedProcedure))
            {
                // Parameters must be assigned before execution. The audit values come first in the
                // value array.
                parameterMapper.AssignParameters(command, CreateParameters(parameterData, dataAuditParameters));

                try
                {
                    result = this.Database.ExecuteScalar(command);
                }
                catch (SqlException exception)
                {
                    HandleCustomSqlException(exception);
                    throw;
                }
            }

            // A null result or DBNull yields default(TResult), for example 0 for int. Otherwise
            // the cast unboxes, so TResult must be exactly the CLR type of the returned value; a
            // SQL int read as long throws InvalidCastException.
            return result == null || result == DBNull.Value ? default(TResult) : (TResult)result;
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters
        /// where no results are expected.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the data auditing related parameters.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected int ExecuteNonQueryStoredProcedure(string storedProcedure, DataAuditParameters dataAuditParameters, object parameterData)
        {
            return ExecuteNonQueryStoredProcedure(storedProcedure, dataAuditParameters, null, parameterData);
        }

        /// <summary>
        /// This method is used to execute a stored procedure with specified parameters
        /// where no results are expected.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the data auditing related parameters.</param>
        /// <param name="parameterMapper">Parameter mapper used to properly map all parameters.</param>
        /// <param name="parameterData">Parameter instance to be used within the stored procedure.</param>
        protected int ExecuteNonQueryStoredProcedure(string storedProcedure, DataAuditParameters dataAuditParameters, IParameterMapper parameterMapper, object parameterData)
        {
            if (parameterMapper == null)
                parameterMapper = this.CreateDefaultParameterMapper(parameterData == null ? null : parameterData.GetType());

            using (var command = this.Database.GetStoredProcCommand(storedProcedure))
            {
                parameterMapper.AssignParameters(command, CreateParameters(parameterData, dataAuditParameters));

                try
                {
                    return this.Database.ExecuteNonQuery(command);
                }
                catch (SqlException exception)
                {
                    HandleCustomSqlException(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// This method is used to update an entity using the provided stored procedure.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure.</param>
        /// <param name="data">Parameter containing the entity to work on.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the sql related parameters.</param>
        protected void UpdateEntity<TEntity>(string storedProcedure, TEntity data, DataAuditParameters dataAuditParameters)
        {
            var result = this.ExecuteNonQueryStoredProcedure(storedProcedure, dataAuditParameters, data);
        }

        /// <summary>
        /// This method creates the default parameter mapper.
        /// </summary>
        /// <param name="type">Type defining the entity.</param>
        protected virtual IParameterMapper CreateDefaultParameterMapper(Type type)
        {
            var mapper = this.CreateDefaultParameterMapperInstance();

            if (type != null)
            {
                foreach (var property in type.GetProperties())
                {
                    var attributes = property.GetCustomAttributes(typeof(EntityPropertyMappingAttribute), true);

                    // Only a property with exactly one mapping attribute is inspected. Properties
                    // without the attribute stay mapped.
                    if (attributes.Length == 1)
                    {
                        // A property whose options lack the Save flag is not sent to the stored
                        // procedure.
                        if ((((EntityPropertyMappingAttribute)attributes[0]).Options & EntityPropertyMappingOptions.Save) != EntityPropertyMappingOptions.Save)
                            mapper.DoNotMap(property);
                    }
                }
            }

            return mapper;

        }

        /// <summary>
        /// This method creates a <see cref="DefaultRowMapper{TReturnType}"/> instance.
        /// </summary>
        private static IRowMapper<TResult> CreateDefaultRowMapper<TResult>()
            where TResult : new()
        {
            var rowMapper = MapBuilder<TResult>.MapAllProperties();
            var type = typeof(TResult);

            foreach (var property in type.GetProperties())
            {
                var attributes = property.GetCustomAttributes(typeof(EntityPropertyMappingAttribute), true);

                if (attributes.Length == 1)
                {
                    // A property whose options lack the Load flag is not filled from the result
                    // row.
                    if ((((EntityPropertyMappingAttribute)attributes[0]).Options & EntityPropertyMappingOptions.Load) != EntityPropertyMappingOptions.Load)
                        rowMapper.DoNotMap(property);
                }
                else if (property.PropertyType.IsArray)
                {
                    // Array properties without the attribute are mapped explicitly by column name.
                    rowMapper.MapByName(property);
                }
            }

            return rowMapper.Build();
        }

        /// <summary>
        /// This method creates an array of parameters.
        /// </summary>
        /// <param name="parameterData">Entity instance.</param>
        /// <param name="dataAuditParameters"><see cref="DataAuditParameters"/> instance containing the data auditing related parameters.</param>
        private static Object[] CreateParameters(object parameterData, DataAuditParameters dataAuditParameters)
        {
            // Audit parameters are required on every call. A null value fails here, before any
            // command is created or run.
            if (dataAuditParameters == null)
                throw new ArgumentNullException("dataAuditParameters");

            // The capacity of three covers the two audit values plus the optional parameter data.
            var parameters = new List<object>(3);

            // Values reach the parameter mapper in this order: session user, then activity log
            // entry, then the optional parameter data. Changing the order changes what every
            // stored procedure receives.
            parameters.Add(dataAuditParameters.SessionUserId);
            parameters.Add(dataAuditParameters.ActivityLogId);

            if (parameterData != null)
                parameters.Add(parameterData);

            return parameters.ToArray();
        }

        /// <summary>
        /// This method is used to capture error codes generated by the SQL servers and
        /// translate them into domain exceptions applicable to the client's framework.
        /// </summary>
        /// <param name="exception">Sql exception object.</param>
        private static void HandleCustomSqlException(SqlException exception)
        {
            if (exception.Errors != null && exception.Errors.Count > 0)
            {
                // Only the first error with severity class 16 is examined. Errors of any other
                // class, or with a state other than 1 or 2, fall through so the caller rethrows
                // the original SqlException.
                var sqlError = exception.Errors.OfType<SqlError>().FirstOrDefault(x => x.Class == 16);

                if (sqlError != null)
                {
                    switch (sqlError.State)
                    {
                        case 1: // concurrency issue detected.
                            throw new DBConcurrencyException(sqlError.Message);

                        case 2: // soft error for business rule checking.
                            throw new DomainException(sqlError.Message);
                    }
                }
            }
        }
        #endregion

        #region IDataAccessObject Members

        /// <summary>
        /// Read only property that indicates whether or not the database connection is established.
        /// </summary>
        public bool IsConnected
        {
            // This always throws, because this class does not expose connection state.
            get { throw new NotSupportedException("Entity data access object does not support this functionality."); }
        }

        /// <summary>
        /// This method is used to start a new transaction.
        /// </summary>
        public IDbTransaction BeginTransaction()
        {
            // This always throws. To group calls in a transaction, wrap them in a TransactionScope
            // as the message says.
            throw new NotSupportedException("Entity data access object does not support this functionality. Use Transaction Scope instead.");
        }

        /// <summary>
        /// This method is used to start a new transaction.
        /// </summary>
        /// <param name="isolationLevel">Transaction isolation level.</param>
        public IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // This always throws, whatever the isolation level. Use a TransactionScope instead.
            throw new NotSupportedException("Entity data access object does not support this functionality. Use Transaction Scope instead.");
        }

        /// <summary>
        /// This method is used to commit transaction changes to the database.
        /// </summary>
        /// <param name="transaction">Transaction instance or null.</param>
        public bool CommitTransaction(ref IDbTransaction transaction)
        {
            // This always throws, and the transaction argument is never touched.
            throw new NotSupportedException("Entity data access object does not support this functionality. Use Transaction Scope instead.");
        }

        /// <summary>
        /// This method is used to rollback transaction changes to the database.
        /// </summary>
        /// <param name="transaction">Transaction instance or null.</param>
        public bool RollbackTransaction(ref IDbTransaction transaction)
        {
            // This always throws, and the transaction argument is never touched.
            throw new NotSupportedException("Entity data access object does not support this functionality. Use Transaction Scope instead.");
        }

        #endregion

        #region IDisposable Impl

        public void Dispose()
        {
            this.Dispose(true);

            // Once disposal has run explicitly, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This only records that disposal happened, since the base class holds nothing to release.
        /// Overrides can free their own resources when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                this._disposed = true;
            }
        }

        /// <summary>
        /// The finalizer runs only when Dispose was never called. It passes false so that overrides
        /// leave managed objects alone.
        /// </summary>
        ~DataAccessObject()
        {
            this.Dispose(false);
        }

        #endregion
    }
}
