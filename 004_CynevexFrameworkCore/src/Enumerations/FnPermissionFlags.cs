namespace Cynevex.Framework.Core.Enumerations
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// Flags of a role's permission on a functionality (the Flags column of GO_Role2Functionality,
    /// the same column that the security object permissions are read from).
    /// </summary>
    [Flags]
    public enum FnPermissionFlags
    {
        /// <summary>
        /// The role is denied the functionality, whatever other roles allow.
        /// </summary>
        Deny = SecurityObjectFlags.Deny
    }
}
