namespace Cynevex.Framework.Core.Enumerations
{
    /// <summary>
    /// Kinds of activity log entry.
    /// </summary>
    public enum ActivityLogType
    {
        /// <summary>
        /// A call started.
        /// </summary>
        StartProcess,

        /// <summary>
        /// A call ended.
        /// </summary>
        EndProcess,

        /// <summary>
        /// A call was denied.
        /// </summary>
        Denied,

        /// <summary>
        /// A call failed.
        /// </summary>
        LocalError
    }
}
