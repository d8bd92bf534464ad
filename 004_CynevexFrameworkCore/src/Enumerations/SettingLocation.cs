namespace Cynevex.Framework.Core.Enumerations
{
    /// <summary>
    /// Where the application and user settings are kept; compared by name with the configured
    /// location.
    /// </summary>
    public enum SettingLocation
    {
        /// <summary>
        /// A settings file.
        /// </summary>
        File,

        /// <summary>
        /// A settings file on the local file system.
        /// </summary>
        FileSystem,

        /// <summary>
        /// The framework database.
        /// </summary>
        Database,

        /// <summary>
        /// A remote (WCF) settings service.
        /// </summary>
        Remote
    }
}
