using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Core.Utilities;

namespace Cynevex.Framework.DataAccess
{
    /// <summary>
    /// This is the base object for database wrapper classes.
    /// </summary>
    public class Base : System.ComponentModel.Component, IDataAccessObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Base"/> class.
        /// </summary>
        protected Base()
        {
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>The connection.</value>
        protected virtual IDbConnection Connection
        {
            // Derived classes must supply a connection; IsConnected calls this getter and fails
            // here otherwise.
            get { throw new InvalidOperationException("Connection._get must be overridden."); }
        }

        /// <summary>
        /// Executes a scalar command.
        /// </summary>
        /// <param name="command">The command.</param>
        public static T ExecuteScalar<T>(DbCommand command)
        {
            // Null command or connection gives default(T), for example 0 for int, instead of
            // throwing.
            if (command == null)
            {
                return default(T);
            }

            // Get the connection.
            DbConnection connection = command.Connection;
            if (connection == null)
            {
                return default(T);
            }

            // Determine if we are closed.
            bool wasClosed = connection.State == ConnectionState.Closed;

            // The finally block closes only a connection this method opened, leaving a caller's
            // open connection as it was.
            try
            {
                // Open the connection if necessary.
                if (wasClosed)
                {
                    connection.Open();
                }

                // Get the results.
                object result = command.ExecuteScalar();
                // A null or DBNull result gives default(T); any other value is cast directly, so
                // the column type must match T exactly, for example an int column cannot be read
                // as long.
                return (result == null || result == DBNull.Value ? default(T) : (T) result);
            }
            finally
            {
                // Close the connection if we opened it.
                if (wasClosed && connection.State != ConnectionState.Closed)
                {
                    // The state check avoids closing a connection that already dropped during
                    // execution.
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Sets the transaction of a data adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="connection">The connection.</param>
        protected static void SetTransaction(IDbDataAdapter adapter, IDbTransaction transaction, IDbConnection connection)
        {
            // Determine pre-conditions.
            if (adapter == null)
                return;

            // Get the connection
            IDbConnection cnx = (transaction == null ? connection : transaction.Connection);

            // A mock transaction leaves the work to the ambient one, which the connection joins
            // when it opens; a command takes only a real transaction.
            if (transaction is MockTransaction)
                transaction = null;

            // Apply the transaction.
            if (adapter.SelectCommand != null)
            {
                // Each command present gets the transaction's connection when one exists, since a
                // command must use the same connection as its transaction.
                adapter.SelectCommand.Connection = cnx;
                adapter.SelectCommand.Transaction = transaction;
            }
            if (adapter.UpdateCommand != null)
            {
                adapter.UpdateCommand.Connection = cnx;
                adapter.UpdateCommand.Transaction = transaction;
            }
            if (adapter.InsertCommand != null)
            {
                adapter.InsertCommand.Connection = cnx;
                adapter.InsertCommand.Transaction = transaction;
            }
            // Null commands are skipped, so adapters configured for select only are fine.
            if (adapter.DeleteCommand != null)
            {
                adapter.DeleteCommand.Connection = cnx;
                adapter.DeleteCommand.Transaction = transaction;
            }
        }

        /// <summary>
        /// Sets the transaction of a command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="connection">The connection.</param>
        protected static void SetTransaction(IDbCommand command, IDbTransaction transaction, IDbConnection connection)
        {
            // Determine preconditions.
            if (connection == null)
                return;

            // Check for a command.
            if (command == null)
                return;

            // This will work whether the transaction is real or mock.
            command.Connection = (transaction == null ? connection : transaction.Connection);
            // When a transaction is passed, its own connection wins over the connection argument.
            // A mock leaves the work to the ambient transaction; a command takes only a real one.
            command.Transaction = transaction is MockTransaction ? null : transaction;
        }

        #region Transactions

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        /// <param name="transaction">The transaction to commit.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "It is validated... so what's the problem?")]
        public virtual bool CommitTransaction(ref IDbTransaction transaction)
        {
            // A null transaction returns false, so callers can commit unconditionally.
            if (transaction == null)
                return false;

            // Hold on to the connection.
            IDbConnection connection = transaction.Connection;

            // Actually commit the transaction.
            transaction.Commit();

            // Close the connection.
            if (connection.State == ConnectionState.Open)
                connection.Close();

            // Free resources.
            transaction.Dispose();

            // Set the value back to null.
            transaction = null;

            // The connection is closed and the reference nulled, so the same transaction cannot be
            // committed twice through this variable.
            return true;
        }

        /// <summary>
        /// Rolls back the transaction.
        /// </summary>
        /// <param name="transaction">The transaction to roll back.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "It is validated... so what's the problem?")]
        public virtual bool RollbackTransaction(ref IDbTransaction transaction)
        {
            // Returns false for null, letting cleanup code roll back without checking first.
            if (transaction == null)
                return false;

            // Hold on to the connection.
            IDbConnection connection = transaction.Connection;

            // Actually roll back the transaction.
            transaction.Rollback();

            // Close the connection.
            if (connection.State == ConnectionState.Open)
                connection.Close();

            // Free resources.
            transaction.Dispose();

            // Set the value back to null.
            transaction = null;

            // True means a rollback ran and the caller's reference is now null.
            return true;
        }

        /// <summary>
        /// Begins a transaction.
        /// </summary>
        /// <returns>The transaction.</returns>
        public virtual IDbTransaction BeginTransaction()
        {
            // ReadCommitted is the default isolation when none is given.
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Begins a transaction.
        /// </summary>
        /// <param name="isolationLevel">The isolation level.</param>
        /// <returns>The transaction.</returns>
        public virtual IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Check for a current transaction.
            if (Transactions.HasTransaction)
            {
                // An outer transaction already exists, so a mock is returned and its commit or
                // rollback is left to the outer one.
                return new MockTransaction(Connection);
            }

            return CreateTransaction(isolationLevel);
        }

        /// <summary>
        /// Creates a transaction.
        /// </summary>
        /// <param name="isolationLevel">The isolation level.</param>
        /// <returns>The transaction.</returns>
        protected virtual IDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            // Derived classes must create the real transaction; the base has no connection to
            // start one on.
            throw new InvalidOperationException("CreateTransaction must be overridden.");
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected
        {
            // This opens a real connection when not open, so reading the property costs a round
            // trip to the server.
            get
            {
                // The connection state alone is not reliable, so we actually have to connect and drop the connection.
                if (Connection.State != ConnectionState.Open)
                {
                    try
                    {
                        Connection.Open();
                        Connection.Close();
                    }
                    catch (DataException)
                    {
                        // Only data and database errors count as not connected; other exceptions
                        // still propagate.
                        return false;
                    }
                    catch (DbException)
                    {
                        return false;
                    }
                }

                // An already open connection is reported as connected without a new check.
                return true;
            }
        }
    }
}
