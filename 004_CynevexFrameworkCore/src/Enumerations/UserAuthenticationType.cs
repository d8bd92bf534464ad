namespace Cynevex.Framework.Core.Enumerations
{
    /// <summary>
    /// How users are authenticated.
    /// </summary>
    public enum UserAuthenticationType
    {
        /// <summary>
        /// The anonymous user account.
        /// </summary>
        Anonymous,

        /// <summary>
        /// The Windows identity of the caller.
        /// </summary>
        WindowsIntegrated,

        /// <summary>
        /// The name the client uses for WindowsIntegrated.
        /// </summary>
        Windows = WindowsIntegrated,

        /// <summary>
        /// User name and password checked against the framework database.
        /// </summary>
        Database,

        /// <summary>
        /// The name the client uses for Database.
        /// </summary>
        Application = Database
    }
}
