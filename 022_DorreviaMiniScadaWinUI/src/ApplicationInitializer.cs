/*
 * Loads the application's core data while a splash picture is shown, then reports the outcome
 * through a callback given at construction. Start shows the splash, marks it finished, and blocks
 * while code lists, translations and user settings load on a worker thread. Success is signalled
 * from CheckIfLoadingCompleted, which calls the callback with no failure once settings,
 * translations and the splash flag are all set. On an exception the loader logs it and queues the
 * callback on the UI dispatcher with the stage that failed. CloseSplash closes the splash only if
 * one was created.
 */
namespace Dorrevia.MiniScada.WinUI
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;
    using Entities;
    using Entities.CodeList;
    using Entities.Settings;
    using Interface;
    using Utilities.Logging;
    using WinUI.Common;
    using WinUI.Common.Controls;
    #endregion

    internal class ApplicationInitializer
    {
        #region Fields

        /// <summary>
        /// The _data loaded callback.
        /// </summary>
        private readonly Action<CoreAppDataLoaderFailureSource, Exception> _dataLoadedCallback;

        /// <summary>
        /// The _protocol.
        /// </summary>
        private readonly CommunicationProtocol _protocol;

        /// <summary>
        /// The _user settings.
        /// </summary>
        private UserSettingsEntity _userSettings;

        /// <summary>
        /// The _translations.
        /// </summary>
        private Dictionary<string, string> _translations;

        /// <summary>
        /// The _is splash screen finished.
        /// </summary>
        private bool _isSplashScreenFinished = false;

        /// <summary>
        /// Created lazily by the SplashScreenPictureOnly property; stays null until the splash is
        /// first shown.
        /// </summary>
        private SplashScreenPictureOnly _splashScreenPictureOnly;
        #endregion

        /// <summary>
        /// The callback receives None and null on success, or the failing stage and its exception.
        /// </summary>
        public ApplicationInitializer(Action<CoreAppDataLoaderFailureSource, Exception> dataLoadedCallback, CommunicationProtocol protocol)
        {
            this._dataLoadedCallback = dataLoadedCallback;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public AppCodeListEntities ApplicationCodeLists { get; private set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public UserSettingsEntity UserSettings
        {
            get
            {
                return this._userSettings;
            }

            private set
            {
                this._userSettings = value;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Dictionary<string, string> Translations
        {
            get
            {
                return this._translations;
            }

            private set
            {
                this._translations = value;
                // Assigning through this setter re-runs the completion check.
                this.CheckIfLoadingCompleted();
            }
        }

        private bool IsSplashScreenFinished
        {
            get { return _isSplashScreenFinished; }
            set { _isSplashScreenFinished = value; }
        }

        private SplashScreenPictureOnly SplashScreenPictureOnly
        {
            get
            {
                // First access creates the splash and subscribes to its ApplicationStart event, so
                // the handler is attached once per instance.
                if (_splashScreenPictureOnly == null)
                {
                    _splashScreenPictureOnly = new SplashScreenPictureOnly();
                    _splashScreenPictureOnly.ApplicationStart += SplashScreen_ApplicationStart;
                }
                return _splashScreenPictureOnly;
            }            
        }

        public void Start()
        {
            this.ShowSplashScreen();
            // The flag is set right after showing, so completion does not wait for the splash's
            // ApplicationStart event.
            this.IsSplashScreenFinished = true;
            // Blocks the calling thread until loading ends; the loader catches its own exceptions,
            // so failures arrive through the callback rather than from Wait.
            Task.Run(() => this.LoadCoreApplicationDataAsync()).Wait();

            // Check if we can start the app already
            this.CheckIfLoadingCompleted();
        }

        public void CloseSplash()
        {
            // Uses the field rather than the property so that closing never creates a splash that
            // was not shown.
            if (_splashScreenPictureOnly != null)
                _splashScreenPictureOnly.Close();

        }

        private void ShowSplashScreen()
        {
            this.SplashScreenPictureOnly.Show();
        }

        private void CheckIfLoadingCompleted()
        {
            // If loading failed, settings or translations stay null and the loader reports the
            // failure instead.
            if (this.UserSettings != null
                && this.Translations != null
                && this.IsSplashScreenFinished)
            {
                if (_userSettings.IsNewSettingsFile)
                {
                    this.UserSettings.ToString();
                }
                // When reached from Start, the success callback runs on Start's thread before
                // Start returns.
                this._dataLoadedCallback(CoreAppDataLoaderFailureSource.None, null);
            }
        }
        private void SplashScreen_ApplicationStart(object sender, EventArgs args)
        {
            // Unsubscribing keeps the handler from running again if the splash raises
            // ApplicationStart more than once.
            if (SplashScreenPictureOnly != null)
                SplashScreenPictureOnly.ApplicationStart -= SplashScreen_ApplicationStart;
            this.IsSplashScreenFinished = true;
        }

        private async Task LoadCoreApplicationDataAsync()
        {
            try
            {
                // Code lists load synchronously first; a throw here leaves ApplicationCodeLists
                // null, which the catch block uses to pick CodeListLoading.
                this.ApplicationCodeLists = BusinessLogicHelper.GetAppCodeList();
                // Translations are requested for the en-US culture name regardless of the current
                // UI culture, and both tasks run concurrently.
                Task<Dictionary<string, string>> translationsTask = BusinessLogicHelper.GetTranslationsAsync(new CultureInfo("en-us").Name);
                Task<UserSettingsEntity> userSettings = BusinessLogicHelper.GetUserSettingsAsync();
                // If either task faults, this await rethrows and neither field below is assigned,
                // so CheckIfLoadingCompleted cannot report success.
                await Task.WhenAll(new Task[] { translationsTask, userSettings });

                // Both tasks are complete here, so these awaits only unwrap the results; they
                // write the fields directly, bypassing the Translations setter's completion check.
                this._translations = await translationsTask;
                this._userSettings = await userSettings;
            }
            catch (Exception ex)
            {
                // The exception is logged and the failure is handed to the callback on the UI
                // thread, which runs it once Start has returned.
                Logger.ToLog(ex);
                // Any failure after code lists loaded, whether in translations or user settings,
                // is reported as TranslationLoading.
                CoreAppDataLoaderFailureSource failureSource = this.ApplicationCodeLists == null ? CoreAppDataLoaderFailureSource.CodeListLoading : CoreAppDataLoaderFailureSource.TranslationLoading;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => this._dataLoadedCallback(failureSource, ex)));
            }
        }
    }
}
