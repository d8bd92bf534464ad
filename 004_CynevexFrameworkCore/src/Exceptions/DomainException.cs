namespace Cynevex.Framework.Core.Exceptions
{
    #region Using Directives

    using System;
    using System.Runtime.Serialization;

    #endregion Using Directives

    /// <summary>
    /// A business rule reported by the data source was broken.
    /// </summary>
    [Serializable]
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

        /// <summary>
        /// Initializes a new instance of the DomainException class from serialized data.
        /// </summary>
        protected DomainException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
