/*
 * Backs the application ribbon tab with commands that search the bus for valves, run calibrate,
 * flush, de-air and normal operations on the selected, checked or all valves, open data sheets and
 * dialogs, and export or import valve configuration settings. SetupDependencies resolves the
 * device, dialog and translation services from the service locator, and OnInitialize takes the
 * valve model from the device service, so the commands rely on both having run. Long operations
 * share one pattern: SetActionsEnabled(false) disables Get Data, the quick actions, the valve grid
 * and the model's refreshing, and the device service gets a callback that calls
 * SetActionsEnabled(true) when it is done. Connection settings are read from the general
 * application options, edited in a dialog, written back and followed by a new search.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dorrevia.Framework.Wpf;

using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;

using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

using Dorrevia.MiniScada.WinUI.Module.Main.Controls;
using Dorrevia.MiniScada.WinUI.Module.Main.Dialogs;
using Dorrevia.MiniScada.WinUI.Module.Main.Dialogs.ConnectionSettings;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Ribbon
{
    public class ApplicationRibbonTabViewModel : MainUIViewModelBase
    {
        
       #region Private Variables

            /// <summary>
            /// Resolved in SetupDependencies; every device command except OpenDatasheet checks it
            /// for null first and then does nothing at all.
            /// </summary>
            private IDeviceService                                       _deviceService;
            /// <summary>
            /// Used for yes/no questions about checked valves and for result and error messages.
            /// </summary>
            private IDialogService                                       _dialogService;
            private ValveModel                                           _valveModel;
            private           bool                                _isDeviceConnected;
            private           ViewModelCommand              _getDataDeviceCommand;
            private           ViewModelCommand              _datasheetCommand;
            private           ViewModelCommand              _applicationOverviewCommand;
            private           ViewModelCommand              _calibrateDeviceCommand;
            private           ViewModelCommand              _flushDeviceCommand;
            private           ViewModelCommand              _flushAllDeviceCommand;
            private           ViewModelCommand              _calibrateAllDeviceCommand;
            private           ViewModelCommand              _normalAllDeviceCommand;
            private           ViewModelCommand              _deairDeviceCommand;
            /// <summary>
            /// Both flags start false, so Get Data and the quick actions stay off until something
            /// sets them or calls SetActionsEnabled(true).
            /// </summary>
            private           bool                                _isGetDataEnabled     = false;
            private           bool                                _areQuickActionsEnabled    = false;
            private           ViewModelCommand              _saveValveConfigurationSettingsCommand;
            private           ViewModelCommand              _importValveConfigurationSettingsCommand;

      #endregion

      #region Constructor(s)

            /// <summary>
            /// Commands are built before this object is published as Instance, so code that reads
            /// Instance finds the command properties already set.
            /// </summary>
            public ApplicationRibbonTabViewModel(IServiceLocator serviceLocator)
                : base(serviceLocator)
            {
                CreateCommands();

                Instance = this;
            }

      #endregion

      #region Properties

            /// <summary>
            /// Holds the most recently constructed instance, which lets other code reach the ribbon
            /// view model without a reference.
            /// </summary>
            public static ApplicationRibbonTabViewModel Instance { get; private set; }

            protected ValveModel ValveModel
            {
                get { return _valveModel; }
                // The previous model's DataChanged registration for this view model is removed
                // before the field is replaced.
                private set
                {
                    if (_valveModel != null)
                    {
                        _valveModel.DataChanged.Unregister(this);
                    }

                    _valveModel = value;
                }
            }

            /// <summary>
            /// Raises PropertyChanged only on a real change; nothing in this class assigns it.
            /// </summary>
            public bool IsDeviceConnected
            {
                get { return _isDeviceConnected; }
                set
                {
                    if (_isDeviceConnected != value)
                    {
                        _isDeviceConnected = value;
                        InvokePropertyChanged(() => IsDeviceConnected);
                    }
                }
            }

            public bool IsGetDataEnabled
            {
                get { return _isGetDataEnabled; }
                set
                {
                    if (_isGetDataEnabled == value) return;
                    _isGetDataEnabled = value;
                    InvokePropertyChanged(() => IsGetDataEnabled);

                    // The flag is mirrored onto the valve grid singleton, so disabling Get Data
                    // also disables the grid; the early return means the grid is touched only when
                    // the value changes.
                    ValveGrid.Instance.IsValvesGridEnabled = value;
                }
            }

            public bool AreQuickActionsEnabled
            {
                get { return _areQuickActionsEnabled; }
                set
                {
                    if (_areQuickActionsEnabled == value) return;
                    _areQuickActionsEnabled = value;
                    InvokePropertyChanged(() => AreQuickActionsEnabled);
                }
            }

            /// <summary>
            /// Get Data runs SearchDevicesCommandAsync, so both buttons take the same search path.
            /// </summary>
            public ICommand GetDataDeviceCommand         { get { return _getDataDeviceCommand;      } }
            /// <summary>
            /// Private setters let CreateCommands replace this command when it is called again from
            /// ShowConnectionSettings.
            /// </summary>
            public ICommand SearchDevicesCommandAsync    { get; private set; }
            public ICommand DatasheetCommand             { get { return _datasheetCommand;          } }
            public ICommand ApplicationOverviewCommand   { get { return _applicationOverviewCommand; } }
            public ICommand CalibrateDeviceCommand       { get { return _calibrateDeviceCommand;    } }
            public ICommand FlushDeviceCommand           { get { return _flushDeviceCommand;        } }
            public ICommand FlushAllDeviceCommand        { get { return _flushAllDeviceCommand;     } }
            public ICommand CalibrateAllDeviceCommand    { get { return _calibrateAllDeviceCommand; } }
            public ICommand NormalAllDeviceCommand       { get { return _normalAllDeviceCommand;    } }
            public ICommand DeairDeviceCommand           { get { return _deairDeviceCommand;        } }
            /// <summary>
            /// Runs ConnectionSettings, which shows the connection dialog and may start a search.
            /// </summary>
            public IAsyncCommand ModbusOptionsCommand    { get; private set; }

            /// <summary>
            /// Exports only the selected valve; the awaitable variant below can include checked
            /// valves and returns the export result.
            /// </summary>
            public ICommand SaveValveConfigurationSettingsCommand { get { return _saveValveConfigurationSettingsCommand; } }
            public IAsyncCommand  SaveValveConfigurationSettingsCommandAsync { get; private set; }

            public ICommand ImportValveConfigurationSettingsCommand { get { return _importValveConfigurationSettingsCommand; } } 


       #endregion

       #region Methods

            protected override void SetupDependencies(IServiceLocator serviceLocator)
            {
                // Throws before base.SetupDependencies ever sees a null locator.
                if (serviceLocator == null) throw new ArgumentNullException("serviceLocator");

                // ServiceLocator must be provided by the inherited class.
                base.SetupDependencies(serviceLocator);

                _deviceService    = serviceLocator.GetService<IDeviceService>();
                _dialogService    = serviceLocator.GetService<IDialogService>();
                // The object registered under the Common translation interface is cast to the
                // Utilities interface; a registered object that lacks it makes the cast throw
                // InvalidCastException.
                TranslationService   = (Dorrevia.MiniScada.Utilities.Services.ITranslationService)serviceLocator.GetService<Common.Interfaces.Services.ITranslationService>();
            }

            /// <summary>
            /// ValveModel is taken after base initialization; every later SetActionsEnabled call
            /// dereferences it, so it must be non-null by then.
            /// </summary>
            protected override void OnInitialize()
            {
                // Calling base will initialize all dependencies.
                base.OnInitialize();

                // Get the data for the view.
                ValveModel = _deviceService.Valves;
            }

            // ------------------------------------------------ //

            private async Task ShowConnectionSettings()
            {
                // Every command object is rebuilt before the dialog opens; the ICommand properties
                // return the new instances from now on.
                CreateCommands();

                //---

                IAppOptionsService _appOptionsService = ServiceLocator.GetService<IAppOptionsService>();

                ConnectionSettingsDialog dialog = new ConnectionSettingsDialog();
                // The view model is created and initialized first, so the stored options assigned
                // below come after anything Initialize sets.
                dialog.ViewModel = new ConnectionSettingsDialogViewModel(ServiceLocator);
                dialog.ViewModel.Initialize();

                dialog.ViewModel.Protocol          = _appOptionsService.GeneralOptions.Protocol;
                // The stored gate, speed and coding identifiers are turned into dialog entries by
                // the Parse helpers, each given the same second argument.
                dialog.ViewModel.SelectedComPort   = ComGatesSettings.ParseGates(_appOptionsService.GeneralOptions.Gates, 24);
                dialog.ViewModel.SelectedComSpeed  = ComSpeedSettings.ParseSpeed(_appOptionsService.GeneralOptions.Speed, 24);
                dialog.ViewModel.SelectedCoding    = ComPortSettings.ParsePort(_appOptionsService.GeneralOptions.Coding, 24);
                // Non-positive stored addresses fall back to defaults: AddressesFrom 0 gives 1,
                // AddressesTo -5 gives 126, MaxMaster 0 gives 127; a stored value of 10 passes
                // through unchanged.
                dialog.ViewModel.AddressFrom       = (_appOptionsService.GeneralOptions.AddressesFrom >0 ? _appOptionsService.GeneralOptions.AddressesFrom : 1);
                dialog.ViewModel.AddressTo         = (_appOptionsService.GeneralOptions.AddressesTo > 0 ? _appOptionsService.GeneralOptions.AddressesTo : 126);
                dialog.ViewModel.MaxMaster         = (_appOptionsService.GeneralOptions.MaxMaster > 0 ? _appOptionsService.GeneralOptions.MaxMaster : 127);
                dialog.ViewModel.SourceAddress     = _appOptionsService.GeneralOptions.SourceAddress;
                dialog.ViewModel.HideDialog        = _appOptionsService.GeneralOptions.HideConnectionDialog;

                // Only an accepted dialog writes the options back and starts a search; cancelling
                // or closing leaves the stored options untouched and runs no search.
                if (dialog.ShowDialog() == true)
                {
                    // Save modbus options...
                    _appOptionsService.GeneralOptions.Gates                = dialog.ViewModel.SelectedComPort.Id;
                    // The options store the identifiers of the chosen entries, the same kind of
                    // values the Parse calls read above.
                    _appOptionsService.GeneralOptions.Speed                = dialog.ViewModel.SelectedComSpeed.ID;
                    _appOptionsService.GeneralOptions.Coding               = dialog.ViewModel.SelectedCoding.ID;
                    _appOptionsService.GeneralOptions.AddressesFrom        = dialog.ViewModel.AddressFrom;
                    _appOptionsService.GeneralOptions.AddressesTo          = dialog.ViewModel.AddressTo;
                    _appOptionsService.GeneralOptions.HideConnectionDialog = dialog.ViewModel.HideDialog;
                    _appOptionsService.GeneralOptions.Protocol             = dialog.ViewModel.Protocol;
                    _appOptionsService.GeneralOptions.SourceAddress        = dialog.ViewModel.SourceAddress;
                    _appOptionsService.GeneralOptions.MaxMaster            = dialog.ViewModel.MaxMaster;

                   // Errors from the search are caught and reported inside SearchDevicesAsync, so
                   // they do not reach the dialog code.
                   await SearchDevicesAsync();
                }
            }

            /// <summary>
            /// Called from the constructor and again from ShowConnectionSettings; each call
            /// replaces all command instances.
            /// </summary>
            private void CreateCommands()
            {
                // Wraps the async search so a bound button can await it.
                SearchDevicesCommandAsync    = new AwaitableDelegateCommand(SearchDevicesAsync);
                // Get Data searches the bus again with the stored connection settings.
                _getDataDeviceCommand        = new ViewModelCommand { Action = () => SearchDevicesCommandAsync.Execute(null) };
                _datasheetCommand            = new ViewModelCommand { Action = OpenDatasheet }; 
                _applicationOverviewCommand  = new ViewModelCommand { Action = OpenApplicationOverview }; 
                _calibrateDeviceCommand      = new ViewModelCommand { Action = CalibrateDevice };
                _flushDeviceCommand          = new ViewModelCommand { Action = FlushDevice };
                _flushAllDeviceCommand       = new ViewModelCommand { Action = FlushAllDevice };
                _normalAllDeviceCommand      = new ViewModelCommand { Action = NormalAllDevices };
                _deairDeviceCommand          = new ViewModelCommand { Action = DeAirDevice };
                ModbusOptionsCommand         = new AwaitableDelegateCommand(ConnectionSettings);
                _calibrateAllDeviceCommand   = new ViewModelCommand { Action = CalibrateAllDevices };
                _saveValveConfigurationSettingsCommand  = new ViewModelCommand { Action = SaveValveConfigurationSettings };
                _importValveConfigurationSettingsCommand = new ViewModelCommand { Action = ImportValveConfigurationSettings };

                SaveValveConfigurationSettingsCommandAsync = new AwaitableDelegateCommand(SaveValveConfigurationSettingsAsync);
            }

            /// <summary>
            /// Runs a bus search with the current connection settings while the ribbon actions are
            /// disabled, re-enabling them on success or on failure.
            /// </summary>
            private async Task SearchDevicesAsync()
            {
                try
                {
                   //---Updates the "_deviceService" of inherited class.
                   ServiceLocator.InitializeServices(".DeviceService");

                    // Without a device service nothing is disabled and no search runs.
                    if (_deviceService != null)
                    {
                        // Stops the model's refreshing and turns off the actions and the grid for
                        // the whole search.
                        SetActionsEnabled(false);

                        // Disable the valves grid.
                        ValveGrid.Instance.IsValvesGridEnabled = false;

                        // Search devices on the bus.
                        await _deviceService.SearchDevices(() => SetActionsEnabled(true));

                        // Actions are enabled again once the search task completes, in addition to
                        // the callback the service may call.
                        SetActionsEnabled(true);
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the exception is logged, the actions are re-enabled so the
                    // ribbon is not left disabled, and the message text is shown to the user.
                    string message = ex.Message;
                    Logger.ToLog(ex);
                    SetActionsEnabled(true);
                    _dialogService.ShowMessage(message);
                }
            }

            private void OpenDatasheet()
            {
                try
                {
                    // The data sheets are looked up under a Lib/files folder beside the entry
                    // assembly.
                    string pathApp = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    // The selected valve's model name is upper-cased and checked with its version
                    // against the hybrid, CO6, energy, medium and large tests in that order; the
                    // first match wins, and the energy, medium, large and fallback cases all open
                    // the same PDF.
                    string pdfFilename = "";

                    //---'VDH HYBRID' BY: CO2 VALVE WITH ELECTRIC AC 4-20mA
                    if (_deviceService.Valves.SelectedValve.ValveModel.ToUpperInvariant().IsModeTypeHybrid(_deviceService.Valves.SelectedValve.ValveVersion)) pdfFilename = Path.Combine(pathApp, @"./Lib/files/VDHUP602_NovoCon.pdf");

                    //---'VDH CO6' BY: CO2 VALVE WITH ELECTRIC DIGITAL    
                    else if (_deviceService.Valves.SelectedValve.ValveModel.ToUpperInvariant().IsModeTypeCO6(_deviceService.Valves.SelectedValve.ValveVersion)) pdfFilename = Path.Combine(pathApp, @"./Lib/files/VDHUU402_NovoCon_S_CO6_Energy_I_O.pdf");
                            
                    //---'VMC ENERGY' - BY: WATER-GLYCOL CONTROL WITH ELECTRONIC REGULATOR
                    else if (_deviceService.Valves.SelectedValve.ValveModel.ToUpperInvariant().IsModeTypeEnergy(_deviceService.Valves.SelectedValve.ValveVersion)) pdfFilename = Path.Combine(pathApp, @"./Lib/files/NovoCon S, M, L, XL data sheet.pdf");
                      
                    //---'VMC MEDIUM CONTROL'  BY: WATER-GLYCOL CONTROL WITH ELECTRIC ACTUATOR WITH ASS
                    else if (_deviceService.Valves.SelectedValve.ValveModel.ToUpperInvariant().IsModeTypeMedium(_deviceService.Valves.SelectedValve.ValveVersion)) pdfFilename = Path.Combine(pathApp, @"./Lib/files/NovoCon S, M, L, XL data sheet.pdf");
                        
                    //---'VMC LARGE CONTROL'  BY: WATER-GLYCOL CONTROL WITH ELECTRIC ACTUATOR SMALL
                    else if (_deviceService.Valves.SelectedValve.ValveModel.ToUpperInvariant().IsModeTypeLarge(_deviceService.Valves.SelectedValve.ValveVersion)) pdfFilename = Path.Combine(pathApp, @"./Lib/files/NovoCon S, M, L, XL data sheet.pdf");
                        
                    //---For all Other types...
                    else pdfFilename = Path.Combine(pathApp, @"./Lib/files/NovoCon S, M, L, XL data sheet.pdf");

                    // Start process
                    Process.Start(pdfFilename);   
                }
                catch (Exception ex)
                {
                    // Any exception, including a missing selected valve or a missing file, is only
                    // logged; the user sees no message.
                    Logger.ToLog(ex);
                }
            }

            /// <summary>
            /// Shows the application overview window modally.
            /// </summary>
            private void OpenApplicationOverview()
            {
                ApplicationOverview appOverview = new ApplicationOverview();
                appOverview.ShowDialog();
            }

            /// <summary>
            /// Sets the calibrate mode on the selected valve and, when other valves are checked,
            /// offers to calibrate those as well.
            /// </summary>
            private void CalibrateDevice()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null))
                {
                    // The mode is assigned before the question, so the selected valve gets it
                    // whether or not the user agrees to include checked valves.
                    _deviceService.Valves.ValveMeasurements.ActuatorMode = 2;

                    if (CheckedDevicesAction())
                    {
                        // The selected valve's id fills the {0} placeholder of the question text.
                        if (_dialogService.ShowQuestion("Calibrate Checked Valves", "Calibration has already been set for selected device address: {0}. Do you want to calibrate also checked valves (marked blue)?", MessageBoxButton.YesNo, ValveModel.SelectedValve.ValveId) == MessageBoxResult.Yes)
                        {
                            SetActionsEnabled(false);
                            // Actions stay off until the service calls back after calibrating the
                            // checked devices.
                            _deviceService.CalibrateCheckedDevices(() => SetActionsEnabled(true));
                        }
                    }
                }
            }

            /// <summary>
            /// Returns true when at least one valve is checked and the checked set is not just the
            /// selected valve: checked [5] with selected 5 gives false, checked [5, 7] or [7] with
            /// selected 5 gives true, and no checked valves gives false.
            /// </summary>
            private bool CheckedDevicesAction()
            {
                //--- When checked grid items and there are more than one item that has been checked ---
                if (_deviceService.Valves.CheckedValves.Count > 0)
                    if ( !(_deviceService.Valves.CheckedValves.Count == 1 && _deviceService.Valves.CheckedValves[0].ValveId == _deviceService.Valves.SelectedValve.ValveId) ) return true;
                    else                                                                                                                                  return false;
                else                                                                                                                                      return false;
            }

            /// <summary>
            /// Same flow as CalibrateDevice with mode 3 and the flush operation for checked valves.
            /// </summary>
            private void FlushDevice()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null))
                {
                    _deviceService.Valves.ValveMeasurements.ActuatorMode = 3;

                    if (CheckedDevicesAction())
                    {
                        if (_dialogService.ShowQuestion("Flush Checked Valves", "Flush has already been set for selected device address: {0}. Do you want to flush also checked valves (marked blue)?", MessageBoxButton.YesNo, ValveModel.SelectedValve.ValveId) == MessageBoxResult.Yes)
                        {
                            SetActionsEnabled(false);
                            _deviceService.FlushCheckedDevices(() => SetActionsEnabled(true));
                        }
                    }

                }
            }

            /// <summary>
            /// Calibrates every device with no question asked, inside StateManager.Process.
            /// </summary>
            private void CalibrateAllDevices()
            {
                StateManager.Process(() =>
                       {
                           if ((_deviceService != null) && (_deviceService.Valves != null))
                           {
                               SetActionsEnabled(false);
                               _deviceService.CalibrateAllDevices(() => SetActionsEnabled(true));
                           }

                           // The delegate clears StateManager.IsBusy itself after the service call
                           // returns, whether or not the valves were available.
                           StateManager.IsBusy = false;
               });
            }

            /// <summary>
            /// Exports the configuration of the selected valve only; there is no question about
            /// checked valves.
            /// </summary>
            private async void SaveValveConfigurationSettings()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null) && (_deviceService.Valves.SelectedValve != null))
                {
                    bool status = true;
                    // The dialog is primed with the device service's current settings and provides
                    // the chosen setting name.
                    var dialog = new SaveValvesConfigurationSettings(_deviceService.GetSettings());

                    if(dialog.ShowDialog() == true)
                    {
                        // false limits the export to the selected valve.
                        status = await _deviceService.ExportSettingsAsync(dialog.SettingName, false);

                        if (status) _dialogService.ShowMessage("Export was finished successfully!");
                        else        _dialogService.ShowMessage("Export was not successfully finished. Please check log file.");
                    }
                }                  
            }

            /// <summary>
            /// Exports the selected valve's configuration and, if the user agrees, that of the
            /// checked valves, then returns the export result.
            /// </summary>
            private async Task<bool> SaveValveConfigurationSettingsAsync()
            {
                // status starts true, so the method returns true without showing any dialog when
                // there is no device service, no valves or no selected valve.
                bool status = true;

                if ((_deviceService != null) && (_deviceService.Valves != null) && (_deviceService.Valves.SelectedValve != null))
                {
                    var dialog = new SaveValvesConfigurationSettings(_deviceService.GetSettings());

                    if (dialog.ShowDialog() == true)
                    {
                        //--- For Multidevices ---
                        var completion = new TaskCompletionSource<bool>();
                        // The export runs inside StateManager.Process; the lambda writes into the
                        // shared status variable and clears IsBusy before signalling completion.
                        StateManager.Process(async () =>
                        {
                            if (CheckedDevicesAction())
                            {
                                // true extends the export to the checked valves; declining, or
                                // having no other checked valves, exports the selected valve only.
                                if (_dialogService.ShowQuestion("Export Checked Valves Configuration Settings", "Do you want to export configuration settings also for checked valves (marked blue)?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                     status = await _deviceService.ExportSettingsAsync(dialog.SettingName, true);
                                else status = await _deviceService.ExportSettingsAsync(dialog.SettingName, false);
                            }
                            else status = await _deviceService.ExportSettingsAsync(dialog.SettingName, false);

                            StateManager.IsBusy = false;
                            // Passes the export result to the waiting caller; TrySetResult keeps a
                            // second signal from throwing.
                            completion.TrySetResult(status);
                        });
                        // Waits on the completion source rather than on Process, because the
                        // lambda's end is signalled only through it.
                        await completion.Task;
                    
                        if (status)  _dialogService.ShowMessage("Export was finished successfully!");
                        else         _dialogService.ShowMessage("Export was not successfully finished. Please check log file.");
                    }
                }

                // Returns the export result, or true when the dialog was cancelled.
                return status;
            }

            /// <summary>
            /// Imports a stored configuration into the selected valve and, when confirmed, into the
            /// checked valves too.
            /// </summary>
            private async void ImportValveConfigurationSettings()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null) && (_deviceService.Valves.SelectedValve != null))
                {
                    bool status = true;
                    var dialog = new ImportValvesConfigurationSettings(_deviceService.GetSettings());

                    if (dialog.ShowDialog() == true)
                    {
                        // The question is asked only when other valves are checked, because &&
                        // short-circuits; otherwise the import goes to the selected valve only.
                        if (CheckedDevicesAction() && _dialogService.ShowQuestion("Import Checked Valves Configuration Settings", "Do you want to import configuration settings also for checked valves (marked blue)?", MessageBoxButton.YesNo) == MessageBoxResult.Yes) 
                             status = await _deviceService.ImportSettingsAsync(dialog.SettingName, true);
                        else status = await _deviceService.ImportSettingsAsync(dialog.SettingName, false); 

                        if (status) _dialogService.ShowMessage("Import was finished successfully!");
                        else        _dialogService.ShowMessage("Import was not succesfully finished. Please check log file."); 
                    }
                }   
            }

            /// <summary>
            /// Flushes all devices without a question, keeping the actions off until the service
            /// calls back.
            /// </summary>
            private void FlushAllDevice()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null))
                {
                    SetActionsEnabled(false);
                    _deviceService.FlushDevices(() => SetActionsEnabled(true));
                }
            }

            /// <summary>
            /// Returns all devices to normal with the same disable-and-callback pattern.
            /// </summary>
            private void NormalAllDevices()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null))
                {
                    SetActionsEnabled(false);
                    _deviceService.NormalAllDevices(() => SetActionsEnabled(true));
                }
            }



            /// <summary>
            /// Same flow as CalibrateDevice with mode 4 and the de-air operation for checked
            /// valves.
            /// </summary>
            private void DeAirDevice()
            {
                if ((_deviceService != null) && (_deviceService.Valves != null))
                {
                    _deviceService.Valves.ValveMeasurements.ActuatorMode = 4;

                    if (CheckedDevicesAction())
                    {
                        if (_dialogService.ShowQuestion("De-Air Checked Valves", "De-Air has already been set for selected device address: {0}. Do you want to de-air also checked valves (marked blue)?", MessageBoxButton.YesNo, ValveModel.SelectedValve.ValveId) == MessageBoxResult.Yes)
                        {
                            SetActionsEnabled(false);
                            _deviceService.DeAirCheckedDevices(() => SetActionsEnabled(true));
                        }
                    }

                }
            }

            /// <summary>
            /// Target of ModbusOptionsCommand; it only awaits the dialog flow.
            /// </summary>
            private async Task ConnectionSettings()
            {
                await ShowConnectionSettings();
            }

            /// <summary>
            /// Public so the device service callbacks and other code can toggle the ribbon actions
            /// together with the valve model's refreshing.
            /// </summary>
            public void SetActionsEnabled(bool enabled)
            {
                IsGetDataEnabled = enabled;
                AreQuickActionsEnabled = enabled;

                // Refreshing is started or stopped on every call, even when the flags already had
                // the requested value.
                if (enabled) ValveModel.StartRefreshing();
                else         ValveModel.StopRefreshing();
            }

        #endregion
    }
}
