namespace Cynevex.Framework.Core.Enumerations
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// Bits of a security object's permission and flags.
    /// </summary>
    [Flags]
    public enum SecurityObjectFlags
    {
        /// <summary>
        /// Calls of a function are written to the activity log.
        /// </summary>
        Function = 4,

        /// <summary>
        /// Access is denied.
        /// </summary>
        Deny = 8
    }
}
