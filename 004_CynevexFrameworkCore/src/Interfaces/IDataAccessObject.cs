namespace Cynevex.Framework.Core.Interfaces
{
    #region Using Directives

    using System.Data;

    #endregion Using Directives

    /// <summary>
    /// Common contract of the data access objects: the connection state and the transaction
    /// that the business logic passes through a unit of work.
    /// </summary>
    public interface IDataAccessObject
    {
        /// <summary>
        /// Gets a value indicating whether the object is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Begins a transaction.
        /// </summary>
        IDbTransaction BeginTransaction();

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        bool CommitTransaction(ref IDbTransaction transaction);

        /// <summary>
        /// Rolls the transaction back.
        /// </summary>
        bool RollbackTransaction(ref IDbTransaction transaction);
    }
}
