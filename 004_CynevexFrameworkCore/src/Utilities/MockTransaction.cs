namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System.Data;

    #endregion Using Directives

    /// <summary>
    /// Transaction handed out by the data access objects inside an ambient transaction: the ambient
    /// transaction does the work, so committing or rolling back this one does nothing. Its
    /// connection is the data access object's own, which joins the ambient transaction when it
    /// opens.
    /// </summary>
    public sealed class MockTransaction : IDbTransaction
    {
        #region Constants and Fields

        private readonly IDbConnection _connection;

        #endregion Constants and Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MockTransaction"/> class.
        /// </summary>
        /// <param name="connection">The connection of the data access object.</param>
        public MockTransaction(IDbConnection connection)
        {
            _connection = connection;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets the connection of the data access object; the commands run on it, and committing
        /// or rolling back closes it.
        /// </summary>
        public IDbConnection Connection
        {
            get { return _connection; }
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
