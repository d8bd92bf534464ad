/*
 * Builds a Modbus or BACnet protocol object from the general options and routes every device
 * operation through it: device search, property writes, saved valve settings, CSV configuration
 * import and export, firmware upgrade and resets. The search fills the shared ValveModel, and the
 * other operations read their targets from it: the selected valve, the checked valves, or all of
 * them. Most device operations pause the protocol's background refresh and shorten its read
 * timeout, do their reads or writes, then restore both. Progress and state are published through
 * the Notification fields, which observers reach through the read-only properties at the end of
 * the class. SetDependencies must run before Initialize, and Initialize must run before any method
 * that touches Protocol.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.NovoCon.Bootloader.Firmware;

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    /// <summary>
    /// Overrides ServiceBase's IsInitialized, SetDependencies, Initialize and Dispose(bool). The
    /// service locator calls the first three in that order, and the dependencies they set up are
    /// used by the public members of IDeviceService below.
    /// </summary>
    public class DeviceService : ServiceBase, IDeviceService
    {
        #region Instance variables
        /// <summary>
        /// SearchDevices replaces this with a fresh source on each run and hands its token to the
        /// protocol search. Dispose releases whichever instance is current at that moment and sets
        /// the field to null.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Null until SetDependencies runs. Initialize, SetDeviceCountRange and the
        /// CommunicationProtocol property all read the general options through it, so they cannot
        /// run before SetDependencies.
        /// </summary>
        private IAppOptionsService _appOptionsService;
        private IDialogService _dialogService;
        /// <summary>
        /// The only dependency taken through the constructor. It stores and loads saved valve
        /// settings and CSV configuration files; nothing in it talks to devices directly.
        /// </summary>
        private readonly IValveConfigurationSettingsDataSource _valveConfigurationSettingsDataSource;

        /// <summary>
        /// Backing fields for the status properties. Description, LastOperationStatus and
        /// DeviceCountRange all raise the same parameterless LastOperationStatusChanged
        /// notification, so an observer has to re-read all three whenever it fires.
        /// </summary>
        private string _description;
        private bool _lastOperationStatus;
        private int _deviceCountRange;
        private int _searchedPorts;
        private int _currentDevicesCount;

        /// <summary>
        /// Filled lazily by the Valves getter. Most code goes through that getter, but the firmware
        /// and CSV methods read this field directly, so they expect a search or an earlier access
        /// to have created it.
        /// </summary>
        private ValveModel _valves;

        /// <summary>
        /// Set only at the very end of Initialize, after Protocol has been built, and exposed
        /// through the IsInitialized override.
        /// </summary>
        private bool _IsInitialized = false;
        /// <summary>
        /// Each operation has a matched pair of notifications: started and ended, each carrying a
        /// DataTransferType, plus progress and text notifications. The CSV-import and firmware
        /// progress values computed in this class are fractions from 0 to 1.
        /// </summary>
        private readonly Notification<DataTransferArgumetnsEventArgs> _importCSVConfigurationStarted = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _importCSVConfigurationEnded = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly INotification<double> _importCSVConfigurationProgressChanged = new Notification<double>();
        private readonly INotification<string> _importCSVConfigurationContentChanged = new Notification<string>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _firmwareUpgradeStarted = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _firmwareUpgradeEnded = new Notification<DataTransferArgumetnsEventArgs>();
        /// <summary>
        /// The firmware progress and busy-text notifications are passed straight to the protocol's
        /// upgrade methods as reporters. UpgradeFirmware also raises them itself between devices.
        /// </summary>
        private readonly INotification<double> _firmwareUpgradeProgressChanged = new Notification<double>();
        private readonly INotification<string> _firmwareUpgradeBusyContentChanged = new Notification<string>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _searchDevicesStarted = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _searchDevicesEnded = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly INotification<double> _searchDevicesProgressChanged = new Notification<double>();
        private readonly INotification<string> _searchDevicesBusyContentChanged = new Notification<string>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _dataTransferStarted = new Notification<DataTransferArgumetnsEventArgs>();
        private readonly Notification<int> _dataTransferProgressChanged = new Notification<int>();
        private readonly Notification<IDevice> _newReceivedDevice = new Notification<IDevice>();
        private readonly Notification<int> _dataTransferModbusChanged = new Notification<int>();
        private readonly Notification<DataTransferArgumetnsEventArgs> _dataTransferEnded = new Notification<DataTransferArgumetnsEventArgs>();
        /// <summary>
        /// Carries no payload, so observers only learn that some status value changed and must
        /// re-read it.
        /// </summary>
        private readonly Notification _lastOperationStatusChanged = new Notification();
        private readonly Notification<SelectedTabContent> _selectedTabChanged = new Notification<SelectedTabContent>();

        #endregion

        #region Constructor
        /// <summary>
        /// Only the settings data source is injected here. The options and dialog services arrive
        /// later through SetDependencies, and the protocol object is built later by Initialize.
        /// </summary>
        public DeviceService(IValveConfigurationSettingsDataSource valveConfigurationSettingsDataSource)
        {
            _valveConfigurationSettingsDataSource = valveConfigurationSettingsDataSource;
            // The valve model follows the shell's tab switches, starting and stopping the refresh
            // of the models that each tab shows.
            _selectedTabChanged.Register(this, (service, tab) => service.Valves.OnSelectedTabChanged(tab));
        }
        #endregion

        #region Private Property

        /// <summary>
        /// Each read loads and parses the properties XML again, then filters it down to the Modbus
        /// definitions. Initialize reads it once each time it builds a Modbus protocol.
        /// </summary>
        private PropertyDefinitions<PropertyDefinition> AllPropertiesModbus
        {
            get
            {
                return PropertiesXmlSerializer.FilterModbus(PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinition>>("Dorrevia.MiniScada.Properties.xml"));
            }
        }

        /// <summary>
        /// Same XML as AllPropertiesModbus, but loaded as PropertyDefinitionExt entries and
        /// filtered to the BACnet definitions.
        /// </summary>
        private PropertyDefinitions<PropertyDefinitionExt> AllPropertiesBACnet
        {
            get
            {
                return PropertiesXmlSerializer.FilterBACnet(PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinitionExt>>("Dorrevia.MiniScada.Properties.xml"));
            }
        }
        /// <summary>
        /// Null until Initialize runs. Each Initialize call builds a new instance and replaces the
        /// previous one.
        /// </summary>
        private IProtocol Protocol { get; set; }
        /// <summary>
        /// Reads the current option on every access. If the option changes after Initialize,
        /// SetDeviceCountRange takes the new branch while Protocol still holds the object built for
        /// the old setting.
        /// </summary>
        private CommunicationProtocol CommunicationProtocol { get { return _appOptionsService.GeneralOptions.Protocol; } }

        #endregion

        #region Public Properties
        /// <summary>
        /// Object.Equals treats two nulls as equal and compares strings by value, so re-assigning
        /// the same text does not raise a notification.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                if (!Object.Equals(_description, value))
                {
                    _description = value;
                    _lastOperationStatusChanged.NotifyObservers();
                }
            }
        }

        /// <summary>
        /// Like the other status setters, this one notifies only when the value actually changes.
        /// Setting false twice in a row produces a single notification at most.
        /// </summary>
        public bool LastOperationStatus
        {
            get
            {
                return _lastOperationStatus;
            }

            set
            {
                if (_lastOperationStatus != value)
                {
                    _lastOperationStatus = value;
                    _lastOperationStatusChanged.NotifyObservers();
                }
            }
        }

        public int DeviceCountRange
        {
            get
            {
                return _deviceCountRange;
            }

            set
            {
                if (_deviceCountRange != value)
                {
                    _deviceCountRange = value;
                    _lastOperationStatusChanged.NotifyObservers();
                }
            }
        }

        /// <summary>
        /// Forwards the new value as the payload of DataTransferProgressChanged, unlike the status
        /// setters above, which use the payload-free notification.
        /// </summary>
        public int SearchedPorts
        {
            get
            {
                return _searchedPorts;
            }

            set
            {
                if (_searchedPorts != value)
                {
                    _searchedPorts = value;
                    _dataTransferProgressChanged.NotifyObservers(value);
                }
            }
        }

        /// <summary>
        /// Set from the model's item count after each reported device, and reset to 0 by
        /// ResetDeviceCounters. Observers of DataTransferModbusChanged receive the new count.
        /// </summary>
        public int CurrentDevicesCount
        {
            get
            {
                return _currentDevicesCount;
            }

            set
            {
                if (_currentDevicesCount != value)
                {
                    _currentDevicesCount = value;
                    _dataTransferModbusChanged.NotifyObservers(value);
                }
            }
        }

        /// <summary>
        /// Created on first read and then kept. ClearData in Initialize and SearchDevices empties
        /// the model rather than replacing it, so observers holding the instance stay attached.
        /// </summary>
        public ValveModel Valves
        {
            get
            {
                if (_valves == null)
                {
                    _valves = new ValveModel();
                }
                return _valves;
            }
        }

        public override bool IsInitialized
        {
            get
            {
                return _IsInitialized;
            }
        }
        #endregion

        #region Notification Helpers
        /// <summary>
        /// The callback behind the Progress&lt;IDevice&gt; created in SearchDevices, so it runs on
        /// the synchronization context captured there. Devices are matched by serial number, which
        /// makes repeat reports update the existing item. For example, reports of serials A, B, A
        /// leave two items, and CurrentDevicesCount goes 1, then 2, then stays 2 with no further
        /// notification.
        /// </summary>
        private void NotifyNewDeviceReceived(IDevice newDevice)
        {
            ValveModelItem existingValve = Valves.Valves.FirstOrDefault(i => i.ValveSerialNumber == newDevice.Serial);
            if (existingValve == null)
            {
                Valves.AddVelve(newDevice);
            }
            else
            {
                existingValve.UpdateDevice(newDevice);
            }
            CurrentDevicesCount = Valves.Valves.Count;
        }

        /// <summary>
        /// Callback for the search Progress&lt;double&gt;. It forwards whatever value the protocol
        /// reports without scaling it.
        /// </summary>
        private void NotifyDeviceSearchingProgress(double progress)
        {
            _searchDevicesProgressChanged.NotifyObservers(progress);
        }

        private void NotifyDeviceSearchingBusyContentProgress(string content)
        {
            _searchDevicesBusyContentChanged.NotifyObservers(content);
        }

        /// <summary>
        /// Wraps the transfer type in event args for the generic started notification.
        /// SearchDevices raises it with ReadDevices alongside the search-specific one.
        /// </summary>
        private void NotifyDataTransferStarted(DataTransferType dataTransferType)
        {
            _dataTransferStarted.NotifyObservers(new DataTransferArgumetnsEventArgs(dataTransferType));
        }

        private void NotifyDataTransferEnded(DataTransferType dataTransferType)
        {
            _dataTransferEnded.NotifyObservers(new DataTransferArgumetnsEventArgs(dataTransferType));
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Returns the entry of the shared timeout settings list whose ID equals the argument. The
        /// Modbus branch of Initialize uses the Value of the entry it finds.
        /// </summary>
        private ComTimeoutSettings ParseTimeout(int defaultTimeout)
        {
            return ComTimeoutSettings.settings.Find(x => x.ID.Equals(defaultTimeout));
        }

        /// <summary>
        /// Resolves the options and dialog services from the locator, and throws
        /// ArgumentNullException if no locator is given. It must run before Initialize, which reads
        /// the options on its first line after clearing the model.
        /// </summary>
        public override void SetDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null)
            {
                throw new ArgumentNullException("serviceLocator");
            }
            _appOptionsService = serviceLocator.GetService<IAppOptionsService>();
            _dialogService = serviceLocator.GetService<IDialogService>();
        }

        /// <summary>
        /// Rebuilds the protocol from the current options, so it can be called again after the
        /// options change. It empties the valve model first, because devices found over the old
        /// connection are dropped with it. An existing protocol is disposed here only when it
        /// reports Active. Otherwise the reference is simply overwritten below.
        /// </summary>
        public override void Initialize()
        {
            Valves.ClearData();
            if (Protocol != null && Protocol.Active)
            {
                ((IDisposable)Protocol).Dispose();
                Protocol = null;
            }

            // Zero or negative address bounds fall back to 1 and 126. For example, From = 0 and To
            // = 0 give a scan range of 1 to 126, while From = 5 and To = 0 give 5 to 126.
            int addressFrom = _appOptionsService.GeneralOptions.AddressesFrom > 0 ? _appOptionsService.GeneralOptions.AddressesFrom : 1;
            int addressTo = _appOptionsService.GeneralOptions.AddressesTo > 0 ? _appOptionsService.GeneralOptions.AddressesTo : 126;
            // The speed, framing and port settings are parsed from the option values, with the
            // second arguments used as fallbacks. The resulting Value, ComParity and ComStopBits
            // feed the physical-port constructors below.
            ComSpeedSettings speed = ComSpeedSettings.ParseSpeed(_appOptionsService.GeneralOptions.Speed, 24);
            ComPortSettings port = ComPortSettings.ParsePort(_appOptionsService.GeneralOptions.Coding, 24);
            ComGatesSettings gates = ComGatesSettings.ParseGates(_appOptionsService.GeneralOptions.Gates, 1);

            // The refresh period comes from the AlarmRefreshPeriod app setting, parsed with the
            // current culture. A missing key, non-numeric text or a negative number all fail
            // uint.TryParse and leave the fallback of 1000.
            uint alarmRefreshPeriod;
            if (!uint.TryParse(ConfigurationManager.AppSettings["AlarmRefreshPeriod"], NumberStyles.Integer, CultureInfo.CurrentCulture, out alarmRefreshPeriod))
            {
                alarmRefreshPeriod = 1000u;
            }

            // Any gate ID other than the three virtual-port IDs counts as a physical serial port
            // and gets a real protocol instance. The three virtual IDs get the simulated
            // VirtualProtocol classes.
            bool isPhysicalPort = gates != null
                && gates.Id != Globals.VirtualPortS
                && gates.Id != Globals.VirtualPortM
                && gates.Id != Globals.VirtualPortL;

            if (CommunicationProtocol == CommunicationProtocol.Modbus)
            {
                // Min and Max put the range in order, so reversed options still scan correctly.
                // For example, AddressesFrom = 50 and AddressesTo = 10 scan from 10 to 50.
                ComTimeoutSettings timeout = ParseTimeout(16);
                ushort firstAddress = Math.Min((ushort)addressFrom, (ushort)addressTo);
                ushort lastAddress = Math.Max((ushort)addressFrom, (ushort)addressTo);

                if (isPhysicalPort)
                {
                    // The physical Modbus protocol gets the port name from gates.Value, the parsed
                    // speed and framing, the looked-up timeout value, the ordered address range,
                    // the refresh period and the Modbus property definitions.
                    Protocol = new Dorrevia.MiniScada.Protocol.Modbus.Protocol(gates.Value, speed.Value, 8u, port.ComParity, port.ComStopBits, timeout.Value, firstAddress, lastAddress, alarmRefreshPeriod, AllPropertiesModbus);
                }
                else
                {
                    // The virtual Modbus protocol is keyed by the gate ID instead of a port name,
                    // and takes the same address range, refresh period and definitions.
                    Protocol = new Dorrevia.MiniScada.Protocol.Modbus.VirtualProtocol(gates.Id, firstAddress, lastAddress, 30, alarmRefreshPeriod, AllPropertiesModbus);
                }
                // Subscribing here keeps Description, LastOperationStatus and DeviceCountRange in
                // step with the protocol through _protocol_PropertyChanged.
                Protocol.PropertyChanged += _protocol_PropertyChanged;
            }
            else
            {
                ParseTimeout(32);
                int sourceAddress = _appOptionsService.GeneralOptions.SourceAddress;
                // A MaxMaster of 0 or less falls back to 127. Both the source address and
                // MaxMaster are narrowed to byte for the constructors below.
                int maxMaster = _appOptionsService.GeneralOptions.MaxMaster > 0 ? _appOptionsService.GeneralOptions.MaxMaster : 127;

                if (isPhysicalPort)
                {
                    // The physical BACnet protocol gets the port name, speed and framing, 1000u in
                    // the slot after the stop bits, the refresh period, the byte-sized source
                    // address and max master, and the BACnet property definitions.
                    Protocol = new Dorrevia.MiniScada.Protocol.BACnet.Protocol(gates.Value, speed.Value, 8u, port.ComParity, port.ComStopBits, 1000u, alarmRefreshPeriod, (byte)sourceAddress, (byte)maxMaster, AllPropertiesBACnet);
                }
                else
                {
                    // The virtual BACnet protocol is keyed by the gate ID and bounded by MaxMaster
                    // instead of an address range.
                    Protocol = new Dorrevia.MiniScada.Protocol.BACnet.VirtualProtocol(gates.Id, (byte)maxMaster, 30, alarmRefreshPeriod, AllPropertiesBACnet);
                }
                Protocol.PropertyChanged += _protocol_PropertyChanged;
            }
            // Set only after a protocol has been built and subscribed, so IsInitialized never
            // reports true while Protocol is still unset.
            _IsInitialized = true;
        }
        #endregion

        #region Search Devices
        /// <summary>
        /// Clears the model and counters, raises the search and read-devices start notifications,
        /// then awaits the protocol search with three Progress reporters. Devices, progress and
        /// busy text therefore reach this class while the search is still running. When the search
        /// returns, the end notifications fire around the UI callback. EnableGetDevices must not be
        /// null, because it is invoked without a check.
        /// </summary>
        public async Task SearchDevices(Action EnableGetDevices)
        {
            Valves.ClearData();
            ResetDeviceCounters();
            // The range is recomputed from the options before the start notifications go out, so
            // observers see the expected device count when the search begins.
            SetDeviceCountRange();
            _searchDevicesStarted.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.SearchDevices));
            NotifyDataTransferStarted(DataTransferType.ReadDevices);

            // A new source for each search. Its token is the only cancellation handle the protocol
            // receives.
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = _cancellationTokenSource.Token;

            // Progress<T> captures the current synchronization context when it is constructed.
            // Creating the reporters here, inside the caller's context, posts their callbacks back
            // to that context.
            Progress<double> progressIndicator = new Progress<double>(NotifyDeviceSearchingProgress);
            Progress<IDevice> searchDevicesReporter = new Progress<IDevice>(NotifyNewDeviceReceived);
            Progress<string> searchDevicesBusyContentReporter = new Progress<string>(NotifyDeviceSearchingBusyContentProgress);

            // The protocol search starts only after a one-second pause that follows the start
            // notifications.
            await Task.Delay(1000);
            await Protocol.SearchDevices(token, searchDevicesReporter, progressIndicator, searchDevicesBusyContentReporter);

            NotifyDataTransferEnded(DataTransferType.ReadDevices);
            // Dispatcher.Invoke runs the callback on the UI thread and blocks until it finishes.
            // It is called before SearchDevicesEnded fires.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => EnableGetDevices()));
            _searchDevicesEnded.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.SearchDevices));
        }
        #endregion

        #region Settings Import / Export
        /// <summary>
        /// Runs ExportSettings on a thread-pool thread. ImportSettingsAsync does the same for
        /// ImportSettings.
        /// </summary>
        public Task<bool> ExportSettingsAsync(string settingsName, bool exportChecked)
        {
            return Task.Run(() => ExportSettings(settingsName, exportChecked));
        }

        public Task<bool> ImportSettingsAsync(string settingsName, bool importChecked)
        {
            return Task.Run(() => ImportSettings(settingsName, importChecked));
        }

        /// <summary>
        /// Only the selected valve is read. With no selected valve it returns true and saves
        /// nothing. The read happens while refresh is paused, and refresh resumes before the file
        /// is saved, so the device is not held up by the save. StateManager.IsBusy brackets the
        /// whole call.
        /// </summary>
        public bool ExportSettings(string settingsName, bool exportChecked)
        {
            StateManager.IsBusy = true;
            bool result = true;
            if (Valves.SelectedValve != null && Valves.SelectedValve.Valve != null)
            {
                StopRefreshingDevices();
                List<ValveConfigurationSettings> settings = new List<ValveConfigurationSettings>();
                settings.Add(ReadValveConfigurationSetting(Valves.SelectedValve.Valve));
                StartRefreshingDevices();
                result = _valveConfigurationSettingsDataSource.SaveSettings(settings, settingsName);
            }
            StateManager.IsBusy = false;
            return result;
        }

        /// <summary>
        /// Writes the named settings to the selected valve and, when importChecked is set, to every
        /// other checked valve. Each write adds one bool to results.
        /// </summary>
        public bool ImportSettings(string settingsName, bool importChecked)
        {
            StateManager.IsBusy = true;
            IList<bool> results = new List<bool>();
            if (Valves.SelectedValve != null && Valves.SelectedValve.Valve != null)
            {
                StopRefreshingDevices();
                try
                {
                    IList<ValveConfigurationSettings> settings = _valveConfigurationSettingsDataSource.GetSettings(settingsName);
                    // The entry written to each valve is the one Helper.GetSettingsFor returns for
                    // that valve's model, parsed version and ID. It is chosen per valve, so
                    // checked valves of different models can each get their own entry.
                    results.Add(WriteValveConfigurationSetting(
                        Valves.SelectedValve.Valve,
                        Helper.GetSettingsFor(settings, Valves.SelectedValve.ValveModel, HelperExtensions.ParseVersionDouble(Valves.SelectedValve.ValveVersion), Valves.SelectedValve.ValveId)));

                    if (importChecked)
                    {
                        // The selected valve is excluded by ValveId, so it is not written a second
                        // time when it is also checked.
                        foreach (ValveModelItem valve in Valves.CheckedValves.Where(i => i != null && i.ValveId != Valves.SelectedValve.ValveId))
                        {
                            results.Add(WriteValveConfigurationSetting(
                                valve.Valve,
                                Helper.GetSettingsFor(settings, valve.ValveModel, HelperExtensions.ParseVersionDouble(valve.ValveVersion), valve.ValveId)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A load failure or any exception inside a write loop ends all remaining
                    // writes. It adds a single false, which makes the overall result false.
                    Logger.ToLog(ex);
                    results.Add(false);
                }
                StartRefreshingDevices();
            }
            StateManager.IsBusy = false;
            // The result is true when nothing was attempted or every write succeeded. For example,
            // results true, true, false give false, and an empty list (no selected valve) gives
            // true.
            return results.Count == 0 || results.All(i => i);
        }

        public IList<string> GetSettings()
        {
            return _valveConfigurationSettingsDataSource.GetSavedSettings();
        }

        /// <summary>
        /// Reads the base properties first, then picks one extra set by model type. The branches
        /// are tested in order, so a device matching several model predicates gets the first match.
        /// Any failed read is logged and the method returns null instead of a partial setting.
        /// Values read as doubles are rounded to two decimals, for example 0.456 to 0.46.
        /// </summary>
        private ValveConfigurationSettings ReadValveConfigurationSetting(IDevice device)
        {
            try
            {
                ValveConfigurationSettings setting = new ValveConfigurationSettings();
                setting.Address = device.Id;
                setting.Version = HelperExtensions.ParseVersionDouble(device.Version);
                setting.Model = device.Model;
                setting.ActuatorSpeedId = device.GetProperty<int>(NovoConProperty.ActuatorSpeed, true);
                setting.ValveTypeId = device.GetProperty<int>(NovoConProperty.ValveType, true);
                setting.LocationDescription = device.GetProperty<string>(NovoConProperty.LocationDescription, true);
                setting.DesignFlowUnitId = device.GetProperty<int>(NovoConProperty.UnitsDesignFlow, true);
                setting.FlowRateSetpointUnitId = device.GetProperty<int>(NovoConProperty.UnitsFlowRateSetpoint, true);
                setting.TemperatureUnitId = device.GetProperty<int>(NovoConProperty.UnitsTemperature, true);
                setting.AlphaValue = Math.Round(device.GetProperty<double>(NovoConProperty.AlphaValue, true), 2);
                setting.DesignFlow = Math.Round(device.GetProperty<double>(NovoConProperty.DesignFlow, true), 2);

                if (HelperExtensions.IsModeTypeHybrid(device.Model, device.Version))
                {
                    // Hybrid firmware in the 2.0 to 2.49 range uses the legacy application-mode
                    // property. The design-flow unit is stored as ActualFlowRateUnitId, and
                    // WriteValveConfigurationSetting writes it back to the design-flow unit for
                    // the same range.
                    if (HelperExtensions.IsVersionBetween(device.Version, 2d, 2.49))
                    {
                        setting.ApplicationModeId = device.GetProperty<int>(NovoConProperty.LegacyApplicationMode, true);
                        setting.ActualFlowRateUnitId = device.GetProperty<int>(NovoConProperty.UnitsDesignFlow, true);
                    }
                    else
                    {
                        ReadExtendedValveConfigurationSetting(device, setting);
                    }
                }
                else if (HelperExtensions.IsModeTypeCO6(device.Model, device.Version))
                {
                    ReadExtendedValveConfigurationSetting(device, setting);
                }
                else if (HelperExtensions.IsModeTypeEnergy(device.Model, device.Version))
                {
                    ReadExtendedValveConfigurationSetting(device, setting);
                    // Energy devices in the 4.1 to 4.99 range also have the energy-management
                    // value and the four analog point values. Earlier 4.x versions get only the
                    // extended set.
                    if (HelperExtensions.IsVersionBetween(device.Version, 4.1, 4.99))
                    {
                        setting.EnergyManagment = device.GetProperty<int>(NovoConProperty.EnergyManagement, true);
                        setting.AnalogC06HeatingPoint100 = Math.Round(device.GetProperty<double>(NovoConProperty.AnalogCO6HeatingPoint100, true), 2);
                        setting.AnalogC06HeatingPoint0 = Math.Round(device.GetProperty<double>(NovoConProperty.AnalogCO6HeatingPoint0, true), 2);
                        setting.AnalogC06CoolingPoint0 = Math.Round(device.GetProperty<double>(NovoConProperty.AnalogCO6CoolingPoint0, true), 2);
                        setting.AnalogC06CoolingPoint100 = Math.Round(device.GetProperty<double>(NovoConProperty.AnalogCO6CoolingPoint100, true), 2);
                    }
                }
                else if (HelperExtensions.IsModeTypeMedium(device.Model, device.Version) || HelperExtensions.IsModeTypeLarge(device.Model, device.Version))
                {
                    ReadExtendedValveConfigurationSetting(device, setting);
                    setting.T3UnitId = device.GetProperty<int>(NovoConProperty.UnitsT3, true);
                    setting.EnergyManagment = device.GetProperty<int>(NovoConProperty.EnergyManagement, true);
                }
                return setting;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Fills the eight values that WriteExtendedValveConfigurationSetting writes back. The two
        /// design flows are rounded like the base ones.
        /// </summary>
        private void ReadExtendedValveConfigurationSetting(IDevice device, ValveConfigurationSettings setting)
        {
            setting.CO6Command = device.GetProperty<int>(NovoConProperty.CO6Command, true);
            setting.T1UnitId = device.GetProperty<int>(NovoConProperty.UnitsT1, true);
            setting.T2UnitId = device.GetProperty<int>(NovoConProperty.UnitsT2, true);
            setting.ApplicationModeId = device.GetProperty<int>(NovoConProperty.ApplicationMode, true);
            setting.HeatingDesignFlow = Math.Round(device.GetProperty<double>(NovoConProperty.HeatingDesignFlow, true), 2);
            setting.CoolingDesignFlow = Math.Round(device.GetProperty<double>(NovoConProperty.CoolingDesignFlow, true), 2);
            setting.PowerUnitId = device.GetProperty<int>(NovoConProperty.UnitsPower, true);
            setting.ActualFlowRateUnitId = device.GetProperty<int>(NovoConProperty.UnitsActualFlowRate, true);
        }

        /// <summary>
        /// Applies a saved setting only when the device's model and version fall in one of the
        /// handled ranges. Most branches also require the saved setting's own version to be in that
        /// range. If nothing matches, nothing is written and the result is still true; a null
        /// setting also returns true. For example, a CO6 device at 3.5 given a setting saved from
        /// 2.1 is left untouched, and the method returns true.
        /// </summary>
        private bool WriteValveConfigurationSetting(IDevice device, ValveConfigurationSettings setting)
        {
            bool result = true;
            try
            {
                if (setting != null)
                {
                    if (HelperExtensions.IsModeTypeHybrid(device.Model, device.Version))
                    {
                        // The legacy write happens only when both the device and the setting are
                        // in 2.0 to 2.49. Any other Hybrid pairing falls through to the base and
                        // extended writes.
                        if (HelperExtensions.IsVersionBetween(device.Version, 2d, 2.49) && HelperExtensions.IsVersionBetween(setting.Version, 2d, 2.49))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            device.SetProperty<int>(NovoConProperty.LegacyApplicationMode, setting.ApplicationModeId);
                            device.SetProperty<int>(NovoConProperty.UnitsDesignFlow, setting.ActualFlowRateUnitId);
                        }
                        else
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                        }
                    }
                    else if (HelperExtensions.IsModeTypeCO6(device.Model, device.Version))
                    {
                        if (HelperExtensions.IsVersionBetween(device.Version, 3d, 3.99) && HelperExtensions.IsVersionBetween(setting.Version, 3d, 3.99))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                        }
                    }
                    else if (HelperExtensions.IsModeTypeEnergy(device.Model, device.Version))
                    {
                        // Energy branches check only the device's version, not the setting's. A
                        // setting saved from another version is still applied as long as it
                        // carries the values used.
                        if (HelperExtensions.IsVersionBetween(device.Version, 4d, 4.09))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                        }
                        else if (HelperExtensions.IsVersionBetween(device.Version, 4.1, 4.99))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                            // The nullable values here and in the later branches use .Value. If
                            // the setting lacks them, this throws InvalidOperationException, the
                            // catch logs it and returns false, and the properties already written
                            // stay changed.
                            device.SetProperty<int>(NovoConProperty.EnergyManagement, setting.EnergyManagment.Value);
                            device.SetProperty<double>(NovoConProperty.AnalogCO6HeatingPoint100, setting.AnalogC06HeatingPoint100.Value);
                            device.SetProperty<double>(NovoConProperty.AnalogCO6HeatingPoint0, setting.AnalogC06HeatingPoint0.Value);
                            device.SetProperty<double>(NovoConProperty.AnalogCO6CoolingPoint0, setting.AnalogC06CoolingPoint0.Value);
                            device.SetProperty<double>(NovoConProperty.AnalogCO6CoolingPoint100, setting.AnalogC06CoolingPoint100.Value);
                        }
                    }
                    else if (HelperExtensions.IsModeTypeMedium(device.Model, device.Version))
                    {
                        if (HelperExtensions.IsVersionBetween(device.Version, 1d, 1.99) && HelperExtensions.IsVersionBetween(setting.Version, 1d, 1.99))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                            device.SetProperty<int>(NovoConProperty.UnitsT3, setting.T3UnitId.Value);
                            device.SetProperty<int>(NovoConProperty.EnergyManagement, setting.EnergyManagment.Value);
                        }
                    }
                    else if (HelperExtensions.IsModeTypeLarge(device.Model, device.Version))
                    {
                        if (HelperExtensions.IsVersionBetween(device.Version, 0.1, 1.99) && HelperExtensions.IsVersionBetween(setting.Version, 0.1, 1.99))
                        {
                            WriteBaseValveConfigurationSetting(device, setting);
                            WriteExtendedValveConfigurationSetting(device, setting);
                            device.SetProperty<int>(NovoConProperty.UnitsT3, setting.T3UnitId.Value);
                            device.SetProperty<int>(NovoConProperty.EnergyManagement, setting.EnergyManagment.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The eight values every handled model shares, written in a fixed order. If one
        /// SetProperty call throws, the properties after it are not written.
        /// </summary>
        private void WriteBaseValveConfigurationSetting(IDevice device, ValveConfigurationSettings setting)
        {
            device.SetProperty<int>(NovoConProperty.ValveType, setting.ValveTypeId);
            device.SetProperty<string>(NovoConProperty.LocationDescription, setting.LocationDescription);
            device.SetProperty<int>(NovoConProperty.UnitsDesignFlow, setting.DesignFlowUnitId);
            device.SetProperty<int>(NovoConProperty.UnitsFlowRateSetpoint, setting.FlowRateSetpointUnitId);
            device.SetProperty<int>(NovoConProperty.UnitsTemperature, setting.TemperatureUnitId);
            device.SetProperty<int>(NovoConProperty.ActuatorSpeed, setting.ActuatorSpeedId);
            device.SetProperty<double>(NovoConProperty.AlphaValue, setting.AlphaValue);
            device.SetProperty<double>(NovoConProperty.DesignFlow, setting.DesignFlow);
        }

        /// <summary>
        /// A lifted comparison with a null CO6Command is false, so a missing command is skipped, as
        /// are values of 5 or more (for example, 5 or 7). The remaining nullable values use .Value
        /// and throw when missing, which ends the write in the caller's catch.
        /// </summary>
        private void WriteExtendedValveConfigurationSetting(IDevice device, ValveConfigurationSettings setting)
        {
            device.SetProperty<int>(NovoConProperty.ApplicationMode, setting.ApplicationModeId);
            device.SetProperty<int>(NovoConProperty.UnitsActualFlowRate, setting.ActualFlowRateUnitId);
            if (setting.CO6Command < 5)
            {
                device.SetProperty<int>(NovoConProperty.CO6Command, setting.CO6Command.Value);
            }
            device.SetProperty<int>(NovoConProperty.UnitsT1, setting.T1UnitId.Value);
            device.SetProperty<int>(NovoConProperty.UnitsT2, setting.T2UnitId.Value);
            device.SetProperty<int>(NovoConProperty.UnitsPower, setting.PowerUnitId.Value);
            device.SetProperty<double>(NovoConProperty.HeatingDesignFlow, setting.HeatingDesignFlow.Value);
            device.SetProperty<double>(NovoConProperty.CoolingDesignFlow, setting.CoolingDesignFlow.Value);
        }
        #endregion

        #region CSV Configuration
        /// <summary>
        /// Writes every mapped CSV column to one device and records one status per write. It then
        /// rolls them up: Success only if all succeeded, Failed only if all failed, otherwise
        /// Warning. For example, all successes but one Warning gives Warning. If the cast or a
        /// write throws, the exception is logged and the statuses gathered so far are returned,
        /// without updating the configuration's Status.
        /// </summary>
        private IList<INovoConCSVImportStatus> WriteNovoConConfigurationSetting(IDevice device, INovoConConfiguration configuration, AssignKey assignKey)
        {
            IList<INovoConCSVImportStatus> statuses = new List<INovoConCSVImportStatus>();
            try
            {
                if (device != null && configuration != null)
                {
                    ICSVConfigurationMapped mapped = (ICSVConfigurationMapped)configuration;

                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.LocationDescription, mapped.LocationDescription, "LocationDescription"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.DeviceName, mapped.DeviceName, "DeviceName"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.ValveType, mapped.ValveType, "ValveType"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsDesignFlow, mapped.UnitsDesignFlow, "UnitsDesignFlow"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsFlowRateSetpoint, mapped.UnitsFlowRateSetpoint, "UnitsFlowRateSetpoint"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsActualFlowRate, mapped.UnitsActualFlowRateFeedback, "UnitsActualFlowRateFeedback"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.DesignFlow, mapped.DesignFlowRate, "DesignFlowRate"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.HeatingDesignFlow, mapped.HeatingDesignFlowRate, "HeatingDesignFlowRate"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.CoolingDesignFlow, mapped.CoolingDesignFlowRate, "CoolingDesignFlowRate"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.BusProtocol, mapped.BUSProtocol, "BUSProtocol"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.FlowRateSetpoint, mapped.FlowRateSetpoint, "FlowRateSetpoint"));
                    // The same mapped ControlFallbackTime value is written both here, to the bus
                    // fallback time property, and later to the control fallback time property.
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.BusFallbackTime, mapped.ControlFallbackTime, "ControlFallbackTime"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AlphaValue, mapped.AlphaValue, "AlphaValue"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.ValveClosingOrOpeningTime, mapped.ValveClosingOrOpeningTime, "ValveClosingOrOpeningTime"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.ApplicationMode, mapped.ApplicationMode, "ApplicationMode"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.DirectOrReverseOperationMode, mapped.DirectOrReverseOperationMode, "DirectOrReverseOperationMode"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogControlSignalType, mapped.AnalogControlSignalTypeAndRange, "AnalogControlSignalTypeAndRange"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.ControlFallbackTime, mapped.ControlFallbackTime, "ControlFallbackTime"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.ActuatorSpeed, mapped.ActuatorSpeed, "ActuatorSpeed"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.BaudRate, mapped.BaudRate, "BaudRate"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.LEDControl, mapped.LEDControl, "LEDControl"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.CO6AutoExercise, mapped.CO6AutoExercise, "CO6AutoExercise"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsTemperature, mapped.UnitsTemp, "UnitsTemp"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsT1, mapped.UnitsT1, "UnitsT1"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsT2, mapped.UnitsT2, "UnitsT2"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsPower, mapped.UnitsPower, "UnitsPower"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogFeedbackSignal, mapped.AnalogFeedbackSignal, "AnalogFeedbackSignal"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.CoolingDeltaT, mapped.CoolingDeltaT, "CoolingDeltaT"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.HeatingDeltaT, mapped.HeatingDeltaT, "HeatingDeltaT"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.CoolingMaxPower, mapped.CoolingMaxPower, "CoolingMaxPower"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.HeatingMaxPower, mapped.HeatingMaxPower, "HeatingMaxPower"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.CoolingT2, mapped.CoolingT2, "CoolingT2"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.HeatingT2, mapped.HeatingT2, "HeatingT2"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.EnergyCounter, mapped.EnergyCounter, "EnergyCounter"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.UnitsEnergy, mapped.UnitsEnergy, "UnitsEnergy"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.EnergyManagement, mapped.EnergyManagment, "EnergyManagment"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.PulseVolume, mapped.PulseVolume, "PulseVolume"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.TemperatureSensorType, mapped.TemperatureSensorType, "TemperatureSensorType"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.TemperatureSensorType3, mapped.TemperatureSensorType3, "TemperatureSensorType3"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AITerminal, mapped.AIterminal, "AIterminal"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.T1Terminal, mapped.T1terminal, "T1terminal"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.T2Terminal, mapped.T2terminal, "T2terminal"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.T3Terminal, mapped.T3terminal, "T3terminal"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogCO6HeatingPoint100, mapped.AnalogC06HeatingPoint100, "AnalogC06HeatingPoint100"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogCO6HeatingPoint0, mapped.AnalogC06HeatingPoint0, "AnalogC06HeatingPoint0"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogCO6CoolingPoint0, mapped.AnalogC06CoolingPoint0, "AnalogC06CoolingPoint0"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogCO6CoolingPoint100, mapped.AnalogC06CoolingPoint100, "AnalogC06CoolingPoint100"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.FlowCorrectionFactor, mapped.FlowCorrectionFactor, "FlowCorrectionFactor"));
                    statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.AnalogOutputType, mapped.AnalogOutputType, "AnalogOutputType"));

                    // The key that matched the device decides which identity value is written. A
                    // device found by DeviceID gets its slave ID or MAC address and assignment
                    // method, and a device found by slave ID or MAC address gets its DeviceId.
                    if (assignKey == AssignKey.DeviceID)
                    {
                        statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.SlaveIdOrMacAddressAssignmentMethod, mapped.SlaveIDOrMACAddressAssignmentMethod, "SlaveIDOrMACAddressAssignmentMethod"));
                        statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.SlaveIdOrMacAddress, mapped.SlaveIDOrMACAddress, "SlaveIDOrMACAddress"));
                    }
                    else
                    {
                        statuses.Add(WriteNovoConConfigurationValue(device, NovoConProperty.DeviceId, mapped.DeviceID, "DeviceID"));
                    }

                    configuration.ImportStatus = statuses;
                    if (statuses.All(i => i.Status == CSVImportStatus.Success))
                    {
                        configuration.Status = CSVImportStatus.Success;
                    }
                    else if (statuses.All(i => i.Status == CSVImportStatus.Failed))
                    {
                        configuration.Status = CSVImportStatus.Failed;
                    }
                    else
                    {
                        configuration.Status = CSVImportStatus.Warning;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }
            return statuses;
        }

        /// <summary>
        /// Turns one property write into an import status. An empty string is replaced by
        /// default(T), which is null for string, so it counts as a missing value. For a
        /// non-nullable value type, value is never null, so it is always sent. When SetProperty
        /// throws, the status stays Warning and the exception message becomes the text.
        /// </summary>
        private INovoConCSVImportStatus WriteNovoConConfigurationValue<T>(IDevice device, NovoConProperty property, T value, string registerName)
        {
            CSVImportStatus status = CSVImportStatus.Warning;
            string message = "";
            try
            {
                // The check for string is needed because a blank CSV cell arrives as an empty
                // string rather than null, and without this it would be written to the device as
                // text.
                if (typeof(T) == typeof(string) && value != null && value.ToString() == string.Empty)
                {
                    value = default(T);
                }

                if (value != null)
                {
                    if (device.SetProperty<T>(property, value))
                    {
                        status = CSVImportStatus.Success;
                        message = "OK";
                    }
                    else
                    {
                        status = CSVImportStatus.Failed;
                        message = string.Format("Unable to import value {0}", value);
                    }
                }
                else
                {
                    status = CSVImportStatus.Warning;
                    message = "Value in CSV file is missing.";
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            // The record carries the device's address, name and serial, the register description
            // for the property, the split register name and a local timestamp. The UI can then
            // report each row without going back to the device.
            return new NovoConCSVImportStatus
            {
                Address = device.Id,
                DeviceName = device.Name,
                Message = message,
                ImportTimestamp = DateTime.Now,
                RegisterAddress = device.GetAddressDescription(property),
                RegisterName = registerName.SplitCamelCase(),
                Value = value,
                Serial = device.Serial,
                Status = status
            };
        }

        /// <summary>
        /// Builds a CSV configuration row from the device's current values. int.Parse throws on a
        /// serial that is not numeric, and ExportCSVConfiguration then skips that valve. Later
        /// assignments replace earlier ones: DeviceName ends up as the read property rather than
        /// device.Name, and ControlFallbackTime ends up as the control fallback value rather than
        /// the bus one.
        /// </summary>
        private INovoConConfiguration ReadNovoConConfigurationSetting(IDevice device)
        {
            NovoConConfiguration configuration = new NovoConConfiguration();
            configuration.DeviceID = int.Parse(device.Serial);
            configuration.DeviceName = device.Name;
            configuration.SlaveIDOrMACAddress = device.Id;
            configuration.LocationDescription = ReadNovoConConfigurationValue<string>(device, NovoConProperty.LocationDescription);
            configuration.DeviceName = ReadNovoConConfigurationValue<string>(device, NovoConProperty.DeviceName);
            configuration.ValveType = ReadNovoConConfigurationValue<int>(device, NovoConProperty.ValveType);
            configuration.UnitsDesignFlow = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsDesignFlow);
            configuration.UnitsFlowRateSetpoint = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsFlowRateSetpoint);
            configuration.UnitsActualFlowRateFeedback = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsActualFlowRate);
            configuration.DesignFlowRate = ReadNovoConConfigurationValue<double>(device, NovoConProperty.DesignFlow);
            configuration.HeatingDesignFlowRate = ReadNovoConConfigurationValue<double>(device, NovoConProperty.HeatingDesignFlow);
            configuration.CoolingDesignFlowRate = ReadNovoConConfigurationValue<double>(device, NovoConProperty.CoolingDesignFlow);
            configuration.BUSProtocol = ReadNovoConConfigurationValue<int>(device, NovoConProperty.BusProtocol);
            configuration.FlowRateSetpoint = ReadNovoConConfigurationValue<double>(device, NovoConProperty.FlowRateSetpoint);
            configuration.ControlFallbackTime = ReadNovoConConfigurationValue<int>(device, NovoConProperty.BusFallbackTime);
            configuration.AlphaValue = ReadNovoConConfigurationValue<double>(device, NovoConProperty.AlphaValue);
            configuration.ValveClosingOrOpeningTime = ReadNovoConConfigurationValue<double>(device, NovoConProperty.ValveClosingOrOpeningTime);
            configuration.ApplicationMode = ReadNovoConConfigurationValue<int>(device, NovoConProperty.ApplicationMode);
            configuration.AppCommandStatus = ReadNovoConConfigurationValue<int>(device, NovoConProperty.AppCommandStatus);
            configuration.DirectOrReverseOperationMode = ReadNovoConConfigurationValue<int>(device, NovoConProperty.DirectOrReverseOperationMode);
            configuration.AnalogControlSignalTypeAndRange = ReadNovoConConfigurationValue<NovoConControlSignalType>(device, NovoConProperty.AnalogControlSignalType);
            configuration.ControlFallbackTime = ReadNovoConConfigurationValue<int>(device, NovoConProperty.ControlFallbackTime);
            configuration.ActuatorSpeed = ReadNovoConConfigurationValue<int>(device, NovoConProperty.ActuatorSpeed);
            configuration.BaudRate = ReadNovoConConfigurationValue<int>(device, NovoConProperty.BaudRate);
            configuration.LEDControl = ReadNovoConConfigurationValue<int>(device, NovoConProperty.LEDControl);
            configuration.CO6AutoExercise = ReadNovoConConfigurationValue<int>(device, NovoConProperty.CO6AutoExercise);
            configuration.UnitsTemp = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsTemperature);
            configuration.UnitsT1 = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsT1);
            configuration.UnitsT2 = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsT2);
            configuration.UnitsPower = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsPower);
            configuration.AnalogFeedbackSignal = ReadNovoConConfigurationValue<int>(device, NovoConProperty.AnalogFeedbackSignal);
            configuration.CoolingDeltaT = ReadNovoConConfigurationValue<double>(device, NovoConProperty.CoolingDeltaT);
            configuration.HeatingDeltaT = ReadNovoConConfigurationValue<double>(device, NovoConProperty.HeatingDeltaT);
            configuration.CoolingMaxPower = ReadNovoConConfigurationValue<double>(device, NovoConProperty.CoolingMaxPower);
            configuration.HeatingMaxPower = ReadNovoConConfigurationValue<double>(device, NovoConProperty.HeatingMaxPower);
            configuration.CoolingT2 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.CoolingT2);
            configuration.HeatingT2 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.HeatingT2);
            configuration.EnergyCounter = ReadNovoConConfigurationValue<int>(device, NovoConProperty.EnergyCounter);
            configuration.UnitsEnergy = ReadNovoConConfigurationValue<NovoConUnit>(device, NovoConProperty.UnitsEnergy);
            configuration.EnergyManagment = ReadNovoConConfigurationValue<int>(device, NovoConProperty.EnergyManagement);
            configuration.PulseVolume = ReadNovoConConfigurationValue<double>(device, NovoConProperty.PulseVolume);
            configuration.TemperatureSensorType = ReadNovoConConfigurationValue<int>(device, NovoConProperty.TemperatureSensorType);
            configuration.TemperatureSensorType3 = ReadNovoConConfigurationValue<int>(device, NovoConProperty.TemperatureSensorType3);
            configuration.AIterminal = ReadNovoConConfigurationValue<int>(device, NovoConProperty.AITerminal);
            configuration.T1terminal = ReadNovoConConfigurationValue<int>(device, NovoConProperty.T1Terminal);
            configuration.T2terminal = ReadNovoConConfigurationValue<int>(device, NovoConProperty.T2Terminal);
            configuration.T3terminal = ReadNovoConConfigurationValue<int>(device, NovoConProperty.T3Terminal);
            configuration.AnalogC06HeatingPoint100 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.AnalogCO6HeatingPoint100);
            configuration.AnalogC06HeatingPoint0 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.AnalogCO6HeatingPoint0);
            configuration.AnalogC06CoolingPoint0 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.AnalogCO6CoolingPoint0);
            configuration.AnalogC06CoolingPoint100 = ReadNovoConConfigurationValue<double>(device, NovoConProperty.AnalogCO6CoolingPoint100);
            configuration.SlaveIDOrMACAddressAssignmentMethod = ReadNovoConConfigurationValue<int>(device, NovoConProperty.SlaveIdOrMacAddressAssignmentMethod);
            configuration.FlowCorrectionFactor = ReadNovoConConfigurationValue<double>(device, NovoConProperty.FlowCorrectionFactor);
            configuration.AnalogOutputType = ReadNovoConConfigurationValue<int>(device, NovoConProperty.AnalogOutputType);
            return configuration;
        }

        /// <summary>
        /// Any exception from a read becomes default(T): 0 for numbers, null for strings, the zero
        /// value for enums. A failed read therefore cannot be told apart from a genuine zero in the
        /// exported row.
        /// </summary>
        private T ReadNovoConConfigurationValue<T>(IDevice device, NovoConProperty property)
        {
            try
            {
                return device.GetProperty<T>(property, true);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
        #endregion

        #region Device Commands
        /// <summary>
        /// Writes the valve type to every checked valve except the selected one. With a null
        /// callback, no UI call is made.
        /// </summary>
        public void SetValveTypeForCheckedDevices(int valveTypeId)
        {
            WriteValueToChecked(NovoConProperty.ValveType, valveTypeId, null);
        }

        /// <summary>
        /// Writes only to the selected valve and returns the protocol's result. It returns false
        /// when no valve is selected.
        /// </summary>
        public bool SetValveTypeForSelectedDevice(int valveTypeId)
        {
            return WriteValueToSelected(NovoConProperty.ValveType, valveTypeId, null);
        }

        public void SetActuatorSpeedForCheckedDevices(int actuatorSpeedId)
        {
            WriteValueToChecked(NovoConProperty.ActuatorSpeed, actuatorSpeedId, null);
        }

        public void SetAlphaValueForCheckedDevices(double alphaValue)
        {
            WriteValueToChecked(NovoConProperty.AlphaValue, alphaValue, null);
        }

        public void SetDesignFlowForCheckedDevices(double designFlow)
        {
            WriteValueToChecked(NovoConProperty.DesignFlow, designFlow, null);
        }

        public void SetHeatingDesignFlowForCheckedDevices(double heatingDesignFlow)
        {
            WriteValueToChecked(NovoConProperty.HeatingDesignFlow, heatingDesignFlow, null);
        }

        public void SetCoolingDesignFlowForCheckedDevices(double coolingDesignFlow)
        {
            WriteValueToChecked(NovoConProperty.CoolingDesignFlow, coolingDesignFlow, null);
        }

        /// <summary>
        /// The command methods differ only in their targets (all valves or checked valves) and the
        /// integer written to ValveCommand: 3 here and in FlushCheckedDevices, 2 for the calibrate
        /// pair, 4 for DeAirCheckedDevices, 1 for NormalAllDevices.
        /// </summary>
        public void FlushDevices(Action EnableFlushAll)
        {
            WriteValueToAll(NovoConProperty.ValveCommand, 3, EnableFlushAll);
        }

        public void FlushCheckedDevices(Action EnableFlushAll)
        {
            WriteValueToChecked(NovoConProperty.ValveCommand, 3, EnableFlushAll);
        }

        public void CalibrateCheckedDevices(Action EnableCalibrateAll)
        {
            WriteValueToChecked(NovoConProperty.ValveCommand, 2, EnableCalibrateAll);
        }

        public void DeAirCheckedDevices(Action EnableCalibrateAll)
        {
            WriteValueToChecked(NovoConProperty.ValveCommand, 4, EnableCalibrateAll);
        }

        public void CalibrateAllDevices(Action EnableCalibrateAll)
        {
            WriteValueToAll(NovoConProperty.ValveCommand, 2, EnableCalibrateAll);
        }

        public void NormalAllDevices(Action EnableNormalAll)
        {
            WriteValueToAll(NovoConProperty.ValveCommand, 1, EnableNormalAll);
        }

        /// <summary>
        /// Writes LEDControl 4 to the selected valve and 3 to every other valve. With no selection,
        /// nothing is written, but the callback still runs. Refresh stays paused until after the
        /// callback, and EnableLEDControl must not be null.
        /// </summary>
        public void LEDControlBlinkSelectedDevice(Action EnableLEDControl)
        {
            StopRefreshingDevices();
            if (Valves.SelectedValve != null)
            {
                foreach (ValveModelItem valve in Valves.Valves)
                {
                    if (valve == null)
                    {
                        continue;
                    }

                    if (valve.ValveId != Valves.SelectedValve.ValveId)
                    {
                        valve.Valve.SetProperty<int>(NovoConProperty.LEDControl, 3);
                    }
                    else
                    {
                        valve.Valve.SetProperty<int>(NovoConProperty.LEDControl, 4);
                    }
                }
            }
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => EnableLEDControl()));
            StartRefreshingDevices();
        }

        /// <summary>
        /// Writes LEDControl 1 to every valve, the selected one included.
        /// </summary>
        public void LEDControlSetAllDevicesNormal(Action EnableLEDControl)
        {
            WriteValueToAll(NovoConProperty.LEDControl, 1, EnableLEDControl);
        }
        #endregion

        #region Configuration Files
        /// <summary>
        /// Loads a CSV configuration file through the data source. The assign key tells it how rows
        /// are to be matched to devices on import.
        /// </summary>
        public INovoConConfigurationFile LoadNovoConConfigurationFile(string fileName, AssignKey assignKey)
        {
            return _valveConfigurationSettingsDataSource.LoadNovoConsConfiguration(fileName, assignKey);
        }

        /// <summary>
        /// Passes the return value of the data source's save straight through.
        /// </summary>
        public int SaveNovoConConfigurationFile(string fileName, INovoConConfigurationFile configurationFile)
        {
            return _valveConfigurationSettingsDataSource.SaveNovoConsConfiguration(fileName, configurationFile);
        }
        #endregion

        #region Firmware Upgrade
        /// <summary>
        /// Upgrades the devices marked AllowUpdate, in Id order, either by one broadcast or one at
        /// a time. It then waits for each upgraded valve to report the new version. An empty
        /// collection returns true without notifications. Any exception is logged and makes the
        /// result false; otherwise it is true, even when a device was skipped.
        /// </summary>
        public bool UpgradeFirmware(NovoconFirmware firmware, ObservableCollection<IBootloaderDevice> devices, bool broadcast)
        {
            bool result = true;
            if (devices.Count > 0)
            {
                _firmwareUpgradeStarted.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.FirmwareUpgrade));
                List<IBootloaderDevice> devicesToUpdate = devices.Where(i => i.AllowUpdate).OrderBy(i => i.Id).ToList();
                Protocol.StopRefreshingDevices();
                // If the protocol does not implement IFirmwareUpgrade, this is null, and the first
                // Prepare call throws into the catch below.
                IFirmwareUpgrade firmwareUpgrade = Protocol as IFirmwareUpgrade;
                try
                {
                    foreach (IBootloaderDevice device in devicesToUpdate)
                    {
                        // Only devices that pass the forbidden-hardware check are prepared. The
                        // others get an incompatibility status and keep IsPreparedForUpdate
                        // unchanged.
                        if (Helper.IsVersionCompatible2(device, firmware.ForbiddenHWVersions))
                        {
                            device.IsPreparedForUpdate = firmwareUpgrade.Prepare(device);
                        }
                        else
                        {
                            device.Status = "Software Incompatible with Hardware";
                        }
                    }

                    if (broadcast)
                    {
                        // Broadcast sends nothing unless every allowed device was prepared. If one
                        // fails, no device is upgraded, and the method still goes on to the
                        // version check and returns true.
                        if (devices.Where(i => i.AllowUpdate).All(i => i.IsPreparedForUpdate))
                        {
                            // The read timeout is raised to 6000 for the broadcast and restored
                            // straight after it.
                            Protocol.SetReadTimeout(6000);
                            if (firmware.isEncrypted)
                            {
                                firmwareUpgrade.BroadcastUpgrade(firmware.EncryptedData, new ObservableCollection<IBootloaderDevice>(devicesToUpdate), _firmwareUpgradeProgressChanged, _firmwareUpgradeBusyContentChanged);
                            }
                            else
                            {
                                firmwareUpgrade.BroadcastUpgrade(firmware.Data, new ObservableCollection<IBootloaderDevice>(devicesToUpdate), _firmwareUpgradeProgressChanged, _firmwareUpgradeBusyContentChanged);
                            }
                            Protocol.ResetReadTimeout();
                        }
                    }
                    else
                    {
                        // Progress advances by one device's share after each device, whether it
                        // was upgraded or skipped. With 4 devices, the reports are 0.25, 0.5, 0.75
                        // and 1.0. Each Upgrade call gets the share already done as its base.
                        int upgradedCount = 0;
                        int totalCount = devicesToUpdate.Count;
                        foreach (IBootloaderDevice device in devicesToUpdate)
                        {
                            if (device.IsPreparedForUpdate)
                            {
                                if (firmware.isEncrypted)
                                {
                                    firmwareUpgrade.Upgrade(firmware.EncryptedData, device, _firmwareUpgradeProgressChanged, (double)upgradedCount / totalCount, totalCount);
                                }
                                else
                                {
                                    firmwareUpgrade.Upgrade(firmware.Data, device, _firmwareUpgradeProgressChanged, (double)upgradedCount / totalCount, totalCount);
                                }
                                // Blocks the calling thread for ten seconds after each upgraded
                                // device. This is one reason callers use UpgradeFirmwareAsync,
                                // which runs on a pool thread.
                                Thread.Sleep(10000);
                            }
                            else
                            {
                                device.Status = "Software Incompatible with Hardware";
                            }
                            upgradedCount++;
                            _firmwareUpgradeProgressChanged.NotifyObservers((double)upgradedCount / totalCount);
                        }
                    }

                    // After all devices are sent, the method waits five seconds, then raises the
                    // read timeout before polling versions.
                    _firmwareUpgradeBusyContentChanged.NotifyObservers("Establishing communication...");
                    Thread.Sleep(5000);
                    Protocol.SetReadTimeout(6000);

                    // Each valve is matched to an upgraded device by ID. SingleOrDefault throws if
                    // two upgraded devices share an Id, which ends in the catch. The retry
                    // re-reads the firmware version every 2 seconds, at most 20 times, until it
                    // equals the firmware's version string, and stores the result as the device's
                    // FirmwareVersion.
                    foreach (ValveModelItem valve in _valves.Valves)
                    {
                        ValveModelItem currentValve = valve;
                        IBootloaderDevice bootloaderDevice = devicesToUpdate.SingleOrDefault(i => i.Device.Id == currentValve.ValveId);
                        if (bootloaderDevice != null)
                        {
                            bootloaderDevice.FirmwareVersion = ((IRetryResult<string>)Retry.Do(() =>
                            {
                                currentValve.Valve.RefreshFirmwareVersion();
                                return currentValve.Valve.Version;
                            })
                            .Interval(TimeSpan.FromSeconds(2d))
                            .Times(20)
                            .Until(i => i == firmware.Version.ToString())).Execute();
                        }
                    }
                    Protocol.ResetReadTimeout();
                }
                catch (Exception ex)
                {
                    Logger.ToLog(ex);
                    Protocol.StartRefreshingDevices();
                    result = false;
                }
                // The timeout reset, end notification and refresh restart run whether the try
                // finished or failed, so observers always get FirmwareUpgradeEnded once the
                // upgrade has started.
                Protocol.ResetReadTimeout();
                _firmwareUpgradeEnded.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.FirmwareUpgrade));
                Protocol.StartRefreshingDevices();
            }
            return result;
        }

        public Task<bool> UpgradeFirmwareAsync(NovoconFirmware firmware, ObservableCollection<IBootloaderDevice> devices, bool broadcast)
        {
            return Task.Run(() => UpgradeFirmware(firmware, devices, broadcast));
        }
        #endregion

        #region CSV Import / Export
        /// <summary>
        /// Runs the import on a thread-pool thread. The returned string is the one
        /// ImportCSVConfiguration builds.
        /// </summary>
        public Task<string> ImportCSVConfigurationAsync(ObservableCollection<INovoConConfiguration> configurations)
        {
            return Task.Run(() => ImportCSVConfiguration(configurations));
        }

        public Task<ICollection<INovoConConfiguration>> ExportCSVConfigurationAsync(string fileName)
        {
            return Task.Run(() => ExportCSVConfiguration(fileName));
        }

        /// <summary>
        /// Writes each assigned configuration to the valve it matches, by serial number or by slave
        /// ID or MAC address, depending on its AssignKey. Unmatched rows are skipped but still
        /// counted. Progress divides by all configurations, assigned or not: with 4 configurations
        /// of which 2 are assigned, the reports are 0.25 and 0.5.
        /// </summary>
        private string ImportCSVConfiguration(ObservableCollection<INovoConConfiguration> configurations)
        {
            string result = "";
            if (configurations.Count > 0)
            {
                _importCSVConfigurationStarted.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.CSVConfigurationImport));
                Protocol.StopRefreshingDevices();
                int processedCount = 0;
                int totalCount = configurations.Count;
                _importCSVConfigurationContentChanged.NotifyObservers("Start writing CSV configuration data to assigned devices...");
                try
                {
                    // Each row's outcome is kept in its own Status and ImportStatus by
                    // WriteNovoConConfigurationSetting, which catches its own errors. The success
                    // text below therefore goes out even when single rows failed.
                    foreach (INovoConConfiguration configuration in configurations.Where(i => i.Assigned))
                    {
                        ICSVConfigurationMapped mapped = (ICSVConfigurationMapped)configuration;
                        if (configuration.AssignKey == AssignKey.DeviceID)
                        {
                            // SingleOrDefault throws when two valves share the serial. That
                            // exception ends the whole loop in the catch, and the success text is
                            // not sent.
                            ValveModelItem valve = _valves.Valves.SingleOrDefault(i => i.ValveSerialNumber == mapped.DeviceID.ToString());
                            if (valve != null)
                            {
                                WriteNovoConConfigurationSetting(valve.Valve, configuration, AssignKey.DeviceID);
                            }
                        }
                        else
                        {
                            ValveModelItem valve = _valves.Valves.SingleOrDefault(i => i.ValveId == mapped.SlaveIDOrMACAddress);
                            if (valve != null)
                            {
                                WriteNovoConConfigurationSetting(valve.Valve, configuration, AssignKey.SlaveIDOrMACAddress);
                            }
                        }
                        processedCount++;
                        _importCSVConfigurationProgressChanged.NotifyObservers((double)processedCount / totalCount);
                    }
                    _importCSVConfigurationContentChanged.NotifyObservers("Writing CSV configuration data to assigned devices has been successfully finished!");
                }
                catch (Exception ex)
                {
                    Logger.ToLog(ex);
                    Protocol.StartRefreshingDevices();
                }
                // The end notification and refresh restart run on both paths, so the UI leaves its
                // busy state either way.
                _importCSVConfigurationEnded.NotifyObservers(new DataTransferArgumetnsEventArgs(DataTransferType.CSVConfigurationImport));
                Protocol.StartRefreshingDevices();
            }
            return result;
        }

        /// <summary>
        /// Reads every valve's configuration with refresh paused and returns the rows for the
        /// caller to save. An empty file name returns null before any device work. An existing file
        /// is deleted first. A valve whose read fails is logged and left out, and refresh restarts
        /// in the finally block whatever happens.
        /// </summary>
        private ICollection<INovoConConfiguration> ExportCSVConfiguration(string fileName)
        {
            if (fileName == "")
            {
                return null;
            }

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            Protocol.StopRefreshingDevices();
            List<INovoConConfiguration> configurations = new List<INovoConConfiguration>();
            try
            {
                foreach (ValveModelItem valve in _valves.Valves)
                {
                    try
                    {
                        configurations.Add(ReadNovoConConfigurationSetting(valve.Valve));
                    }
                    catch (Exception ex)
                    {
                        Logger.ToLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                configurations = null;
            }
            finally
            {
                Protocol.StartRefreshingDevices();
            }
            return configurations;
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Pauses the background refresh, then sets a 500 read timeout for the reads or writes that
        /// follow. StartRefreshingDevices undoes both.
        /// </summary>
        private void StopRefreshingDevices()
        {
            Protocol.StopRefreshingDevices();
            Protocol.SetReadTimeout(500);
        }

        /// <summary>
        /// Restores the read timeout before refresh resumes, so the refresh does not run with the
        /// short timeout.
        /// </summary>
        private void StartRefreshingDevices()
        {
            Protocol.ResetReadTimeout();
            Protocol.StartRefreshingDevices();
        }

        /// <summary>
        /// Writes the value to every non-null valve, the selected one included. The callback is
        /// invoked with no null check, unlike the two helpers below.
        /// </summary>
        private void WriteValueToAll(NovoConProperty property, int value, Action EnableControl)
        {
            StopRefreshingDevices();
            foreach (ValveModelItem valve in Valves.Valves.Where(i => i != null))
            {
                valve.Valve.SetProperty<int>(property, value);
            }
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => EnableControl()));
            StartRefreshingDevices();
        }

        /// <summary>
        /// Skips the selected valve even when it is checked, so it only changes through
        /// WriteValueToSelected. For example, with A, B and C checked and B selected, only A and C
        /// are written.
        /// </summary>
        private void WriteValueToChecked<T>(NovoConProperty property, T value, Action EnableControl)
        {
            StopRefreshingDevices();
            foreach (ValveModelItem valve in Valves.CheckedValves.Where(i => i != null))
            {
                if (Valves.SelectedValve == null || Valves.SelectedValve.ValveId != valve.ValveId)
                {
                    valve.Valve.SetProperty<T>(property, value);
                }
            }
            if (EnableControl != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => EnableControl()));
            }
            StartRefreshingDevices();
        }

        /// <summary>
        /// Returns the protocol's SetProperty result, or false when there is no selection. The
        /// callback is optional here.
        /// </summary>
        private bool WriteValueToSelected<T>(NovoConProperty property, T value, Action EnableControl)
        {
            bool result = false;
            StopRefreshingDevices();
            if (Valves.SelectedValve != null)
            {
                result = Valves.SelectedValve.Valve.SetProperty<T>(property, value);
            }
            if (EnableControl != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => EnableControl()));
            }
            StartRefreshingDevices();
            return result;
        }

        /// <summary>
        /// Drops the selection and zeroes the counter before a new search, so the counter
        /// notification fires only if it was not already 0.
        /// </summary>
        private void ResetDeviceCounters()
        {
            Valves.SelectedValve = null;
            CurrentDevicesCount = 0;
        }
        #endregion

        #region Notifications
        /// <summary>
        /// The notification fields are exposed as read-only interfaces, so observers can register
        /// for them, while only this class can raise them.
        /// </summary>
        public INotification<DataTransferArgumetnsEventArgs> ImportCSVConfigurationStarted
        {
            get { return _importCSVConfigurationStarted; }
        }

        public INotification<DataTransferArgumetnsEventArgs> ImportCSVConfigurationEnded
        {
            get { return _importCSVConfigurationEnded; }
        }

        public INotification<double> ImportCSVConfigurationProgressChanged
        {
            get { return _importCSVConfigurationProgressChanged; }
        }

        public INotification<string> ImportCSVConfigurationContentChanged
        {
            get { return _importCSVConfigurationContentChanged; }
        }

        public INotification<DataTransferArgumetnsEventArgs> FirmwareUpgradeStarted
        {
            get { return _firmwareUpgradeStarted; }
        }

        public INotification<DataTransferArgumetnsEventArgs> FirmwareUpgradeEnded
        {
            get { return _firmwareUpgradeEnded; }
        }

        public INotification<double> FirmwareUpgradeProgressChanged
        {
            get { return _firmwareUpgradeProgressChanged; }
        }

        public INotification<string> FirmwareUpgradeBusyContentChanged
        {
            get { return _firmwareUpgradeBusyContentChanged; }
        }

        public INotification<DataTransferArgumetnsEventArgs> SearchDevicesStarted
        {
            get { return _searchDevicesStarted; }
        }

        public INotification<DataTransferArgumetnsEventArgs> SearchDevicesEnded
        {
            get { return _searchDevicesEnded; }
        }

        public INotification<double> SearchDevicesProgressChanged
        {
            get { return _searchDevicesProgressChanged; }
        }

        public INotification<string> SearchDevicesBusyContentChanged
        {
            get { return _searchDevicesBusyContentChanged; }
        }

        public INotification<DataTransferArgumetnsEventArgs> DataTransferStarted
        {
            get { return _dataTransferStarted; }
        }

        public INotification<int> DataTransferProgressChanged
        {
            get { return _dataTransferProgressChanged; }
        }

        public INotification<IDevice> NewReceivedDevice
        {
            get { return _newReceivedDevice; }
        }

        public INotification<int> DataTransferModbusChanged
        {
            get { return _dataTransferModbusChanged; }
        }

        public INotification<DataTransferArgumetnsEventArgs> DataTransferEnded
        {
            get { return _dataTransferEnded; }
        }

        public INotification LastOperationStatusChanged
        {
            get { return _lastOperationStatusChanged; }
        }

        public INotification<SelectedTabContent> SelectedTabChanged
        {
            get { return _selectedTabChanged; }
        }
        #endregion

        #region Protocol
        /// <summary>
        /// Any change on the protocol copies its description and last status, then recomputes the
        /// count range. Each setter notifies only on an actual change, so one protocol event
        /// produces at most three notifications.
        /// </summary>
        private void _protocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Description = Protocol.Description;
            LastOperationStatus = Protocol.LastOperationStatus;
            SetDeviceCountRange();
        }

        /// <summary>
        /// BACnet uses MaxMaster as the range. Modbus uses To − From + 1 from the raw option
        /// values, for example 1 to 126 giving 126.
        /// </summary>
        private void SetDeviceCountRange()
        {
            if (CommunicationProtocol == CommunicationProtocol.BACnet)
            {
                DeviceCountRange = _appOptionsService.GeneralOptions.MaxMaster;
            }
            else
            {
                DeviceCountRange = Convert.ToInt32(_appOptionsService.GeneralOptions.AddressesTo, CultureInfo.InvariantCulture)
                    - Convert.ToInt32(_appOptionsService.GeneralOptions.AddressesFrom, CultureInfo.InvariantCulture) + 1;
            }
        }

        /// <summary>
        /// Runs the selected valve's cold reset on a pool thread and returns that task. The busy
        /// text goes through the search busy-content notification. A valve must be selected before
        /// the call.
        /// </summary>
        public Task<bool> ColdReset()
        {
            IProgress<string> busyContentReporter = new Progress<string>(NotifyDeviceSearchingBusyContentProgress);
            Task<bool> task = Task.Run(() => _valves.SelectedValve.Valve.ColdReset(Protocol));
            busyContentReporter.Report("Cold Reset done!");
            return task;
        }

        /// <summary>
        /// Same pattern as ColdReset, calling the selected valve's WarmReset with the current
        /// protocol.
        /// </summary>
        public Task<bool> WarmReset()
        {
            IProgress<string> busyContentReporter = new Progress<string>(NotifyDeviceSearchingBusyContentProgress);
            Task<bool> task = Task.Run(() => _valves.SelectedValve.Valve.WarmReset(Protocol));
            busyContentReporter.Report("Warm Reset done!");
            return task;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the protocol whether or not it is active, then the current cancellation source,
        /// and nulls both before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Protocol != null)
                {
                    ((IDisposable)Protocol).Dispose();
                    Protocol = null;
                }

                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Dispose();
                    _cancellationTokenSource = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
