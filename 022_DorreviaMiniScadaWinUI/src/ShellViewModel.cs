/*
 * View model for the main Shell window. The constructor only stores the service locator, builds
 * the commands and subscribes to StateManager busy and progress events. Initialize, called by the
 * bootstrapper after services are registered, fetches the dialog, options, translation and device
 * services and subscribes to device search notifications. Ribbon, QAT and tab properties read the
 * options and device services, so they need Initialize to have run first. Progress and busy text
 * come from two sources, StateManager events and device search notifications, which write to the
 * same properties. The constructor stores the newest instance in a static property.
 */
using System;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Infragistics.Windows.Ribbon;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.MiniScada.WinUI.Common.Services;

namespace Dorrevia.MiniScada.WinUI
{
    public class ShellViewModel : Utilities.ViewModelBase
    {
        /// <summary>
        /// Set to the newest instance in the constructor, so creating a second view model replaces
        /// it.
        /// </summary>
        public static ShellViewModel Instance { get; private set; }

        private IDialogService _dialogService;
        private IAppOptionsService _appOptionsService;
        private ITranslationService _translationService;
        private IDeviceService _deviceService;
        private IBasicWindowSettingsModel _windowSettings;

        private string _title;
        private bool _isInProgress;
        private double _currentProgress;
        private string _busyContent;
        private MainViewType _activeMainViewType;
        private RibbonTabType _activeRibbonTabType;
        private int _selectedTab = 0;

        private string _developmentVersionString;

        private string _applicationName;

        private ViewModelCommand _exitCommand;
        private ViewModelCommand _showOptionsCommand;
        private ViewModelCommand _aboutCommand;

        /// <summary>
        /// Fired when the translation service reports a locale change, so that views can rebuild
        /// the quick access toolbar.
        /// </summary>
        private readonly Notification _qatRefreshRequested = new Notification();

        #region initialization & Dispose

        public ShellViewModel(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null)
                throw new ArgumentNullException("serviceLocator");

            ServiceLocator = serviceLocator;

            HoverBitmap = new Uri("pack://siteoforigin:,,,/Lib/Images/Ribbon/Dorrevia Logo_button_final_2.png");
            PressedBitmap = new Uri("pack://siteoforigin:,,,/Lib/Images/Ribbon/Dorrevia Logo_button_final_3.png");

            CreateCommands();
            Instance = this;

            // These subscriptions are made in the constructor, so busy and progress changes reach
            // the view model before Initialize.
            StateManager.IsBusyChange += IsBusyEventAction;
            StateManager.IsProgressChange += ProgressEventAction;
        }

        public IBasicWindowSettingsModel WindowSettings
        {
            get
            {
                return _windowSettings;
            }
            set
            {
                if (_windowSettings != value)
                {
                    _windowSettings = value;
                    InvokePropertyChanged(() => WindowSettings);
                }
            }
        }
        
        public string Title 
        {
            get 
            {
                return _title;
            }
            private set
            {
                if (value != _title)
                {                    
                    _title = value;
                    InvokePropertyChanged(() => Title);
                }
            }
        }
        
        public bool IsInProgress
        {
            get
            {
                return _isInProgress;
            }
            set
            {
                if (_isInProgress != value)
                {
                    _isInProgress = value;
                    InvokePropertyChanged(() => IsInProgress);
                }
            }
        }
        public double CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    InvokePropertyChanged(() => CurrentProgress);
                }
            }
        }
        public string BusyContent
        {
            get
            { 
                return _busyContent;
            }
            set
            {
                if (_busyContent != value)
                {
                    _busyContent = value;
                    InvokePropertyChanged(() => BusyContent);
                }
            }
        }
        
        public MainViewType ActiveMainViewType
        {
            get
            {
                return _activeMainViewType;
            }
            set
            {
                if (_activeMainViewType != value)
                {                    
                    _activeMainViewType = value;
                    InvokePropertyChanged(() => ActiveMainViewType);
                }
            }
        }
                
        public Uri HoverBitmap { get; private set; }
        public Uri PressedBitmap { get; private set; }

        public RibbonTabType ActiveRibbonTabType
        {
            get
            {
                return _activeRibbonTabType;
            }
            set
            {
                if (_activeRibbonTabType != value)
                {                    
                    _activeRibbonTabType = value;
                    // The main view is switched before this property's own change notice is
                    // raised, so listeners already see the matching view.
                    OnActiveRibbonTabChanged();
                    InvokePropertyChanged(() => ActiveRibbonTabType);
                }
            }
        }

        public int SelectedTab 
        { 
            get
            {
                return _selectedTab;
            }
            set
            {
                if (_selectedTab != value)
                {                    
                    _selectedTab = value;
                    // The int is cast to SelectedTabContent and sent to the device service's
                    // observers; no PropertyChanged is raised for this property.
                    _deviceService.SelectedTabChanged.NotifyObservers((SelectedTabContent)value);
                }
            }
        }

        /// <summary>
        /// Reads and writes the ribbon options directly, so the value is kept with the user
        /// settings rather than in a field.
        /// </summary>
        public bool IsRibbonMinimized
        {
            get
            {
                return _appOptionsService.RibbonOptions.IsRibbonMinimized;
            }

            set
            {
                if (_appOptionsService.RibbonOptions.IsRibbonMinimized != value)
                {
                    _appOptionsService.RibbonOptions.IsRibbonMinimized = value;
                    InvokePropertyChanged(() => IsRibbonMinimized);
                }
            }
        }
        
        public QuickAccessToolbarLocation QATLocation
        {
            get
            {
                return _appOptionsService.RibbonOptions.QatLocation;
            }

            set
            {
                if (_appOptionsService.RibbonOptions.QatLocation != value)
                {
                    _appOptionsService.RibbonOptions.QatLocation = value;
                    InvokePropertyChanged(() => QATLocation);
                }
            }
        }

        /// <summary>
        /// Each read builds a new list from the stored QAT elements, so changes made to the
        /// returned list are not saved.
        /// </summary>
        public BindingList<QatPlaceholderTool> QatItems
        {
            get
            {
                BindingList<QatPlaceholderTool> placeholders = new BindingList<QatPlaceholderTool>();

                foreach (var qatItem in _appOptionsService.RibbonOptions.QatElements)
                {
                    QatPlaceholderTool qPlaceholder = new QatPlaceholderTool(qatItem.Id, qatItem.PlaceholderType);
                    placeholders.Add(qPlaceholder);
                }

                return placeholders;
            }
        }
                
        private string DevelopmentVersionString
        {
            get
            {
                // Returns null outside development builds, and the title then ends with a trailing
                // space.
                if (!Globals.IsDevelopmentVersion)
                    return null;

                if (_developmentVersionString == null)
                {
                    // The fallback text is not cached, so a later read can still translate once
                    // the service is set.
                    if (TranslationService == null)
                    {
                        return "Development version (Only for internal use!)";
                    }

                    _developmentVersionString = 
                        TranslationService.Translate("Dorrevia.MiniScada.DevelopmentVersionNote",
                            "Development version (Only for internal use!)");
                }

                return _developmentVersionString;
            }
        }

        private string ApplicationName
        {
            get
            {
                if (_applicationName == null)
                {
                    // The same rule as above: the English fallback is returned uncached while no
                    // translation service is set.
                    if (TranslationService == null)
                    {
                        return "NovoCon Configuration Tool";
                    }

                    _applicationName = TranslationService.Translate("Dorrevia.MiniScada.ApplicationName", "NovoCon Configuration Tool");
                }

                return _applicationName;
            }
        }

        private IServiceLocator ServiceLocator { get; set; }

        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
        }

        public ICommand ShowOptionsCommand
        {
            get
            {
                return _showOptionsCommand;
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                return _aboutCommand;
            }
        }

        #endregion


        #region Private & Protected Methods

        /// <summary>
        /// The counter starts at 1, so the first response brings it to 0 and calls the callback,
        /// logging the exception if there is one. When _appOptionsService is null because
        /// Initialize has not run, nothing is saved and the callback is never called.
        /// </summary>
        internal void SaveSettings(Action<Exception> callback, System.Windows.Controls.ItemCollection items)
        {
            int responseCount = 1;
            Action<Exception> onMainThread = (e) =>
            {
                if (responseCount > 0)
                    responseCount--;

                if (responseCount == 0)
                {
                    if (e != null)
                    {
                        Utilities.Logging.Logger.ToLog(e);
                    }

                    callback(e);
                }
            };

            if (_appOptionsService != null)
            {
                // The ribbon layout is stored into the options first, so the user settings save
                // that follows includes it.
                _appOptionsService.RibbonOptions.SaveOptions(items, true);
                _appOptionsService.SaveUserSettings(onMainThread);
            }
        }

        protected override void Translate()
        {
            base.Translate();

            // Clearing the caches makes the next title build translate both strings again in the
            // new locale.
            _developmentVersionString = null;
            _applicationName = null;

            UpdateTitle();
        }
              
        private void CreateCommands()
        {
            _exitCommand = new ViewModelCommand() { Action = Exit };
            _showOptionsCommand = new ViewModelCommand() { Action = ShowOptions };
            _aboutCommand = new ViewModelCommand() { Action = () => _dialogService.ShowAboutDialog() };
        }

        private void Exit()
        {
            Application.Current.Shutdown();
        }

        private void ShowOptions()
        {
            
        }

        private void OnActiveRibbonTabChanged()
        {
            // Every tab other than Applications maps to the firmware update view.
            ActiveMainViewType = ActiveRibbonTabType == RibbonTabType.Applications ? MainViewType.Applications : MainViewType.FirmwareUpdate;
        }

        private void UpdateTitle()
        {
            // For example, an application name N, a version V and a non-development build give "N
            // V " with a trailing space.
            Title = ApplicationName + " " + Globals.ApplicationVersion + " " + DevelopmentVersionString;

        }

        private void NotifyQatRefreshRequested()
        {
            _qatRefreshRequested.NotifyObservers();
        }

        /// <summary>
        /// Must run after RegisterCommonServices; GetService results are used without null checks.
        /// </summary>
        public void Initialize()
        {
            // The same service is also kept in the base view model's TranslationService property,
            // cast to the Utilities interface, and the title strings use that property.
            TranslationService = (Dorrevia.MiniScada.Utilities.Services.ITranslationService)ServiceLocator.GetService<ITranslationService>();
            _dialogService = ServiceLocator.GetService<IDialogService>();

            _appOptionsService = ServiceLocator.GetService<IAppOptionsService>();
            _translationService = ServiceLocator.GetService<ITranslationService>();
            _deviceService = ServiceLocator.GetService<IDeviceService>();

            
            // The view model is passed to each handler as its argument, so the lambdas do not
            // capture this.
            _translationService.LocaleChanged.Register(this, x => x.NotifyQatRefreshRequested());

            WindowSettings = _appOptionsService.WindowSettings;
            
            _deviceService.SearchDevicesStarted.Register(this, x => x.OnSearchDevicesStarted());
            _deviceService.SearchDevicesEnded.Register(this, x => x.OnSearchDevicesEnded());
            _deviceService.SearchDevicesProgressChanged.Register(this, (vm, args) => vm.OnSearchDevicesProgressChanged(args));
            _deviceService.SearchDevicesBusyContentChanged.Register(this, (vm, args) => vm.OnSearchDevicesBusyContentChanged(args));
        }
                
        private void OnSearchDevicesStarted()
        {
            // Start and end both reset the progress and busy text, so a new search never shows
            // stale values.
            IsInProgress = true;
            CurrentProgress = 0;
            BusyContent = "";            
        }

        private void OnSearchDevicesEnded()
        {
            IsInProgress = false;
            CurrentProgress = 0;
            BusyContent = "";            
        }

        private void OnSearchDevicesProgressChanged(double progress)
        {
            CurrentProgress = progress;
        }

        private void OnSearchDevicesBusyContentChanged(string content)
        {
            BusyContent = content;
        }

        /// <summary>
        /// Mirrors StateManager.IsBusy into IsInProgress, which the device search handlers also
        /// set.
        /// </summary>
        private void IsBusyEventAction(object sender, EventArgs e)
        {
            if (StateManager.IsBusy)
            {
                IsInProgress = true;
            }
            else
            {
                IsInProgress = false;
            }
        }

        private void ProgressEventAction(object sender, EventArgs e)
        {
            CurrentProgress = StateManager.CurrentProgress;
        }
                
        #endregion
        
        #region Notification Public Properties
        public INotification QatRefreshRequested
        {
            get { return _qatRefreshRequested; }
        }
        #endregion

       
        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
