using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

using Cynevex.Framework.BusinessLogic.Settings;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.DataAccess.Settings;

using Dorrevia.MiniScada.Entities.Settings;

namespace Dorrevia.MiniScada.BusinessLogic {
    /// <summary>
    /// Handles User settings saving and loading.
    /// </summary>
    public class UserSettings2 : BusinessLogicObject, IUserSettings {
        /// <summary>
        /// The filename of the user settings file.
        /// </summary>
        private const string _userSettingsFileName = "SettingsBACnet.xml";

        /// <summary>
        /// Static, so it is shared by every instance in this process. The named mutex covers other
        /// processes.
        /// </summary>
        private static readonly object _userSettingsLock = new object();

        private Mutex _fileAccessLockMutex;

        /// <summary>
        /// The data access object instance.
        /// </summary>
        /// <remarks>
        /// Lazy instantiate.
        /// </remarks>
        private Cynevex.Framework.DataAccess.Settings.IUserSettings _settingsDataAccess;

        /// <summary>
        /// The service channel factory instance.
        /// </summary>
        /// <remarks>
        /// Lazy instantiate.
        /// </remarks>
        private ChannelFactory<Cynevex.Framework.BusinessLogic.Settings.IUserSettings> _settingsChannel;

        /// <summary>
        /// Flag that checks whether Dispose has been called of this instance.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings2"/> class.
        /// </summary>
        public UserSettings2() { }

        private Mutex FileAccessLockMutex {
            get {
                if (_fileAccessLockMutex == null) {
                    // Create unique file lock name by combining the application
                    // name with the suffix 'SettingsLock'.
                    string fileLockName = FrameworkSettings.GetSetting<string>(
                        "Dorrevia.ISFramework.ApplicationName", "ISFSettingsLock") + "SettingsLock";
                    // Named mutex, shared by every process using the same application name and not
                    // owned on creation. If the setting is absent, the name is
                    // "ISFSettingsLockSettingsLock".
                    _fileAccessLockMutex = new Mutex(false, fileLockName);
                }

                return _fileAccessLockMutex;
            }
        }

        /// <summary>
        /// Gets the application settings data access object.
        /// </summary>
        /// <remarks>
        /// If the <see cref="_settingsDataAccess"/> field is null, a new instance is
        /// created, otherwise the current field value is reused.
        /// </remarks>
        protected Cynevex.Framework.DataAccess.Settings.IUserSettings SettingsDataAccess {
            get {
                if (_settingsDataAccess == null) {
                    _settingsDataAccess = GetDataAccessObject<Cynevex.Framework.DataAccess.Settings.IUserSettings>(
                        "Dorrevia.Framework.DataAccess",
                        "Dorrevia.Framework.DataAccess.Settings.UserSettings",
                        FrameworkSettings.ConnectionString);
                }

                return _settingsDataAccess;
            }
        }

        /// <summary>
        /// Gets the application settings web services channel form.
        /// </summary>
        /// <remarks>
        /// If the <see cref="_settingsChannel"/> field is null, a new instance is
        /// created, otherwise the current field value is reused.
        /// </remarks>
        protected ChannelFactory<Cynevex.Framework.BusinessLogic.Settings.IUserSettings> SettingsChannel {
            get {
                if (_settingsChannel == null) {
                    _settingsChannel = new ChannelFactory<Cynevex.Framework.BusinessLogic.Settings.IUserSettings>(
                        "Dorrevia.Framework.BusinessLogic.Settings.UserSettings");
                }

                return _settingsChannel;
            }
        }

        protected static Guid UserId {
            get {
                return new Guid("00000000-0000-0000-0000-000000000001");
            }
        }

        /// <summary>
        /// Null or empty input yields a new entity with default values instead of throwing.
        /// </summary>
        internal static UserSettingsEntity Deserialize(string data) {
            if (string.IsNullOrEmpty(data))
                return new UserSettingsEntity();

            MemoryStream ms = null;
            try {
                ms = new MemoryStream(Encoding.UTF8.GetBytes(data));

                // Construct a quota for the reader creation.
                var quotas = new XmlDictionaryReaderQuotas();
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(
                    ms, Encoding.UTF8, quotas, null)) {
                    // The reader now owns the stream. Nulling it stops the finally block from
                    // disposing it a second time. If CreateTextReader throws, the finally block
                    // still disposes the stream.
                    ms = null;

                    var dcs = new DataContractSerializer(typeof(UserSettingsEntity));
                    // "as" gives null if the root element deserializes to another type.
                    return dcs.ReadObject(reader) as UserSettingsEntity;
                }
            }
            finally {
                if (ms != null) {
                    ms.Dispose();
                    ms = null;
                }
            }
        }

        internal static string Serialize(UserSettingsEntity settings) {
            // Create and serialize an object.
            var dcs = new DataContractSerializer(typeof(UserSettingsEntity));

            // Serialize it to a memory stream and return the
            // result as a string.
            using (var ms = new MemoryStream()) {
                dcs.WriteObject(ms, settings);

                // GetBuffer returns the whole internal buffer, which can be longer than the data
                // written. Only Length bytes are decoded. For example, 300 written bytes in a
                // 512-byte buffer decode 300 bytes.
                return Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }

        /// <summary>
        /// Gets the user settings for a certain user.
        /// </summary>
        /// <param name="userId">ID of the user the settings are for.</param>
        /// <returns>The user settings.</returns>
        public string GetUserSettings(Guid userId) {
            // An empty user id returns an empty string and never touches storage.
            if (userId != Guid.Empty) {
                // Only the FileSystem location is supported, compared case-insensitively. Any
                // other configured value throws ArgumentException.
                if (string.Compare(SettingLocation.FileSystem.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0) {
                    // The cross-process lock is held for the whole read, so another process
                    // cannot rewrite the file mid-read.
                    AcquireFileLock();
                    try {
                        // Read the settings from disk. If failed, fall back to default 
                        // empty settings.
                        return ReadSettingsFromFile();
                    }
                    finally {
                        ReleaseFileLock();
                    }
                }

                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "User settings location is illegal. Location set to '{0}'.", FrameworkSettings.UserSettingsLocation));
            }

            return string.Empty;
        }

        /// <summary>
        /// Updates the user settings for a certain user.
        /// </summary>
        /// <param name="settings">User settings.</param>
        /// <param name="userId">The user id.</param>
        public void UpdateUserSettings(string settings, Guid userId) {
            if (userId != Guid.Empty) {
                if (string.Compare(SettingLocation.FileSystem.ToString(), FrameworkSettings.UserSettingsLocation, StringComparison.OrdinalIgnoreCase) == 0) {
                    // The lock is held for the whole write, so readers in other processes
                    // never see a half-written file.
                    AcquireFileLock();
                    try {
                        // Write the settings to a settings file.
                        WriteSettingsToFile(settings);
                    }
                    finally {
                        ReleaseFileLock();
                    }
                }
                else
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "User settings location is illegal. Location set to '{0}'.", FrameworkSettings.UserSettingsLocation));
            }
        }

        /// <summary>
        /// Writes the serialized user settings to a settings file in the user settings location.
        /// </summary>
        /// <param name="settings">The serialized object containing the user settings.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Dorrevia.MiniScada.Utilities.Logging.Logger.ToLog(System.Exception,System.String,System.Diagnostics.TraceEventType)", Justification = "The string is not exposed to the end user.")]
        private static void WriteSettingsToFile(string settings) {
            try {
                var document = new XmlDocument();
                // Parsing first means malformed input is logged and the stored file is left
                // untouched.
                document.LoadXml(settings);

                IsolatedStorageFile store = GetUserSettingsStore();
                // FileMode.Create doesn't throw exceptions if the file exists.
                using (var file = new IsolatedStorageFileStream(
                    _userSettingsFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, store)) {
                    using (XmlWriter xtw = new XmlTextWriter(file, Encoding.UTF8)) {
                        document.WriteTo(xtw);
                    }
                }
            }
            catch (Exception ex) {
                // Failures are logged as warnings and swallowed, so UpdateUserSettings returns
                // normally even when nothing was saved.
                Utilities.Logging.Logger.ToLog(ex,
                    string.Format(CultureInfo.InvariantCulture, "Failed to open application settings file '{0}'.", FrameworkSettings.UserSettingsPath), System.Diagnostics.TraceEventType.Warning);
            }
        }

        /// <summary>
        /// Reads the user settings from a settings file in the user settings location.
        /// </summary>
        /// <returns>The user settings.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Dorrevia.MiniScada.Utilities.Logging.Logger.ToLog(System.Exception,System.String,System.Diagnostics.TraceEventType)", Justification = "The string is not exposed to the end user.")]
        private static string ReadSettingsFromFile() {
            try {
                IsolatedStorageFile store = GetUserSettingsStore();

                using (var file = new IsolatedStorageFileStream(
                    _userSettingsFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None, store)) {
                    using (var reader = new StreamReader(file, Encoding.UTF8)) {
                        string content = reader.ReadToEnd();

                        return content;
                    }
                }
            }
            catch (Exception ex) {
                Utilities.Logging.Logger.ToLog(ex,
                    string.Format(CultureInfo.InvariantCulture, "Failed to open user settings file '{0}'.", FrameworkSettings.UserSettingsPath), System.Diagnostics.TraceEventType.Warning);
                // Fail silently.
                return string.Empty;
            }
        }

        private static UserSettingsEntity CreateDefaultUserSettings() {
            var settings = new UserSettingsEntity();

            return settings;
        }

        private void AcquireFileLock() {
            // Waits up to 30000 ms (30 seconds) for another process to release the file.
            try {
                if (!FileAccessLockMutex.WaitOne(30000))
                    throw new TimeoutException("Timed out waiting for the user settings file lock.");
            }
            catch (AbandonedMutexException) {
                // The wait took the mutex that a former owner never released, so it is released
                // before the call fails.
                FileAccessLockMutex.ReleaseMutex();
                throw;
            }
        }

        private void ReleaseFileLock() {
            FileAccessLockMutex.ReleaseMutex();
        }

        private static IsolatedStorageFile GetUserSettingsStore() {
            // We must pass the IsolatedStorageScope.Roaming flag when creating. Strangely enough, if we don't do
            // this but just write the file in ApplicationData, Vista and XP behaves correctly and writes the file to
            // C:\Documents and Settings\<user>\Local Settings\Application Data\IsolatedStorage\<...> which is what
            // we want. However, on the machines where the tests are run the file is only seen in
            // C:\Documents and Settings\<user>\ApplicationData\IsolatedStorage\<...>
            return IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
        }


        /// <summary>
        /// Loads the settings and fills in defaults for missing window size and toolbar items.
        /// Failures are logged and rethrown.
        /// </summary>
        private UserSettingsEntity GetUserSettings() {
            // This operation is already thread safe. And since we're using pessimistic
            // concurreny, this lock shouldn't affect the program at all.
            lock (_userSettingsLock) {
                UserSettingsEntity userSettings = null;

                try {
                    string serializedSettings = GetUserSettings(UserId);

                    // Blank content, from a new file or a failed read, yields defaults flagged
                    // with IsNewSettingsFile.
                    if (string.IsNullOrWhiteSpace(serializedSettings)) {
                        userSettings = CreateDefaultUserSettings();
                        userSettings.IsNewSettingsFile = true;
                    }
                    else {
                        userSettings = Deserialize(serializedSettings);
                        userSettings.IsNewSettingsFile = false;
                    }

                    // If the settings file is empty or broken there is no widow settings so we must create same default values.
                    BasicWindowSettingsEntity window = userSettings.WindowSettings;
                    if (window != null) {
                        // When both sizes are 0 there is no stored size: the window starts
                        // maximized and the restore size becomes 1024 x 786. A single zero
                        // dimension is filled without maximizing.
                        if (window.Width == 0 && window.Height == 0)
                            window.IsMaximized = true;

                        if (window.Width == 0)
                            window.Width = 1024;

                        if (window.Height == 0)
                            window.Height = 786;
                    }

                    // If the settings file is empty or broken there is no ribon options so we must create same default values.
                    RibbonOptionsEntety ribbon = userSettings.RibonOptions;
                    if (ribbon != null) {
                        // Blank Quick Access Toolbar items fall back to the standard
                        // New/Open/Save/Save As/Options buttons.
                        if (string.IsNullOrWhiteSpace(ribbon.QatItems))
                            ribbon.QatItems = "buttonNew,buttonOpen,buttonSave,buttonSaveAs,buttonOptions";
                    }

                }
                catch (Exception ex) {
                    Utilities.Logging.Logger.ToLog(ex);
                    throw;
                }

                return userSettings;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by this business logic object.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    if (_settingsDataAccess != null)
                        _settingsDataAccess = null;

                    if (_settingsChannel != null) {
                        // Closing the channel factory also closes the channels it created.
                        _settingsChannel.Close();
                        _settingsChannel = null;
                    }
                    if (_fileAccessLockMutex != null) {
                        // Close releases this process's handle to the named mutex.
                        _fileAccessLockMutex.Close();
                        _fileAccessLockMutex = null;
                    }
                }

                _disposed = true;
            }

            // Call base class implementation.
            base.Dispose(disposing);
        }

        /// <inheritdoc />
        public async Task<UserSettingsEntity> GetUserSettingsAsync() {
            // Runs on the thread pool so the caller is not blocked by the file lock wait or the
            // disk read.
            Task<UserSettingsEntity> task = Task.Run(() => GetUserSettings());
            return await task;
        }

        /// <inheritdoc />
        public void SaveUserSettings(UserSettingsEntity userSettings) {
            if (userSettings == null)
                throw new ArgumentNullException("userSettings");

            lock (_userSettingsLock) {
                // Read-modify-write under the process lock. Only window, ribbon and application
                // options are replaced, and any other stored fields are kept. An empty stored file
                // deserializes to a new entity.
                string serializedSettings = GetUserSettings(UserId);

                UserSettingsEntity currentSettings = Deserialize(serializedSettings);


                // Update current settings.
                currentSettings.WindowSettings = userSettings.WindowSettings;
                currentSettings.RibonOptions = userSettings.RibonOptions;
                currentSettings.ApplicationOptions = userSettings.ApplicationOptions;
                // Serialization happens before the write, so a serializer failure leaves the
                // stored file unchanged.
                serializedSettings = Serialize(currentSettings);

                UpdateUserSettings(serializedSettings, UserId);
            }
        }
    }
}
