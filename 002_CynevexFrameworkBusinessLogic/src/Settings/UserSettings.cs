/*
 * Reads and writes a user's settings text in the store named by
 * FrameworkSettings.UserSettingsLocation: a local file, a database table reached through a lazily
 * created data access object, or a remote service reached through a lazily created WCF channel
 * factory. GetUserSettings and UpdateUserSettings share one case-insensitive dispatch on that
 * setting, and each hands off to one private reader or writer per store. Store failures are logged
 * as warnings rather than thrown, so reads return an empty string and writes return normally.
 * Writes replace the stored value rather than merging it with the previous one.
 */
namespace Cynevex.Framework.BusinessLogic.Settings
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.ServiceModel;
    using System.Xml.Linq;
    using Cynevex.Framework.Core.Attributes;
    using Cynevex.Framework.Core.Enumerations;
    using Cynevex.Framework.Core.Interfaces;
    using Cynevex.Framework.Core.Utilities;
    using Cynevex.Framework.Core.Utilities.Helpers;
    using Cynevex.Framework.Core.Utilities.Logging;
    using Cynevex.Framework.DataAccess.Settings;
    using Cynevex.Framework.Entities;
    using Cynevex.Framework.Entities.Settings;

    /// <summary>
    /// Provides methods for reading and writing user settings.
    /// </summary>
    public class UserSettings : BusinessLogic.Base, IUserSettings
    {
        /// <summary>
        /// Static and separate from the ApplicationSettings lock; it serializes this class's reads
        /// and writes of the one user settings file across all instances.
        /// </summary>
        private static object _fileLockObject = new object();

        /// <summary>
        /// Cached data access object, built by SettingsDataAccess on first use and disposed in
        /// Dispose.
        /// </summary>
        private Cynevex.Framework.DataAccess.Settings.IUserSettings _settingsDataAccess;

        /// <summary>
        /// Channel for user wide settings
        /// </summary>
        private ChannelFactory<IUserSettings> _settingsChannel;
        /// <summary>
        /// Marks that Dispose has run, so the cached objects are released at most once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings"/> class.
        /// </summary>
        public UserSettings()
        {
        }

        /// <summary>
        /// Gets user settings data access object.
        /// </summary>
        protected Cynevex.Framework.DataAccess.Settings.IUserSettings SettingsDataAccess
        {
            // Creates the data access object on first access with the current connection string
            // and returns the same instance afterwards.
            get
            {
                if (this._settingsDataAccess == null)
                {
                    this._settingsDataAccess = this.GetDataAccessObject<Cynevex.Framework.DataAccess.Settings.IUserSettings>(
                        "Cynevex.Framework.DataAccess",
                        "Cynevex.Framework.DataAccess.Settings.UserSettings",
                        FrameworkSettings.ConnectionString);
                }
                return this._settingsDataAccess;
            }
        }

        /// <summary>
        /// Gets channel for user settings.
        /// </summary>
        protected ChannelFactory<IUserSettings> SettingsChannel
        {
            // Built once per instance from the named client endpoint configuration; each remote
            // call creates and releases its own channel from this factory.
            get
            {
                if (this._settingsChannel == null)
                {
                    this._settingsChannel = new ChannelFactory<IUserSettings>("Cynevex.Framework.BusinessLogic.Settings.UserSettings");
                }
                return this._settingsChannel;
            }
        }

        /// <summary>
        /// Queries and returns user settings.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        /// <returns>
        /// User settings.
        /// </returns>
        [OverrideSecurity("Application settings logic")]
        public string GetUserSettings(Guid userId, Session session)
        {
            // Guid.Empty is treated as no user: nothing is read and string.Empty is returned, even
            // with an invalid location setting.
            if (userId != Guid.Empty)
            {
                // Matching ignores case, so a setting of "database" selects the Database branch;
                // an unrecognised value reaches the ArgumentException.
                if (string.Compare(SettingLocation.File.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    lock (_fileLockObject)
                    {
                        // UserSettingsPath does not depend on userId, so in file mode every user
                        // reads the same content.
                        return ReadSettingsFromFile();
                    }
                }
                else if (string.Compare(SettingLocation.Database.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return this.ReadSettingsFromDb(userId);
                }
                else if (string.Compare(SettingLocation.Remote.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The session is passed on only in remote mode; the file and database readers
                    // do not use it.
                    return ReadRemoteSettings(userId, session);
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "User settings location is illegal. Location set to '{0}'.", FrameworkSettings.UserSettingsLocation));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads remote user settings.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        /// <returns>
        /// User settings.
        /// </returns>
        private string ReadRemoteSettings(Guid userId, Session session)
        {
            // Declared outside the try so the finally block can dispose the channel whether the
            // call returned or threw.
            IUserSettings client = null;
            try
            {
                client = SettingsChannel.CreateChannel();
                // Failures in creating the channel or in the call are logged at Warning and mapped
                // to string.Empty; FaultException is caught first so that service faults are
                // logged with their own message.
                return client.GetUserSettings(userId, session);
            }
            catch (FaultException e)
            {
                e.ToLog("Comminication error while reading remote user settings.", TraceEventType.Warning);
                return string.Empty;
            }
            catch (Exception e)
            {
                e.ToLog("Error while reading remote user settings.", TraceEventType.Warning);
                return string.Empty;
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                    client = null;
                }
            }
        }

        /// <summary>
        /// Reads settings from the database.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns>
        /// User settings.
        /// </returns>
        private string ReadSettingsFromDb(Guid userId)
        {
            try
            {
                string settings = string.Empty;
                using (DSUserSettings ds = new DSUserSettings())
                {
                    // The read runs without a transaction. When the count is 0, settings stays
                    // string.Empty; otherwise only the first row is used.
                    if (SettingsDataAccess.GetUserSettings(ds.GO_UserSettings, userId, null) != 0)
                    {
                        DSUserSettings.GO_UserSettingsRow user = ds.GO_UserSettings[0];
                        // A DBNull Settings column also gives string.Empty, so a missing user, a
                        // null value and a read error all look the same to the caller.
                        if (!user.IsSettingsNull())
                        {
                            settings = user.Settings;
                        }
                        else
                        {
                            settings = string.Empty;
                        }
                    }
                }
                return settings;
            }
            catch (Exception ex)
            {
                ex.ToLog("Failied to get user settings from database.", TraceEventType.Warning);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads settings from file.
        /// </summary>
        /// <returns>
        /// User settings.
        /// </returns>
        private static string ReadSettingsFromFile()
        {
            // A missing file returns string.Empty without logging; an existing file is returned as
            // raw text, with no check that it is XML.
            if (File.Exists(FrameworkSettings.UserSettingsPath))
            {
                try
                {
                    using (StreamReader file = File.OpenText(FrameworkSettings.UserSettingsPath))
                    {
                        return file.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    ex.ToLog(string.Format(CultureInfo.InvariantCulture, "Failied to open user settings file '{0}'.", FrameworkSettings.UserSettingsPath), TraceEventType.Warning);
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes remote user settings.
        /// </summary>
        /// <param name="settingsXml">The settings XML.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        private void WriteRemoteSettings(string settingsXml, Guid userId, Session session)
        {
            IUserSettings client = null;
            try
            {
                client = SettingsChannel.CreateChannel();
                // Errors are only logged, so UpdateUserSettings returns normally even if the
                // remote write failed.
                client.UpdateUserSettings(settingsXml, userId, session);
            }
            catch (FaultException e)
            {
                e.ToLog("Comminication error while writing remote user settings.", TraceEventType.Warning);
            }
            catch (Exception e)
            {
                e.ToLog("Error while writing remote user settings.", TraceEventType.Warning);
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                    client = null;
                }
            }
        }

        /// <summary>
        /// Writes the settings to database.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="userId">The user id.</param>
        private void WriteSettingsToDb(string settings, Guid userId)
        {
            IDbTransaction transaction = null;
            try
            {
                // The whole update runs in one transaction, which is committed only after
                // UpdateUserSettings succeeds.
                transaction = SettingsDataAccess.BeginTransaction();
                using (DSUserSettings ds = new DSUserSettings())
                {
                    DSUserSettings.GO_UserSettingsRow user = ds.GO_UserSettings.NewGO_UserSettingsRow();
                    user.ID_User = userId;
                    // The settings text is stored as given, neither parsed nor merged, so it fully
                    // replaces the user's previous value.
                    user.Settings = settings;
                    ds.GO_UserSettings.AddGO_UserSettingsRow(user);
                    // AcceptChanges makes the new row Unchanged, and SetModified then flags it
                    // Modified, so the update receives it as a changed existing row for this user
                    // rather than an Added one.
                    ds.GO_UserSettings.AcceptChanges();
                    user.SetModified();
                    SettingsDataAccess.UpdateUserSettings(ds.GO_UserSettings, transaction);
                }
                SettingsDataAccess.CommitTransaction(ref transaction);
            }
            catch (Exception ex)
            {
                // Any failure rolls back the transaction and is logged rather than rethrown.
                if (SettingsDataAccess != null)
                {
                    SettingsDataAccess.RollbackTransaction(ref transaction);
                }
                ex.ToLog("Failied to set user settings to database.", TraceEventType.Warning);
            }
        }

        /// <summary>
        /// Writes the settings to file.
        /// </summary>
        /// <param name="settings">Settings.</param>
        private static void WriteSettingsToFile(string settings)
        {
            try
            {
                // Parsing checks the XML before the file is touched: malformed input is logged and
                // the existing file is kept. There is no merge, so a successful save replaces the
                // whole file.
                XDocument currentDoc = XDocument.Parse(settings);
                // Creates the parent folder of the configured path before the save when it does
                // not exist yet.
                if (!Directory.Exists(Path.GetDirectoryName(FrameworkSettings.UserSettingsPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FrameworkSettings.UserSettingsPath));
                }
                currentDoc.Save(FrameworkSettings.UserSettingsPath);
            }
            catch (Exception ex)
            {
                ex.ToLog(string.Format(CultureInfo.InvariantCulture, "Failied to open application settings file '{0}'.", FrameworkSettings.UserSettingsPath), TraceEventType.Warning);
            }
        }

        /// <summary>
        /// Updates user settings.
        /// </summary>
        /// <param name="settings">User settings.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        public void UpdateUserSettings(string settings, Guid userId, Session session)
        {
            // Guid.Empty makes the update a no-op, even with an invalid location setting.
            if (userId != Guid.Empty)
            {
                if (string.Compare(SettingLocation.File.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    lock (_fileLockObject)
                    {
                        // Takes the same lock as the file read path, so within this process a read
                        // through this class waits for a write in progress.
                        WriteSettingsToFile(settings);
                    }
                }
                else if (string.Compare(SettingLocation.Database.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteSettingsToDb(settings, userId);
                }
                else if (string.Compare(SettingLocation.Remote.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteRemoteSettings(settings, userId, session);
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "User settings location is illegal. Location set to '{0}'.", FrameworkSettings.UserSettingsLocation));
                }
            }
        }

        #region IDisposable

        /// <summary>
        /// Calls the base first. Then, on the first call with disposing true, it disposes the
        /// cached data access object and closes the channel factory; clearing the fields lets the
        /// lazy getters build new ones if the instance is used again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!this._disposed)
            {
                if (disposing)
                {
                    if (this._settingsDataAccess != null)
                    {
                        this._settingsDataAccess.Dispose();
                        this._settingsDataAccess = null;
                    }

                    if (this._settingsChannel != null)
                    {
                        this._settingsChannel.Close();
                        this._settingsChannel = null;
                    }
                }
            }

            // Set regardless of disposing, so an explicit Dispose that follows a call with
            // disposing false releases nothing.
            this._disposed = true;
        }

        #endregion
    }
}
