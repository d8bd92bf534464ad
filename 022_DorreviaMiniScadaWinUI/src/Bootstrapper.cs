/*
 * Starts the application after the App object is built: it sets up logging, then hands a
 * completion callback to an ApplicationInitializer that loads code lists and translations. On
 * success the callback registers the shared services, sets up the main module, shows the Shell,
 * and then either shows the connection settings dialog or starts the device search at once. On
 * failure it shows the error and ends the program with exit code 1. The service locator and the
 * Shell are created lazily on first use, so the order of the steps below decides when each comes
 * into being.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Controls;
using Dorrevia.MiniScada.WinUI.Common.Services;
using Dorrevia.MiniScada.WinUI.Common.Translations;
using Dorrevia.MiniScada.WinUI.Module.Main;
using Dorrevia.MiniScada.WinUI.Module.Main.Dialogs.ConnectionSettings;
using Dorrevia.MiniScada.WinUI.Module.Main.Ribbon;
using Dorrevia.MiniScada.WinUI.Properties;

namespace Dorrevia.MiniScada.WinUI
{
    /// <summary>
    /// Tells the load callback which step failed; None means that loading succeeded.
    /// </summary>
    enum CoreAppDataLoaderFailureSource
    {
        None,
        CodeListLoading,
        TranslationLoading
    };
 
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "TODO: disopose bootstrappper")]
    class Bootstrapper
    {
        /// <summary>
        /// Created in LoadCoreApplicationData; later steps read its translations, user settings and
        /// code lists, and it closes the splash window.
        /// </summary>
        ApplicationInitializer _appInitializer;

        /// <summary>
        /// Assigned only when the connection dialog is accepted. It is also handed to the
        /// ApplicationInitializer, which is created before that dialog runs.
        /// </summary>
        private CommunicationProtocol _protocol;

        private Shell _shell;
        /// <summary>
        /// The first read creates the window and its view model. The view model constructor only
        /// stores the locator, so this may happen before any service is registered.
        /// </summary>
        private Shell Shell
        {
            get
            {
                if (_shell == null)
                {
                    _shell = new Shell();
                    _shell.ViewModel = new ShellViewModel(ServiceLocator);
                }

                return _shell;
            }
        }
        
        public _serviceLocator _serviceLocator;
        /// <summary>
        /// Created on first read; App reads it after Run to fetch the dialog service, and shutdown
        /// uses it to stop the services.
        /// </summary>
        public _serviceLocator ServiceLocator
        {
            get
            {
                if (this._serviceLocator == null) { this._serviceLocator = new _serviceLocator(); }
                return this._serviceLocator;
            }
        }

        #region Internal methods

        /// <summary>
        /// The logger is set before loading so that load failures can be logged.
        /// </summary>
        internal void Run()
        {
            SetLogger();
            LoadCoreApplicationData();

        }

        internal void Shutdown()
        {
            // ShutdownServices runs in a continuation of an empty task, so it runs on a
            // thread-pool thread and this method returns without waiting for it.
            Task.Run(() =>
            {

            }).ContinueWith((task) =>
            {
                ServiceLocator.ShutdownServices();
            }, 
            TaskContinuationOptions.ExecuteSynchronously);
        }

        #endregion

        #region Private & Protected Methods        

        private void LoadCoreApplicationData()
        {
            // The initializer calls this once loading ends. The exception is logged only when
            // present; string concatenation turns a null exception into empty text, giving for
            // example "Error occured while CodeListLoading: ".
            Action<CoreAppDataLoaderFailureSource, Exception> codeListLoadedAction =
                (failureSource, exception) =>
                {
                    if (failureSource == CoreAppDataLoaderFailureSource.None)
                    {
                        StartLoadingApplication();
                    }
                    else
                    {
                        string message = "Error occured while " + failureSource + ": " + exception;

                        if(exception != null)
                            Logger.ToLog(exception);

                        MessageBox.Show(message);
                        // Exit code 1 marks a failed start; Shell is never shown, so App does not
                        // fetch a dialog service.
                        Application.Current.Shutdown(1);
                    }
                };

            _appInitializer = new ApplicationInitializer(codeListLoadedAction, _protocol);
            _appInitializer.Start();
        }
                
        private void StartLoadingApplication()
        {
            // The services must exist before ShowShell, because the Shell view model's Initialize
            // fetches them from the locator.
            SetupModules();
            ShowShell();

            ShowConnectionSettings();
        }

        private void SetupModules()
        {
            MainUIModule mainModule = new MainUIModule();
            // Reading Shell here is what creates the Shell window and its view model.
            mainModule.ViewPartsManager = Shell.ViewPartsManager;

            RegisterCommonServices();

            //do not move this before RegisterCommonServices
            mainModule.ServiceLocator = ServiceLocator;

            mainModule.RegisterServices(ServiceLocator);

            int refreshInterval;

            // A missing or non-numeric DeviceRefreshPeriod falls back to 3000: "abc" or an absent
            // key logs an error and gives 3000, while "5000" gives 5000. The value is parsed with
            // the current culture.
            if (!int.TryParse(ConfigurationManager.AppSettings["DeviceRefreshPeriod"], NumberStyles.Integer, CultureInfo.CurrentCulture, 
                out refreshInterval))
            {
                Logger.ToLog(string.Format(CultureInfo.CurrentCulture, "Refresh interval \"{0}\" invalid, use 3000 instead", ConfigurationManager.AppSettings["DeviceRefreshPeriod"]), System.Diagnostics.TraceEventType.Error);
                refreshInterval = 3000;
            }

            mainModule.Initialize(refreshInterval);
          
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Cannot dispose here - services must remain alive.")]
        private void RegisterCommonServices()
        {
            ITranslationService translationService = new TranslationService(_appInitializer.Translations);
            ServiceLocator.RegisterService<IAppOptionsService>(new AppOptionsService(_appInitializer.UserSettings));
            // The same translation service instance is registered and given to
            // ViewTranslationManager, so views and the locator share one object.
            ServiceLocator.RegisterService<ITranslationService>(translationService);
            ServiceLocator.RegisterService<IDeviceService>(new DeviceService(new ValveConfigurationSettingsDataSource()));
            ServiceLocator.RegisterService<ICodeListService>(new CodeListService(_appInitializer.ApplicationCodeLists));
            ServiceLocator.RegisterService<IDialogService>(new DialogService());
            ViewTranslationManager.UITranslationService = translationService;

            // Runs after all five registrations so that every service is registered when
            // initialization starts.
            ServiceLocator.InitializeServices();
        }

        private void ShowShell()
        {
            // Set before Show so that App.OnStartup finds the Shell as MainWindow and wires the
            // dialog service into its exception handler.
            Application.Current.MainWindow = Shell;
            
            Shell.ViewModel.Initialize();
            Shell.Show();

            if (_appInitializer != null)
            {
                // The splash closes only after the Shell is visible, so there is no moment with no
                // window on screen.
                _appInitializer.CloseSplash();
            }
        }        
        
        private static void SetLogger()
        {
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.SetLogWriter(new Microsoft.Practices.EnterpriseLibrary.Logging.LogWriterFactory().Create(), true);
        }

        private void ShowConnectionSettings()
        {
            IAppOptionsService appOptionsService = ServiceLocator.GetService<IAppOptionsService>();

            // With the dialog hidden, the device search starts straight away with the stored
            // settings.
            if (!appOptionsService.GeneralOptions.HideConnectionDialog)
            {
                ConnectionSettingsDialog csDialog = new ConnectionSettingsDialog();
                csDialog.ViewModel = new ConnectionSettingsDialogViewModel(ServiceLocator);
                csDialog.ViewModel.Initialize();

                csDialog.ViewModel.Protocol = appOptionsService.GeneralOptions.Protocol;
                // The stored values are turned back into the dialog's selection objects; the Id
                // and ID of each selection are written back on OK.
                csDialog.ViewModel.SelectedComPort = ComGatesSettings.ParseGates(appOptionsService.GeneralOptions.Gates, 24);
                csDialog.ViewModel.SelectedComSpeed = ComSpeedSettings.ParseSpeed(appOptionsService.GeneralOptions.Speed, 24);
                csDialog.ViewModel.SelectedCoding = ComPortSettings.ParsePort(appOptionsService.GeneralOptions.Coding, 24);

                // Values that are zero or negative fall back to defaults: 1 for the start address,
                // 126 for the end address, and 127 for MaxMaster.
                csDialog.ViewModel.AddressFrom = appOptionsService.GeneralOptions.AddressesFrom > 0 ? appOptionsService.GeneralOptions.AddressesFrom : 1;
                csDialog.ViewModel.AddressTo = appOptionsService.GeneralOptions.AddressesTo > 0 ? appOptionsService.GeneralOptions.AddressesTo : 126;
                csDialog.ViewModel.HideDialog = appOptionsService.GeneralOptions.HideConnectionDialog;

                csDialog.ViewModel.MaxMaster = appOptionsService.GeneralOptions.MaxMaster > 0
                    ? appOptionsService.GeneralOptions.MaxMaster
                    : 127;

                csDialog.ViewModel.SourceAddress = appOptionsService.GeneralOptions.SourceAddress;

                var dialogResult = csDialog.ShowDialog();

                // ShowDialog is modal, so this runs only after the user closes the dialog; false
                // or null counts as cancel.
                if (dialogResult == true)
                {
                    appOptionsService.GeneralOptions.Gates = csDialog.ViewModel.SelectedComPort.Id;
                    appOptionsService.GeneralOptions.Speed = csDialog.ViewModel.SelectedComSpeed.ID;
                    appOptionsService.GeneralOptions.Coding = csDialog.ViewModel.SelectedCoding.ID;

                    appOptionsService.GeneralOptions.AddressesFrom = csDialog.ViewModel.AddressFrom;
                    appOptionsService.GeneralOptions.AddressesTo = csDialog.ViewModel.AddressTo;
                    appOptionsService.GeneralOptions.SourceAddress = csDialog.ViewModel.SourceAddress;
                    appOptionsService.GeneralOptions.MaxMaster = csDialog.ViewModel.MaxMaster;
                    appOptionsService.GeneralOptions.HideConnectionDialog = csDialog.ViewModel.HideDialog;
                    appOptionsService.GeneralOptions.Protocol = csDialog.ViewModel.Protocol;
                    _protocol = csDialog.ViewModel.Protocol;
                    
                    // The task is not awaited; SearchDevicesAsync handles faults of the search.
                    Task.Run(() => SearchDevicesAsync());
                }
                else
                {
                    // On cancel no search runs, and Get Data is enabled so the user can start one
                    // by hand.
                    ApplicationRibbonTabViewModel.Instance.IsGetDataEnabled = true;
                }
            }
            else
            {
                Task.Run(() => SearchDevicesAsync());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The callback passed to SearchDevices enables Get Data
        /// again once the search is done.
        /// </summary>
        private async Task SearchDevicesAsync()
        {
            try
            {
                // The device service is initialized again with this argument before each search.
                ServiceLocator.InitializeServices(".DeviceService");
                IDeviceService deviceService = ServiceLocator.GetService<IDeviceService>();
                if (deviceService != null)
                {
                    await deviceService.SearchDevices(() => ApplicationRibbonTabViewModel.Instance.IsGetDataEnabled = true);
                }
            }
            catch (Exception ex)
            {
                // A failed search is logged and shown, and Get Data is enabled again for a retry.
                Logger.ToLog(ex);
                // This runs off the UI thread, so the ribbon flag is set through the dispatcher.
                Application.Current.Dispatcher.Invoke(() => ApplicationRibbonTabViewModel.Instance.IsGetDataEnabled = true);
                ServiceLocator.GetService<IDialogService>().ShowMessage(ex.Message);
            }
        }
        #endregion
    }
}
