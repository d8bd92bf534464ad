namespace Cynevex.Framework.Core.Exceptions
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// A business rule reported by the data source was broken.
    /// </summary>
    public class DomainException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the DomainException class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DomainException(string message)
            : base(message)
        {
        }
    }
}
