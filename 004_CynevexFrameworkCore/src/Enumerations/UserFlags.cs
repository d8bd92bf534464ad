namespace Cynevex.Framework.Core.Enumerations
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// Flags of a user account (the Flags column of GO_User).
    /// </summary>
    [Flags]
    public enum UserFlags
    {
        /// <summary>
        /// The user administers the application and gets every functionality.
        /// </summary>
        Administrator = 1,

        /// <summary>
        /// The user logs on with the Windows account, by name alone.
        /// </summary>
        SupportsWindowsIntegratedLogin = 4,

        /// <summary>
        /// The anonymous account.
        /// </summary>
        AnonymousUser = 16
    }
}
