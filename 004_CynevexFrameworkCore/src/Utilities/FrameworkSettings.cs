namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System;
    using System.Configuration;
    using System.Globalization;

    using Cynevex.Framework.Core.Enumerations;

    #endregion Using Directives

    /// <summary>
    /// The framework's settings, read from the appSettings of the application's configuration
    /// file under the keys "Dorrevia.ISFramework.&lt;name&gt;".
    /// </summary>
    public static class FrameworkSettings
    {
        #region Constants and Fields

        private const string KeyPrefix = "Dorrevia.ISFramework.";

        #endregion Constants and Fields

        #region Public Properties

        /// <summary>
        /// Gets the application name.
        /// </summary>
        public static string ApplicationName
        {
            get { return GetSetting<string>(KeyPrefix + "ApplicationName", null); }
        }

        /// <summary>
        /// Gets where the application settings are kept (a SettingLocation name).
        /// </summary>
        public static string ApplicationSettingsLocation
        {
            get { return GetSetting<string>(KeyPrefix + "ApplicationSettingsLocation", null); }
        }

        /// <summary>
        /// Gets the path of the application settings file.
        /// </summary>
        public static string ApplicationSettingsPath
        {
            get { return GetSetting<string>(KeyPrefix + "ApplicationSettingsPath", null); }
        }

        /// <summary>
        /// Gets where the user settings are kept (a SettingLocation name).
        /// </summary>
        public static string UserSettingsLocation
        {
            get { return GetSetting<string>(KeyPrefix + "UserSettingsLocation", null); }
        }

        /// <summary>
        /// Gets the path of the user settings file.
        /// </summary>
        public static string UserSettingsPath
        {
            get { return GetSetting<string>(KeyPrefix + "UserSettingsPath", null); }
        }

        /// <summary>
        /// Gets the connection string of the framework database.
        /// </summary>
        public static string ConnectionString
        {
            get { return GetSetting<string>(KeyPrefix + "ConnectionString", null); }
        }

        /// <summary>
        /// Gets the database type, the suffix of the data access class names (SQL by default).
        /// </summary>
        public static string DBType
        {
            get { return GetSetting(KeyPrefix + "DBType", "Sql"); }
        }

        /// <summary>
        /// Gets how users are authenticated.
        /// </summary>
        public static UserAuthenticationType UserAuthenticationType
        {
            get { return GetSetting(KeyPrefix + "UserAuthenticationType", UserAuthenticationType.Anonymous); }
        }

        /// <summary>
        /// Gets a value indicating whether user names are compared without regard to case.
        /// </summary>
        public static bool IgnoreUserNameCase
        {
            get { return GetSetting(KeyPrefix + "IgnoreUserNameCase", false); }
        }

        /// <summary>
        /// Gets the assembly-qualified name of the ICacheManager implementation.
        /// </summary>
        public static string CacheImplementationType
        {
            get { return GetSetting(KeyPrefix + "CacheImplementationType", "Cynevex.Framework.Caching.WebCacheManager, Cynevex.Framework.Caching"); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Gets the setting of the specified key, converted to T; the default value when the key
        /// is not set.
        /// </summary>
        /// <typeparam name="T">Type of the setting.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        public static T GetSetting<T>(string key, T defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (value == null)
            {
                return defaultValue;
            }

            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }

            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        #endregion Public Methods
    }
}
