namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System.Data;

    #endregion Using Directives

    /// <summary>
    /// Transaction handed out by the data access objects inside an ambient transaction: the ambient
    /// transaction does the work, so committing or rolling back this one does nothing and it has
    /// no connection of its own.
    /// </summary>
    public sealed class MockTransaction : IDbTransaction
    {
        #region Public Properties

        /// <summary>
        /// Gets no connection.
        /// </summary>
        public IDbConnection Connection
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the isolation level, left to the ambient transaction.
        /// </summary>
        public IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.Unspecified; }
        }

        #endregion Public Properties

        #region Public Methods

        public void Commit()
        {
        }

        public void Rollback()
        {
        }

        public void Dispose()
        {
        }

        #endregion Public Methods
    }
}
