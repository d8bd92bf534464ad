namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Dorrevia.MiniScada.Entities;
    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.Utilities.Logging;
    using Dorrevia.MiniScada.Utilities.Translations;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
    using Microsoft.Win32;

    #endregion

    /// <summary>
    /// Translation service provides interface for localizing applications.
    /// </summary>
    public class TranslationService : ServiceBase, ITranslationService ,Utilities.Services.ITranslationService
    { 
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationService"/> class.
        /// </summary>
        public TranslationService(Dictionary<string,string> translations)
        {
            _translations = translations;
            // This is a static system event, so the handler keeps this instance alive until
            // Dispose removes it.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Dictionary of translations.
        /// </summary>
        private Dictionary<string, string> _translations;

        /// <summary>
        /// App options service.
        /// </summary>
        private IAppOptionsService _appOptionsService;

        /// <summary>
        /// Service is initialized.
        /// </summary>
        bool _IsInitialized = false;

        /// <summary>
        /// The current language.
        /// </summary>
        private LanguageEntity _currentLanguage;

        /// <summary>
        /// List of languages supported by the system.
        /// </summary>
        private ReadOnlyCollection<LanguageEntity> _languages;

        /// <summary>
        /// Manager responsible for owning translations.
        /// </summary>
        private TranslationManager _translationManager;

        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The notify information for the application.
        /// </summary>
        private readonly Notification _localeChanged = new Notification();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the AppOptionsService.
        /// </summary>
        public IAppOptionsService AppOptionsService
        {
            get 
            { 
                return _appOptionsService; 
            }

            set 
            { 
                _appOptionsService = value; 
            }
        }

        /// <summary>
        /// Gets or sets current language.
        /// </summary>
        public LanguageEntity CurrentLanguage
        {
            get
            {
                return _currentLanguage;
            }

            set
            {
                if (!this.Languages.Contains(value))
                {
                }

                // Setting the same language again does nothing. A null language makes the manager
                // use the invariant culture.
                if (value != _currentLanguage)
                {
                    _currentLanguage = value;

                    var current = _currentLanguage != null ? _currentLanguage.Language : System.Globalization.CultureInfo.InvariantCulture;
                    this.TranslationManager.Language = current;
                }
            }
        }

        /// <summary>
        /// Gets list of supported languages.
        /// </summary>
        public ReadOnlyCollection<LanguageEntity> Languages
        {
            get
            {
                // The list is built once from the manager and cached. Languages loaded after the
                // first read do not appear until Dispose resets the cache.
                if (_languages == null)
                {
                    var list = new List<LanguageEntity>();

                    foreach (LanguageEntity language in this.TranslationManager.Languages)
                    {
                        list.Add(language);
                    }

                    _languages = new ReadOnlyCollection<LanguageEntity>(list);
                }

                return _languages;
            }
        }

        /// <summary>
        /// Gets result of IsInitialized.
        /// </summary>
        public override bool IsInitialized
        {
            get { return _IsInitialized; }
        }

        /// <summary>
        /// Gets the translation manager.
        /// </summary>
        /// <value>The translation manager.</value>
        private TranslationManager TranslationManager
        {
            get
            {
                if (_translationManager == null)
                {
                    // The manager is created on first use. Its translations-loaded event is routed
                    // to NotifyLocaleChanged.
                    _translationManager = new TranslationManager(_translations, _translations, new TranslationsProvider());
                    // Missing translations are indicated only in development builds.
                    _translationManager.IndicateMissingTranslations = Globals.IsDevelopmentVersion;

                    _translationManager.TranslationsLoaded.Register<TranslationService>(
                        this,
                        (x) => x.TranslationManager_TranslationsLoaded());
                }

                return _translationManager;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Default initializations.
        /// </summary>
        public override void Initialize()
        {
            // Any failure is logged and swallowed, and IsInitialized then stays false.
            try
            {
                // Load Languages
                TranslationManager.LoadLanguages();

                // SetDependencies must run first; otherwise the options service is null and this
                // throws into the catch below.
                IAppOptionsService options = this.AppOptionsService;
                LanguageCodeListEntity appLang = options.GeneralOptions.ProgramLanguage;

                // With no saved program language, no language is chosen and no change handler is
                // registered.
                if (appLang != null)
                {
                    // An unknown saved language falls back to "en", then "en-us", then the first
                    // language available. It becomes null if none are loaded.
                    if (((from w in this.TranslationManager.Languages
                          where w.Language.Name == appLang.LanguageName
                          select w).Count()) == 0)
                    {
                        // Set default
                        var enLang = new System.Globalization.CultureInfo("en");
                        var enUsLang = new System.Globalization.CultureInfo("en-us");

                        var defaultValue = this.Languages.FirstOrDefault(l => l.Language.Equals(enLang)) ??
                            this.Languages.FirstOrDefault(l => l.Language.Equals(enUsLang)) ??
                            ((this.Languages.Count > 0) ? this.Languages[0] : null); // Any language that is left...
                        
                        this.CurrentLanguage = defaultValue;
                    }
                    else
                    {
                        // If translation actually was found. Set the current language correct
                        this.CurrentLanguage = (from w in this.TranslationManager.Languages
                                                where w.Language.Name == this.AppOptionsService.GeneralOptions.ProgramLanguage.LanguageName
                                                select w).First();
                    }

                    // This cannot be true here, because appLang was already checked as non-null.
                    if (options.GeneralOptions.ProgramLanguage == null)
                    {
                        // Set the current language correct
                        options.GeneralOptions.ProgramLanguage = appLang;
                    }

                    // Register the events
                    this.AppOptionsService.GeneralOptions.ProgramLanguageChanged.Register<TranslationService>(
                        this,
                        (x) => x.Options_ProgramLanguageChanged());
                }

                _IsInitialized = true;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }
        }

        /// <summary>
        /// Determines whether the translation system contains a translation for specified key.
        /// </summary>
        /// <param name="key">Translation key.</param>
        /// <returns>Flag for translation.</returns>
        public bool ContainsTranslation(string key)
        {
            return TranslationManager.Contains(key);
        }

        /// <summary>
        /// Translates the specified key to its corresponding value.
        /// </summary>
        /// <param name="key">Translation key.</param>
        /// <param name="defaultValue">Default value to return if translation is not available.</param>
        /// <returns>Translated value.</returns>
        public string Translate(string key, string defaultValue)
        {
            return TranslationManager.GetValue(key, defaultValue);
        }

        /// <summary>
        /// Translates the specified key to its corresponding value with a default fallback.
        /// </summary>
        /// <param name="key">Translation key.</param>
        /// <param name="defaultValue">Default value to return if translation is not available.</param>
        /// <returns>Translated value.</returns>
        public string TranslateDefault(string key, string defaultValue)
        {
            return TranslationManager.GetDefaultValue(key, defaultValue);
        }

        /// <summary>
        /// Sets dependency services.
        /// </summary>
        public override void SetDependencies(IServiceLocator serviceLocator)
        {
            // The options service is resolved here so that Initialize can read the saved program
            // language.
            if (serviceLocator == null)
            {
                throw new ArgumentNullException("serviceLocator");
            }

            AppOptionsService = serviceLocator.GetService<IAppOptionsService>();
            base.SetDependencies(serviceLocator);
        }

        /// <summary>
        /// Raises the <see cref="E:LocaleChanged"/> event.
        /// </summary>
        private void NotifyLocaleChanged()
        {
            // A locale change also re-applies the saved program language, but only once options
            // are available and a program language is saved.
            _localeChanged.NotifyObservers();

            if (AppOptionsService != null && AppOptionsService.GeneralOptions.ProgramLanguage != null)
            {
                Options_ProgramLanguageChanged();
            }
        }

        /// <summary>
        /// Gets an interface for the event that specifies that the locale of the system has changed.
        /// </summary>
        public INotification LocaleChanged
        {
            get
            {
                return _localeChanged;
            }
        }
        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Translation manager translations loaded event handler.
        /// </summary>
        private void TranslationManager_TranslationsLoaded()
        {
            NotifyLocaleChanged();
        }

        /// <summary>
        /// Application options program language changed event handler.
        /// </summary>
        private void Options_ProgramLanguageChanged()
        {
            // This throws if ProgramLanguage is null. An unknown language name leaves the current
            // language unchanged.
            IEnumerable<LanguageEntity> languages = from w in TranslationManager.Languages where w.Language.Name == this.AppOptionsService.GeneralOptions.ProgramLanguage.LanguageName select w;

            if (languages.Count() > 0)
            {
                this.CurrentLanguage = languages.First();
            }
        }

        /// <summary>
        /// SystemEvents_UserPreferenceChanged event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e parameter.</param>
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // SystemEvents raises this on its own thread, so the notification is marshalled to the
            // WPF dispatcher and runs synchronously.
            if (e.Category == UserPreferenceCategory.Locale)
            {
                // Refreshes language-specific data after the user locale has changed.
                System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();

                // Redraw windows on Windows language change
                Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal, 
                    new Action(() => this.NotifyLocaleChanged()));
            }
        }

        #endregion

        #region Clean up and Dispose Methods

        /// <summary>
        /// Disposes.
        /// </summary>
        /// <param name="disposing">True, disposing; False, finalising.</param>
        protected override void Dispose(Boolean disposing)
        {
            // Repeated Dispose calls skip the cleanup but still call the base Dispose.
            if (!_disposed)
            {
                if (disposing)
                {
                    _localeChanged.Clear();
                    SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
                    _appOptionsService = null;
                    _currentLanguage = null;
                    _languages = null;
                    _translationManager = null;
                }

                // Flag resources disposed.
                _disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
