namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System.Transactions;

    #endregion Using Directives

    /// <summary>
    /// Tells the data access objects whether they run inside an ambient transaction.
    /// </summary>
    public static class Transactions
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether an ambient transaction (a TransactionScope) is active.
        /// </summary>
        public static bool HasTransaction
        {
            get { return Transaction.Current != null; }
        }

        #endregion Public Properties
    }
}
