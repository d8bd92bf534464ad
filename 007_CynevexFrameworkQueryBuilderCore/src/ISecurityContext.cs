namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Interface for setting security context.
    /// </summary>
    public interface ISecurityContext
    {
        /// <summary>
        /// Gets name for executing context - usually username.
        /// </summary>
        string ExecutingContextUserName { get; }
    }
}
