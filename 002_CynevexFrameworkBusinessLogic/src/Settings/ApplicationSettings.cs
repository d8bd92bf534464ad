/*
 * Reads and writes one application's settings XML in one of three stores, chosen by the
 * FrameworkSettings.ApplicationSettingsLocation string: a local file, a database table reached
 * through a lazily created data access object, or a remote service reached through a lazily
 * created WCF channel factory. The two public methods share the same dispatch, and each private
 * reader or writer handles one store. Most store failures are logged as warnings rather than
 * thrown, so reads then return an empty string and writes return normally. File access through
 * this class is serialized by one static lock, and Dispose releases the cached data access object
 * and channel factory.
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
    /// Provides methods for reading and writing application settings.
    /// </summary>
    public class ApplicationSettings : BusinessLogic.Base, IApplicationSettings
    {
        /// <summary>
        /// Static, so every ApplicationSettings instance in the process shares it, and file reads
        /// and writes against the single settings path are serialized. UserSettings has its own
        /// lock, so the two classes do not block each other.
        /// </summary>
        private static object _fileLockObject = new object();

        /// <summary>
        /// Cached data access object, created on first use of SettingsDataAccess and disposed in
        /// Dispose.
        /// </summary>
        private Cynevex.Framework.DataAccess.Settings.IApplicationSettings _settingsDataAccess;

        /// <summary>
        /// Channel for applicantion wide settings
        /// </summary>
        private ChannelFactory<IApplicationSettings> _settingsChannel;
        /// <summary>
        /// Set once Dispose has run, so cached resources are released only on the first call.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettings"/> class.
        /// </summary>
        public ApplicationSettings()
        {
        }

        /// <summary>
        /// Gets application settings data access object.
        /// </summary>
        protected Cynevex.Framework.DataAccess.Settings.IApplicationSettings SettingsDataAccess
        {
            // Creates the data access object on first access and returns the cached instance
            // afterwards; the connection string is read from FrameworkSettings at that first
            // access only.
            get
            {
                if (this._settingsDataAccess == null)
                {
                    this._settingsDataAccess = this.GetDataAccessObject<Cynevex.Framework.DataAccess.Settings.IApplicationSettings>(
                        "Cynevex.Framework.DataAccess",
                        "Cynevex.Framework.DataAccess.Settings.ApplicationSettings",
                        FrameworkSettings.ConnectionString);
                }
                return this._settingsDataAccess;
            }
        }

        /// <summary>
        /// Gets channel for application settings.
        /// </summary>
        protected ChannelFactory<IApplicationSettings> SettingsChannel
        {
            // The factory is built once per instance from the client endpoint configuration entry
            // with this name; each remote call creates its own channel from it.
            get
            {
                if (this._settingsChannel == null)
                {
                    this._settingsChannel = new ChannelFactory<IApplicationSettings>("Cynevex.Framework.BusinessLogic.Settings.ApplicationSettings");
                }
                return this._settingsChannel;
            }
        }

        /// <summary>
        /// Queries and returns application settings.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns>
        /// Application settings.
        /// </returns>
        [OverrideSecurity("Application settings logic")]
        public string GetApplicationSettings(string applicationName)
        {
            // A null or empty name skips every store and returns string.Empty, even if the
            // location setting is invalid.
            if (!string.IsNullOrEmpty(applicationName))
            {
                // The location setting is compared, ignoring case, with the enum member names, so
                // "file", "File" and "FILE" all select this branch; a value such as "Registry"
                // falls through to the ArgumentException below.
                if (string.Compare(SettingLocation.File.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    lock (_fileLockObject)
                    {
                        // The file path comes from FrameworkSettings alone, so applicationName
                        // plays no part in file mode.
                        return ReadSettingsFromFile();
                    }
                }
                else if (string.Compare(SettingLocation.Database.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Returns null when the table has no row or the Settings column is null, but
                    // string.Empty when the query throws.
                    return this.ReadSettingsFromDb(applicationName);
                }
                else if (string.Compare(SettingLocation.Remote.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return ReadRemoteSettings(applicationName);
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Application settings location is illegal. Location set to '{0}'.", FrameworkSettings.ApplicationSettingsLocation));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Updates application settings.
        /// </summary>
        /// <param name="settings">Application settings.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="session">Session data.</param>
        public void UpdateApplicationSettings(string settings, string applicationName, Session session)
        {
            // As in GetApplicationSettings, a null or empty name makes the update a no-op.
            if (!string.IsNullOrEmpty(applicationName))
            {
                if (string.Compare(SettingLocation.File.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    lock (_fileLockObject)
                    {
                        // This is the same lock the read path takes, so within this process a read
                        // through this class does not run while this class is writing the file.
                        WriteSettingsToFile(settings);
                    }
                }
                else if (string.Compare(SettingLocation.Database.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Unlike the file and remote branches, this can throw on malformed settings
                    // XML, because WriteSettingsToDb parses the text before its try block.
                    WriteSettingsToDb(settings, applicationName);
                }
                else if (string.Compare(SettingLocation.Remote.ToString(), FrameworkSettings.ApplicationSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteRemoteSettings(settings, applicationName, session);
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Application settings location is illegal. Location set to '{0}'.", FrameworkSettings.ApplicationSettingsLocation));
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Reads remote application settings.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns>
        /// Application settings.
        /// </returns>
        private string ReadRemoteSettings(string applicationName)
        {
            // Declared outside the try so the finally block can release whichever channel was
            // created, including when the call itself fails.
            IApplicationSettings client = null;
            try
            {
                client = SettingsChannel.CreateChannel();
                // Any exception from creating the channel or from the service call is logged at
                // Warning and turned into string.Empty; FaultException is caught first so that
                // service-reported faults get their own message.
                return client.GetApplicationSettings(applicationName);
            }
            catch (FaultException e)
            {
                e.ToLog("Comminication error while reading remote application settings.", TraceEventType.Warning);
                return string.Empty;
            }
            catch (Exception e)
            {
                e.ToLog("Error while reading remote Application settings.", TraceEventType.Warning);
                return string.Empty;
            }
            finally
            {
                if (client != null)
                {
                    // The Dispose extension closes the proxy's channel, or aborts it when faulted.
                    client.Dispose();
                    client = null;
                }
            }
        }

        /// <summary>
        /// Reads settings from the database.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns>
        /// Application settings.
        /// </returns>
        private string ReadSettingsFromDb(string applicationName)
        {
            try
            {
                string settings = string.Empty;
                using (DSApplicationSettings ds = new DSApplicationSettings())
                {
                    // Passing null reads outside any transaction. A result of 0 is treated as no
                    // matching row and gives null rather than string.Empty; otherwise only the
                    // first row is used.
                    if (SettingsDataAccess.GetApplicationSettings(ds.GO_ApplicationSettings, applicationName, null) == 0)
                    {
                        return null;
                    }
                    DSApplicationSettings.GO_ApplicationSettingsRow application = ds.GO_ApplicationSettings[0];
                    // A row whose Settings column is DBNull also yields null; reading
                    // application.Settings directly would throw for such a row.
                    if (application.IsSettingsNull())
                    {
                        return null;
                    }
                    settings = application.Settings;
                }
                return settings;
            }
            catch (Exception ex)
            {
                // Any error, including a connection failure, gives string.Empty, so callers cannot
                // tell a failed read from a stored empty value.
                ex.ToLog("Failied to get application settings from database.", TraceEventType.Warning);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads settings from file.
        /// </summary>
        /// <returns>
        /// Application settings.
        /// </returns>
        private static string ReadSettingsFromFile()
        {
            // A missing file is not an error: it returns string.Empty without logging.
            if (File.Exists(FrameworkSettings.ApplicationSettingsPath))
            {
                try
                {
                    using (StreamReader file = File.OpenText(FrameworkSettings.ApplicationSettingsPath))
                    {
                        // The raw text is returned unparsed, so a malformed file reaches the
                        // caller as it is.
                        return file.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    ex.ToLog(string.Format(CultureInfo.InvariantCulture, "Failied to open application settings file '{0}'.", FrameworkSettings.ApplicationSettingsPath), TraceEventType.Warning);
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes remote application settings.
        /// </summary>
        /// <param name="settingsXml">The settings XML.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="session">Session data.</param>
        private void WriteRemoteSettings(string settingsXml, string applicationName, Session session)
        {
            // Declared outside the try so the finally block can dispose the channel whether the
            // update returned or threw.
            IApplicationSettings client = null;
            try
            {
                client = SettingsChannel.CreateChannel();
                // Failures are only logged, so the caller of UpdateApplicationSettings gets no
                // sign that the remote write did not happen.
                client.UpdateApplicationSettings(settingsXml, applicationName, session);
            }
            catch (FaultException e)
            {
                e.ToLog("Comminication error while writing remote application settings.", TraceEventType.Warning);
            }
            catch (Exception e)
            {
                e.ToLog("Error while writing remote application settings.", TraceEventType.Warning);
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
        /// <param name="settings">The settings XML.</param>
        /// <param name="applicationName">Name of the application.</param>
        private void WriteSettingsToDb(string settings, string applicationName)
        {
            IDbTransaction transaction = null;
            XDocument previousDoc = null;
            // Parsed before the try, so invalid XML throws to the caller before any transaction is
            // opened.
            XDocument currentDoc = XDocument.Parse(settings);
            try
            {
                // One transaction covers both the read of the previous value and the update, so
                // the merge works from the row as seen within that same transaction.
                transaction = SettingsDataAccess.BeginTransaction();
                using (DSApplicationSettings ds = new DSApplicationSettings())
                {
                    try
                    {
                        // The previous row is read within the transaction. If it is missing or
                        // unreadable, or its XML does not parse, previousDoc stays null and Merge
                        // receives null.
                        if (SettingsDataAccess.GetApplicationSettings(ds.GO_ApplicationSettings, applicationName, transaction) != 0)
                        {
                            previousDoc = XDocument.Parse(ds.GO_ApplicationSettings[0].Settings);
                        }
                    }
                    catch (Exception e)
                    {
                        e.ToLog("Unable to read previous application settings. Overwritting with current value.", TraceEventType.Warning);
                    }
                    finally
                    {
                        // Clearing in finally empties the table whether or not the read worked, so
                        // the row added below is the only row passed to the update.
                        ds.GO_ApplicationSettings.Clear();
                    }

                    // The merged document replaces the parsed input and is what gets stored.
                    currentDoc = XmlSettings.Merge(currentDoc, previousDoc);

                    DSApplicationSettings.GO_ApplicationSettingsRow application = ds.GO_ApplicationSettings.NewGO_ApplicationSettingsRow();
                    application.Name = applicationName;
                    application.Settings = currentDoc.ToString(SaveOptions.None);
                    ds.GO_ApplicationSettings.AddGO_ApplicationSettingsRow(application);
                    // AcceptChanges turns the newly added row into an Unchanged row, and
                    // SetModified then marks it Modified, so the update receives it as a changed
                    // existing row rather than an Added one.
                    ds.GO_ApplicationSettings.AcceptChanges();
                    application.SetModified();
                    SettingsDataAccess.UpdateApplicationSettings(ds.GO_ApplicationSettings, transaction);
                }
                SettingsDataAccess.CommitTransaction(ref transaction);
            }
            catch (Exception ex)
            {
                // Any failure after the parse, including in Merge or in the update, rolls back the
                // transaction and is logged rather than rethrown, so the caller sees no exception.
                if (SettingsDataAccess != null)
                {
                    SettingsDataAccess.RollbackTransaction(ref transaction);
                }
                ex.ToLog("Failied to set application settings to database.", TraceEventType.Warning);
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
                // Here parsing is inside the try, so invalid XML is logged and the existing file
                // stays untouched.
                XDocument currentDoc = XDocument.Parse(settings);
                XDocument previousDoc = null;
                try
                {
                    if (File.Exists(FrameworkSettings.ApplicationSettingsPath))
                    {
                        // An unreadable or malformed existing file is logged and treated as
                        // absent, so it is replaced by the merged new document.
                        previousDoc = XDocument.Load(FrameworkSettings.ApplicationSettingsPath);
                    }
                }
                catch (Exception e)
                {
                    e.ToLog("Unable to read previous application settings. Overwritting with current value.", TraceEventType.Warning);
                }

                currentDoc = XmlSettings.Merge(currentDoc, previousDoc);

                // Creates the parent folder on the first save; Path.GetDirectoryName takes the
                // folder part of the configured path, so C:\Data\app.xml gives C:\Data.
                if (!Directory.Exists(Path.GetDirectoryName(FrameworkSettings.ApplicationSettingsPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FrameworkSettings.ApplicationSettingsPath));
                }
                // Save overwrites the whole file with the merged document.
                currentDoc.Save(FrameworkSettings.ApplicationSettingsPath);
            }
            catch (Exception ex)
            {
                ex.ToLog(string.Format(CultureInfo.InvariantCulture, "Failied to open application settings file '{0}'.", FrameworkSettings.ApplicationSettingsPath), TraceEventType.Warning);
            }
        }
        #endregion

        /// <summary>
        /// Calls the base first. Then, only on the first call with disposing true, it disposes the
        /// cached data access object and closes the channel factory. The fields are cleared, so the
        /// lazy getters would build new objects if the instance were used again.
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

            // Set even when disposing is false, so a later call with disposing true no longer
            // releases the cached objects.
            this._disposed = true;
        }
    }
}
