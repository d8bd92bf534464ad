namespace Cynevex.Framework.Core.Enumerations
{
    /// <summary>
    /// State of a communication server.
    /// </summary>
    public enum ServerState
    {
        /// <summary>
        /// Not started, or stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// Every service host started.
        /// </summary>
        Started,

        /// <summary>
        /// Starting or stopping failed.
        /// </summary>
        Error
    }
}
