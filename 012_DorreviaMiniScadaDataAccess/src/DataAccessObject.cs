using System;
using System.Data;

namespace Dorrevia.MiniScada.DataAccess
{
    /// <summary>
    /// provides an common interface for a data access object
    /// </summary>
    public abstract class DataAccessObject : Cynevex.Framework.Core.Interfaces.IDataAccessObject
    {
        /// <summary>
        /// returns true if you are connected
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Always true: this base keeps no connection state, so callers' connection checks
                // never block or reconnect.
                return true;
            }
        }

        /// <summary>
        /// As we do not have transactions in the database, these methods will generate an exception in the case 
        /// someone uses them
        /// </summary>
        /// <param name="isolationLevel">an enum for specifying the transaction behavior</param>
        /// <returns>thows a NotSupportedException</returns>
        public IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Every transaction member throws, so callers must run their work without transactions
            // rather than catch and fall back.
            throw new NotSupportedException();
        }

        /// <summary>
        /// returns throw a NotSupportedException
        /// </summary>
        /// <returns>throws a NotSupportedException</returns>
        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// returns throw a NotSupportedException
        /// </summary>
        /// <param name="transaction"><see cref="System.Data.IDbTransaction"/>t</param>
        /// <returns>throws a NotSupportedException</returns>
        public bool CommitTransaction(ref IDbTransaction transaction)
        {
            // Throws before touching the ref argument, so the caller's transaction variable stays
            // as it was.
            throw new NotSupportedException();
        }

        /// <summary>
        /// returns throw a NotSupportedException
        /// </summary>
        /// <param name="transaction"><see cref="System.Data.IDbTransaction"/></param>
        /// <returns>throws a NotSupportedException</returns>
        public bool RollbackTransaction(ref IDbTransaction transaction)
        {
            throw new NotSupportedException();
        }
    }
}
