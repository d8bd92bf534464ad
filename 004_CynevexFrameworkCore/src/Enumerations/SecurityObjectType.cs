namespace Cynevex.Framework.Core.Enumerations
{
    /// <summary>
    /// Kinds of object that access is checked for.
    /// </summary>
    public enum SecurityObjectType
    {
        /// <summary>
        /// A database table.
        /// </summary>
        Table,

        /// <summary>
        /// A functionality (a business logic method).
        /// </summary>
        Functionality,

        /// <summary>
        /// The name the security call handler uses for Functionality.
        /// </summary>
        Functional = Functionality
    }
}
