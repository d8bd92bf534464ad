using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Core.Utilities;

namespace Cynevex.Framework.Base.DataAccess
{
    /// <summary>
    /// Base data-access component; derived classes supply the connection and the transaction, and
    /// this class only wires commands to them and opens or closes connections around single calls.
    /// </summary>
    public class DataAccessObject : Component, IDataAccessObject
    {

        #region Private fields

        private bool _disposed;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initiailizes a new instance of the DataAccessObject class.
        /// </summary>
        protected DataAccessObject()
        {
            
        }

        /// <summary>
        ///     Initiailizes a new instance of the DataAccessObject class.
        /// </summary>
        /// <param name="connectionString">Connection string of the connection to manage.</param>
        [SuppressMessage("Microsoft.Usage",
            "CA2214:DoNotCallOverridableMethodsInConstructors",
            Justification =
                "It remains an open issue, however calling a constructor form the above method is simply unneeded and considerd a bug.")
        ]
        protected DataAccessObject(string connectionString)
            : this()
        {
            // Relies on a derived Connection override; with the base getter this dereferences null
            // and throws.
            Connection.ConnectionString = connectionString;
        }

        #endregion

        #region Public properties

        /// <summary>
        ///     Checks if the connection is established and open.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                // No connection to probe counts as connected, so callers without a database are
                // not reported as offline.
                if (Connection == null)
                {
                    return true;
                }

                // An already open connection is trusted as is; only a closed one is probed by
                // opening it and closing it again.
                if (Connection.State != ConnectionState.Open)
                {
                    // Only DataException and DbException are caught here, so other failures raised
                    // by Open propagate to the caller.
                    try
                    {
                        // attempt to connect
                        Connection.Open();
                        Connection.Close();
                    }
                    catch (DataException)
                    {
                        // cannot open connection
                        return false;
                    }
                    catch (DbException)
                    {
                        // cannot open connection
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion

        #region Protected properties

        /// <summary>
        ///     Provides access to the <see cref="IDbConnection" /> interface of the current object.
        /// </summary>
        protected virtual IDbConnection Connection
        {
            // The base class has no connection; derived classes override this to return their own.
            get { return null; }
        }

        #endregion

        #region Static methods

        /// <summary>
        ///     Set a transaction to all commands (select, update, insert, delete) in the specified data adapter.
        /// </summary>
        /// <param name="adapter">Adapter on which commands the transaction shall be applied.</param>
        /// <param name="transaction">Transaction to apply</param>
        /// <param name="connection">
        ///     Connection on which the transaction shall be applied if transaction is null, otherwise
        ///     transaction.Connection is used.
        /// </param>
        protected static void SetTransaction(IDbDataAdapter adapter, IDbTransaction transaction, IDbConnection connection)
        {
            // When an ambient transaction exists, commands keep their current connection and
            // enlistment untouched.
            if (Transactions.HasTransaction)
            {
                // if there's already an ambient transaction then  don't overwrite it
                return;
            }
            if (adapter == null)
            {
                return;
            }

            // A given transaction wins over the connection argument, so commands always run on the
            // transaction's own connection.
            var c = transaction == null ? connection : transaction.Connection;

            if (adapter.SelectCommand != null)
            {
                adapter.SelectCommand.Connection = c;
                adapter.SelectCommand.Transaction = transaction;
            }

            if (adapter.UpdateCommand != null)
            {
                adapter.UpdateCommand.Connection = c;
                adapter.UpdateCommand.Transaction = transaction;
            }

            if (adapter.InsertCommand != null)
            {
                adapter.InsertCommand.Connection = c;
                adapter.InsertCommand.Transaction = transaction;
            }

            if (adapter.DeleteCommand != null)
            {
                adapter.DeleteCommand.Connection = c;
                adapter.DeleteCommand.Transaction = transaction;
            }
        }

        /// <summary>
        ///     Set a transaction to the specified command.
        /// </summary>
        /// <param name="command">Command on which the transaction shall be applied.</param>
        /// <param name="transaction">Transaction to apply</param>
        /// <param name="connection">
        ///     Connection on which the transaction shall be applied if transaction is null, otherwise
        ///     transaction.Connection is used.
        /// </param>
        protected static void SetTransaction(IDbCommand command, IDbTransaction transaction, IDbConnection connection)
        {
            // Same rule as the adapter overload: an ambient transaction leaves the command
            // unchanged.
            if (Transactions.HasTransaction)
            {
                // if there's already an ambient transaction then  don't overwrite it
                return;
            }
            // Unlike the adapter overload, a null connection returns early even when a transaction
            // is supplied.
            if (connection == null)
            {
                return;
            }
            if (command == null)
            {
                return;
            }

            command.Connection = transaction == null ? connection : transaction.Connection;
            command.Transaction = transaction;
        }

        /// <summary>
        ///     Executes a predefined command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Returns the numbers of affacted rows.</returns>
        protected static int ExecuteNonQuery(DbCommand command)
        {
            if (command == null)
            {
                // int.MinValue marks "not executed", distinct from a real count of zero affected
                // rows.
                return int.MinValue;
            }

            var c = command.Connection;
            if (c == null)
            {
                return int.MinValue;
            }

            // Remember whether this call opened the connection, so a connection opened by the
            // caller, for example under a transaction, is left open.
            var mustClose = c.State == ConnectionState.Closed;

            try
            {
                if (mustClose)
                {
                    c.Open();
                }

                return command.ExecuteNonQuery();
            }
            finally
            {
                // Closes only what this call opened, and also after ExecuteNonQuery throws.
                if (mustClose && c.State != ConnectionState.Closed)
                {
                    c.Close();
                }
            }
        }

        /// <summary>
        ///     Executes a predefined command as a scalar.
        /// </summary>
        /// <typeparam name="T">The expected result type of the scalar operation.</typeparam>
        /// <param name="command">Command to execute.</param>
        /// <returns>Returns the result of the scalar operation.</returns>
        public static T ExecuteScalar<T>(DbCommand command)
        {
            if (command == null)
            {
                // A missing command or connection yields default(T) rather than an exception.
                return default(T);
            }

            var c = command.Connection;
            if (c == null)
            {
                return default(T);
            }

            // Same open-and-close ownership rule as ExecuteNonQuery.
            var mustClose = c.State == ConnectionState.Closed;

            try
            {
                if (mustClose)
                {
                    c.Open();
                }

                var o = command.ExecuteScalar();
                // Both no rows (null) and SQL NULL (DBNull) map to default(T), e.g. 0 for int.
                if (o == null || o == DBNull.Value)
                {
                    return default(T);
                }

                // Direct unboxing cast, so T must match the provider's returned type exactly; a
                // long result read as int throws InvalidCastException.
                return (T)o;
            }
            finally
            {
                if (mustClose && c.State != ConnectionState.Closed)
                {
                    c.Close();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Commits a transaction, closes the connection and disposes the object.
        /// </summary>
        /// <param name="transaction">Transaction to commit.</param>
        /// <returns>Returns true if the transaction is successfully committed.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0",
            Justification = "Transaction is validated... don't know what bothers CA...")
        ]
        public virtual bool CommitTransaction(ref IDbTransaction transaction)
        {
            if (transaction == null)
            {
                return false;
            }

            // The connection is captured before Commit because some providers clear
            // Transaction.Connection once the transaction completes.
            var c = transaction.Connection;
            transaction.Commit();

            if (c.State == ConnectionState.Open)
            {
                c.Close();
            }

            transaction.Dispose();
            // Clearing the caller's reference prevents a second commit or rollback on the disposed
            // transaction.
            transaction = null;

            return true;
        }

        /// <summary>
        ///     Rolls a transaction, closes the connection and disposes the object.
        /// </summary>
        /// <param name="transaction">Transaction to rollback.</param>
        /// <returns>Returns true if the transaction is successfully rolled back.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0",
            Justification = "Transaction is validated... don't know what bothers CA...")
        ]
        public virtual bool RollbackTransaction(ref IDbTransaction transaction)
        {
            if (transaction == null)
            {
                return false;
            }

            // Captured before Rollback for the same reason as in CommitTransaction.
            var c = transaction.Connection;
            transaction.Rollback();

            if (c.State == ConnectionState.Open)
            {
                c.Close();
            }

            transaction.Dispose();
            transaction = null;

            return true;
        }

        /// <summary>
        ///     Starts a database transaction with <see cref="IsolationLevel.ReadCommitted" /> transaction.
        /// </summary>
        public IDbTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        ///     Creates the proper database transaction step.
        /// </summary>
        /// <param name="isolationLevel">Specifies the transaction locking behavior for the connection.</param>
        /// <returns>Returns a database transaction step.</returns>
        protected virtual IDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Starts a database transaction.
        /// </summary>
        /// <param name="isolationLevel">Specifies the transaction locking behavior for the connection.</param>
        public IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Under an ambient transaction a MockTransaction is returned, so no second connection
            // or nested transaction is opened; commit and rollback then act on the mock.
            if (Transactions.HasTransaction)
            {
                // opening a transaction will join the existing ambient transaction
                // return a mock transaction to not open a new connection
                return new MockTransaction(Connection);
            }

            // Derived classes must override CreateTransaction; the base version throws
            // NotImplementedException.
            return CreateTransaction(isolationLevel);
        }

        /// <summary>
        ///     Returns a new <see cref="Guid" /> value for the specified key.
        /// </summary>
        /// <param name="key">Key to assign Guid to.</param>
        /// <returns>Returns a new <see cref="Guid" /> value.</returns>
        public virtual Guid GetNewGuid(string key)
        {
            // The key is ignored here; overrides may use it to produce per-key identifiers.
            return Guid.NewGuid();
        }

        /// <summary>
        ///     Returns a new <see cref="Guid" /> value.
        /// </summary>
        /// <returns>Returns a new <see cref="Guid" /> value.</returns>
        public virtual Guid GetNewGuid()
        {
            return GetNewGuid(string.Empty);
        }

        #endregion

        #region Public overrides

        /// <summary>
        ///     Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only
        ///     unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The base Component disposal runs on every call, while the flag below only records
            // the first.
            base.Dispose(disposing);

            if (_disposed)
            {
                return;
            }

            // Indicate that the instance has been disposed.
            _disposed = true;
        }

        #endregion
    }
}
