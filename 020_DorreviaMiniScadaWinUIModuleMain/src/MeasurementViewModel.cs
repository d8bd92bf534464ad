/*
 * Shows live measurements, gauge ranges, alarms and command modes for the valve selected in the
 * device service, and writes user choices back to that valve. SetupDependencies resolves services
 * and fills the unit drop-down lists. OnInitialize attaches to the device service's valve model
 * and its data-transfer events. A change of selected valve, or a DataChanged event from the
 * measurements, leads to LoadMeasurementData. That method raises property-changed for almost every
 * bound property, recomputes the four gauge band sets and syncs the alarm list. Most getters read
 * ValveModel.ValveMeasurements or ValveConfiguration directly, so a notification is what makes the
 * view pick up new device values.
 */
namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    using Dorrevia.Framework.Wpf;
    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.WinUI.Common;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
    using Dorrevia.MiniScada.WinUI.Common.Models;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Builds on MainUIViewModelBase, which provides the ServiceLocator property,
    /// InvokePropertyChanged, TranslationService and the SetupDependencies/OnInitialize hooks
    /// overridden below. Most public properties have no backing field and compute their value from
    /// ValveModel on each read. They therefore need a live ValveModel with non-null
    /// ValveConfiguration and ValveMeasurements before the view binds to them.
    /// </summary>
    class MeasurementViewModel : MainUIViewModelBase
    {
        #region Fields
        
        /// <summary>
        /// Set at the end of each LoadMeasurementData run to the time between its start and its
        /// end.
        /// </summary>
        private TimeSpan _lastRefreshDuration = new TimeSpan();

        private IDeviceService _deviceService;
        private ICodeListService _codeListService;
        private IAppOptionsService _appOptionsService;
        private IDialogService _dialogService;
        private ViewModelCommand _relinquishCommand;
        private IServiceLocator _serviceLocator;
        /// <summary>
        /// Shared by LoadMeasurementData, which brackets each refresh with StartRefresh/StopRefresh
        /// under a lock on this object, and by ValveMeasurements_DataChanged, which reads
        /// IsRefreshing to ignore measurement events that arrive while a refresh is running.
        /// </summary>
        private RefreshLimiter _limiter;

        private string _valveName;
        /// <summary>
        /// Initial header text. It is shown only until the first LoadMeasurementData with a
        /// selected valve replaces it with the value from GetCO6Header.
        /// </summary>
        private string _CO6Header = "CO6 Command";
        private string _quickActionStatus;
        /// <summary>
        /// Starts false, so the grid stays disabled until the device service raises
        /// DataTransferEnded. DataTransferStarted turns it off again.
        /// </summary>
        private bool _isGridEnabled = false;
        private bool _isDeviceSelected;
        private int _valveId;

        /// <summary>
        /// Assigned only through the ValveModel property setter, which moves the event
        /// subscriptions from the old model to the new one.
        /// </summary>
        private ValveModel _valveModel;

        private static string _unitKey = "Dorrevia.MiniScada.Units.";

        /// <summary>
        /// Band edges for the internal-temperature gauge. The T1, T2 and T3 groups below are the
        /// same for the other three gauges: four start/end pairs plus an interval each. All of them
        /// are filled by the matching GaugeParams method whenever the unit changes or a refresh
        /// runs.
        /// </summary>
        private double _TStartValue1, _TStartValue2, _TStartValue3, _TStartValue4;
        private double _TEndValue1, _TEndValue2, _TEndValue3, _TEndValue4;
        private double _TInterval;
        private double _T1StartValue1, _T1StartValue2, _T1StartValue3, _T1StartValue4;
        private double _T1EndValue1, _T1EndValue2, _T1EndValue3, _T1EndValue4;
        private double _T1Interval;
        private double _T2StartValue1, _T2StartValue2, _T2StartValue3, _T2StartValue4;
        private double _T2EndValue1, _T2EndValue2, _T2EndValue3, _T2EndValue4;
        private double _T2Interval;
        private double _T3StartValue1, _T3StartValue2, _T3StartValue3, _T3StartValue4;
        private double _T3EndValue1, _T3EndValue2, _T3EndValue3, _T3EndValue4;
        private double _T3Interval;
        /// <summary>
        /// Kept only in this view model. Nothing here copies it from or to ValveMeasurements, so it
        /// changes only when a binding sets CoolingPowerEmission.
        /// </summary>
        private double _coolingPowerEmission;

        /// <summary>
        /// Collections are created lazily by their property getters, so reading a property never
        /// returns null even before FillUnitDropDowns or LoadMeasurementData has run.
        /// </summary>
        private ObservableCollection<AlarmItemViewModel> _alarms;
        private ObservableCollection<UnitViewModel> _actualFlowRateUnits;
        private ObservableCollection<UnitViewModel> _flowRateSetpointUnits;
        private ObservableCollection<UnitViewModel> _temperatureUnits;
        private ObservableCollection<UnitViewModel> _co6CommandStatuses;
        private ObservableCollection<UnitViewModel> _temperatureOrResistanceUnits;
        private ObservableCollection<UnitViewModel> _powerUnits;
        private ObservableCollection<UnitViewModel> _analogControlUnits;

        /// <summary>
        /// Recomputed from the application's protocol option at the start of every
        /// LoadMeasurementData, whether or not a valve is selected.
        /// </summary>
        bool _isBACnet = false;
        /// <summary>
        /// Exposed read-only through ShowInternalTemperature. T1Column, T2Column and T3Column each
        /// shift by one when it is true.
        /// </summary>
        bool _showInternalTemperature = false;
        /// <summary>
        /// Raw device values cached by the FlowRateSetpoint, RectVoltageMeasuredByActuator and
        /// VoltageOrCurrentOutput getters on each read. LoadMeasurementData compares the setpoint
        /// and output caches with the current device values to decide whether to notify those two
        /// properties.
        /// </summary>
        double _FlowRateSetpoint = 0;
        double _RectVoltageMeasuredByActuator = 0;
        double _VoltageOrCurrentOutput = 0;

        /// <summary>
        /// Gauge range defaults equal the Celsius branch of the GaugeParams methods (-10 to 120),
        /// so the gauges have a usable range before the first unit-driven recompute.
        /// </summary>
        double _tMaxValue = 120;
        double _tMinValue = -10;
        double _t1MaxValue = 120;
        double _t1MinValue = -10;
        double _t2MaxValue = 120;
        double _t2MinValue = -10;
        double _t3MaxValue = 120;
        double _t3MinValue = -10;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The base constructor runs first. The two services and the command are assigned only
        /// afterwards, so a base-class call into this class during construction would still see
        /// them as null.
        /// </summary>
        public MeasurementViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            CodeListService = ServiceLocator.GetService<ICodeListService>();
            AppOptionsService = ServiceLocator.GetService<IAppOptionsService>();
            // Executing RelinquishCommand runs Relinqish with no CanExecute check shown. The
            // binding can therefore invoke it whenever the command is reachable in the view.
            _relinquishCommand = new ViewModelCommand { Action = Relinqish };
            // One limiter is created per view model and shared by every refresh of this instance.
            _limiter = new RefreshLimiter(10000);
        }

        #endregion Constructors

        public ICommand RelinquishCommand
        {
            get
            {
                return _relinquishCommand;
            }
        }

        /// <summary>
        /// Calls Relinqish on the selected valve's device object. It needs ValveModel and
        /// ValveModel.SelectedValve to be non-null, otherwise the chain throws
        /// NullReferenceException. It is reached from RelinquishCommand and from the
        /// VoltageOrCurrentOutput setter after the user confirms.
        /// </summary>
        private void Relinqish()
        {
            bool result = _valveModel.SelectedValve.Valve.Relinqish();
        }

        protected ICodeListService CodeListService
        {
            get
            {
                return _codeListService;
            }
            set
            {
                _codeListService = value;
            }
        }

        protected IAppOptionsService AppOptionsService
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
        /// Like the other Show* properties, this is computed from ValveConfiguration on every read
        /// and has no backing field or change tracking. LoadMeasurementData must raise
        /// property-changed for it after a selection change or the view keeps the previous valve's
        /// visibility.
        /// </summary>
        public bool ShowCO6Device
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice;
            }
        }

        public bool ShowInvertedCO6Device
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice;
            }
        }

        /// <summary>
        /// True only for an energy device whose parsed version is not below 410. For example, a
        /// version that ParseVersion turns into 410 gives true, and one that parses to 409 gives
        /// false. CO6 devices never pass, because only IsEnergyDevice is tested.
        /// </summary>
        public bool ShowAnalogCO6Device
        {
            get
            {
                return ValveModel.ValveConfiguration.IsEnergyDevice && !(ValveModel.ValveConfiguration.Version.ParseVersion() < 410);
            }
        }

        public bool ShowInvertedAnalogCO6Device
        {
            get
            {
                return ValveModel.ValveConfiguration.IsEnergyDevice && !(ValveModel.ValveConfiguration.Version.ParseVersion() < 410);
            }
        }

        /// <summary>
        /// True for any of the four device families CO6, energy, medium and large; the heating,
        /// cooling, power-emission and output flags below use the same test.
        /// </summary>
        public bool ShowCommands
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice
                 || ValveModel.ValveConfiguration.IsMediumDevice || ValveModel.ValveConfiguration.IsLargeDevice;
            }
        }

        public bool ShowCommandsHeating
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice
                 || ValveModel.ValveConfiguration.IsMediumDevice || ValveModel.ValveConfiguration.IsLargeDevice;
            }
        }

        public bool ShowCommandsCooling
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice
                 || ValveModel.ValveConfiguration.IsMediumDevice || ValveModel.ValveConfiguration.IsLargeDevice;
            }
        }

        /// <summary>
        /// Requires a CO6 or energy device and, in addition, that the current application mode is
        /// one of the two CO6 modes. The mode setters do not notify this property, so it is
        /// refreshed only when LoadMeasurementData raises it.
        /// </summary>
        public bool ShowCommandsShutOff
        {
            get
            {
                return (ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice) && (this.ApplicationModeCO6 || this.ApplicationModeInvertedCO6);
            }
        }

        public bool ShowCommandsExercising
        {
            get
            {
                return (ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice) && (this.ApplicationModeCO6 || this.ApplicationModeInvertedCO6); 
            }
        }

        public bool ShowPowerEmmision
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice
                 || ValveModel.ValveConfiguration.IsMediumDevice || ValveModel.ValveConfiguration.IsLargeDevice;
            }
        }

        public bool ShowVoltageOrCurrentOutput
        {
            get
            {
                return ValveModel.ValveConfiguration.IsCO6Device || ValveModel.ValveConfiguration.IsEnergyDevice
                 || ValveModel.ValveConfiguration.IsMediumDevice || ValveModel.ValveConfiguration.IsLargeDevice;
            }
        }

        /// <summary>
        /// Follows the usual pattern here: the field is written and property-changed raised only
        /// when the new value differs, so repeated equal assignments from LoadMeasurementData cause
        /// no extra view updates.
        /// </summary>
        public string CO6Header
        {
            get { return this._CO6Header; }
            set
            {
                if (this._CO6Header != value)
                {
                    this._CO6Header = value;
                    this.InvokePropertyChanged(() => this.CO6Header);
                }
            }
        }

        public bool IsGridEnabled
        {
            get
            {
                return this._isGridEnabled;
            }
            set
            {
                if (this._isGridEnabled != value)
                {
                    this._isGridEnabled = value;
                    this.InvokePropertyChanged(() => this.IsGridEnabled);
                }
            }
        }

        public bool IsBACnet
        {
            get
            {
                return this._isBACnet;
            }
            set
            {
                if (this._isBACnet != value)
                {
                    this._isBACnet = value;
                    this.InvokePropertyChanged(() => this.IsBACnet);
                }
            }
        }

        /// <summary>
        /// Copied from the selected valve on each refresh. It is also passed to the dialog service
        /// when the relinquish question is shown.
        /// </summary>
        public int ValveId
        {
            get { return this._valveId; }
            set
            {
                if (this._valveId != value)
                {
                    this._valveId = value;
                    this.InvokePropertyChanged(() => this.ValveId);
                }
            }
        }

        public string ValveName
        {
            get { return this._valveName; }
            set
            {
                if (this._valveName != value)
                {
                    this._valveName = value;
                    this.InvokePropertyChanged(() => this.ValveName);
                }
            }
        }

        /// <summary>
        /// One of six mutually exclusive mode flags that together act like a radio-button group
        /// over ValveConfiguration's application mode.
        /// </summary>
        public bool ApplicationModeAnalog
        {
            get
            {
                // Reads the mode through GetSelectedApplicationMode, which returns the
                // Common.Interfaces.ApplicationMode enum. The setters instead write raw int codes
                // taken from the separate Interface.ApplicationMode enum.
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.Analog;
            }
            set
            {
                // The early equality check makes a binding that re-sends the current state a
                // no-op, so no mode is written and no notifications are raised.
                if (this.ApplicationModeAnalog != value)
                {
                    // Only a true value writes a mode. Setting false, as a radio group does when
                    // another button is chosen, writes nothing and just re-raises the
                    // notifications, so the view re-reads the real mode.
                    if (value)
                    {
                        // The code written depends on the device family, checked in this order: a
                        // hybrid device gets the Analog code, and CO6, energy, medium and large
                        // devices all get DigitalHeatingShutOff. A device matching none of the
                        // five families gets no write, yet the notifications below still fire.
                        if (this.ValveModel.ValveConfiguration.IsHybridDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.Analog;
                        else if (this.ValveModel.ValveConfiguration.IsCO6Device)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalHeatingShutOff;
                        else if (this.ValveModel.ValveConfiguration.IsEnergyDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalHeatingShutOff;
                        else if (this.ValveModel.ValveConfiguration.IsMediumDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalHeatingShutOff;
                        else if (this.ValveModel.ValveConfiguration.IsLargeDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalHeatingShutOff;
                    }

                    // All six mode flags are re-raised because changing the single underlying mode
                    // can flip any of them. Notifying only this one would leave another button
                    // still showing as checked.
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        public bool ApplicationModeDigital
        {
            get
            {
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.DigitalHeatingShutOff;
            }
            set
            {
                if (this.ApplicationModeDigital != value)
                {
                    // Same mode-group logic as ApplicationModeAnalog, but here a hybrid device
                    // gets the DigitalHeatingShutOff code and every other listed family gets
                    // DigitalExercising.
                    if (value)
                    {
                        if (this.ValveModel.ValveConfiguration.IsHybridDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalHeatingShutOff;
                        else if (this.ValveModel.ValveConfiguration.IsCO6Device)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalExercising;
                        else if (this.ValveModel.ValveConfiguration.IsEnergyDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalExercising;
                        else if (this.ValveModel.ValveConfiguration.IsMediumDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalExercising;
                        else if (this.ValveModel.ValveConfiguration.IsLargeDevice)
                            this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.DigitalExercising;
                    }

                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        public bool ApplicationModeCO6
        {
            get
            {
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.DigitalCO6;
            }
            set
            {
                // Unlike the Analog and Digital setters, this writes one fixed code without
                // checking the device family. Afterwards it re-raises the whole mode group so the
                // view re-reads which flag is set.
                if (this.ApplicationModeCO6 != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.InvertedDigitalCO6;
                    }

                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        public bool ApplicationModeInvertedCO6
        {
            get
            {
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.InvertedDigitalCO6;
            }
            set
            {
                // Writes a single fixed Interface.ApplicationMode code regardless of device
                // family, then refreshes all six mode flags.
                if (this.ApplicationModeInvertedCO6 != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.InvertedDigitalExercising;
                    }

                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        public bool ApplicationModeAnalogCO6
        {
            get
            {
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.AnalogControlCO6;
            }
            set
            {
                // Fixed-code write without a family check, followed by the same six-way
                // notification as the other application-mode setters.
                if (this.ApplicationModeAnalogCO6 != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.InvertedAnalogControlCO6;
                    }

                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        public bool ApplicationModeInvertedAnalogCO6
        {
            get
            {
                return this.ValveModel.ValveConfiguration.GetSelectedApplicationMode() == Common.Interfaces.ApplicationMode.InvertedAnalogControlCO6;
            }
            set
            {
                // Same pattern as the other CO6 mode setters: a true value writes one fixed code,
                // and any change re-raises the whole mode group.
                if (this.ApplicationModeInvertedAnalogCO6 != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveConfiguration.ApplicationMode = (int)Interface.ApplicationMode.InvertedAnalogControlExercising;
                    }

                    this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                    this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                    this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                    this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                }
            }
        }

        /// <summary>
        /// First of four flags over ValveMeasurements' CO6 mode, compared as plain integers: 1
        /// heating, 2 cooling, 3 shut-off, 4 exercising. When GetCO6Mode returns anything else,
        /// such as the 5 and 6 that CO6ActionStatus handles, none of the four is true.
        /// </summary>
        public bool CO6ModeHeating
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetCO6Mode() == 1;
            }
            set
            {
                if (this.CO6ModeHeating != value)
                {
                    // Only true writes the mode. False writes nothing because another flag of the
                    // group is being set at the same time, and the notifications below let the
                    // view re-read the real value.
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.CO6Mode = 1;
                    }

                    this.InvokePropertyChanged(() => this.CO6ModeHeating);
                    this.InvokePropertyChanged(() => this.CO6ModeCooling);
                    this.InvokePropertyChanged(() => this.CO6ModeShutOff);
                    this.InvokePropertyChanged(() => this.CO6ModeExercising);
                }
            }
        }

        public bool CO6ModeCooling
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetCO6Mode() == 2;
            }
            set
            {
                if (this.CO6ModeCooling != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.CO6Mode = 2;
                    }

                    this.InvokePropertyChanged(() => this.CO6ModeHeating);
                    this.InvokePropertyChanged(() => this.CO6ModeCooling);
                    this.InvokePropertyChanged(() => this.CO6ModeShutOff);
                    this.InvokePropertyChanged(() => this.CO6ModeExercising);
                }
            }
        }

        public bool CO6ModeShutOff
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetCO6Mode() == 3;
            }
            set
            {
                if (this.CO6ModeShutOff != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.CO6Mode = 3;
                    }

                    this.InvokePropertyChanged(() => this.CO6ModeHeating);
                    this.InvokePropertyChanged(() => this.CO6ModeCooling);
                    this.InvokePropertyChanged(() => this.CO6ModeShutOff);
                    this.InvokePropertyChanged(() => this.CO6ModeExercising);
                }
            }
        }

        public bool CO6ModeExercising
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetCO6Mode() == 4;
            }
            set
            {
                if (this.CO6ModeExercising != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.CO6Mode = 4;
                    }

                    this.InvokePropertyChanged(() => this.CO6ModeHeating);
                    this.InvokePropertyChanged(() => this.CO6ModeCooling);
                    this.InvokePropertyChanged(() => this.CO6ModeShutOff);
                    this.InvokePropertyChanged(() => this.CO6ModeExercising);
                }
            }
        }

        /// <summary>
        /// First of four flags over the actuator mode, compared with the ActuatorMode enum and
        /// stored back as its int value. The setters follow the same true-writes, always-notify
        /// rule as the CO6 mode flags.
        /// </summary>
        public bool ActuatorModeNormal
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetActuatorMode() == ActuatorMode.Normal;
            }
            set
            {
                // A repeated set to the current state returns here without writing the mode or
                // raising notifications.
                if (this.ActuatorModeNormal != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.ActuatorMode = (int)ActuatorMode.Normal;
                    }

                    this.InvokePropertyChanged(() => this.ActuatorModeNormal);
                    this.InvokePropertyChanged(() => this.ActuatorModeCalibrate);
                    this.InvokePropertyChanged(() => this.ActuatorModeFlush);
                    this.InvokePropertyChanged(() => this.ActuatorModeDeAir);
                }
            }
        }

        public bool ActuatorModeCalibrate
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetActuatorMode() == ActuatorMode.CalibrateController;
            }
            set
            {
                if (this.ActuatorModeCalibrate != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.ActuatorMode = (int)ActuatorMode.CalibrateController;
                    }

                    this.InvokePropertyChanged(() => this.ActuatorModeNormal);
                    this.InvokePropertyChanged(() => this.ActuatorModeCalibrate);
                    this.InvokePropertyChanged(() => this.ActuatorModeFlush);
                    this.InvokePropertyChanged(() => this.ActuatorModeDeAir);
                }
            }
        }

        public bool ActuatorModeFlush
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetActuatorMode() == ActuatorMode.Flush;
            }
            set
            {
                if (this.ActuatorModeFlush != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.ActuatorMode = (int)ActuatorMode.Flush;
                    }

                    this.InvokePropertyChanged(() => this.ActuatorModeNormal);
                    this.InvokePropertyChanged(() => this.ActuatorModeCalibrate);
                    this.InvokePropertyChanged(() => this.ActuatorModeFlush);
                    this.InvokePropertyChanged(() => this.ActuatorModeDeAir);
                }
            }
        }

        public bool ActuatorModeDeAir
        {
            get
            {
                return this.ValveModel.ValveMeasurements.GetActuatorMode() == ActuatorMode.DeAir;
            }
            set
            {
                if (this.ActuatorModeDeAir != value)
                {
                    if (value)
                    {
                        this.ValveModel.ValveMeasurements.ActuatorMode = (int)ActuatorMode.DeAir;
                    }

                    this.InvokePropertyChanged(() => this.ActuatorModeNormal);
                    this.InvokePropertyChanged(() => this.ActuatorModeCalibrate);
                    this.InvokePropertyChanged(() => this.ActuatorModeFlush);
                    this.InvokePropertyChanged(() => this.ActuatorModeDeAir);
                }
            }
        }

        public string QuickActionStatus
        {
            get { return this._quickActionStatus; }
            set
            {
                if (this._quickActionStatus != value)
                {
                    this._quickActionStatus = value;
                    this.InvokePropertyChanged(() => this.QuickActionStatus);
                }
            }
        }

        /// <summary>
        /// Derived text for the current CO6 status. It is non-empty only for CO6 or energy
        /// measurements whose mode is 5 or 6; every other mode or device gives an empty string.
        /// </summary>
        public string CO6ActionStatus
        {
            get
            {
                if (this.ValveModel.ValveMeasurements.IsCO6Device || this.ValveModel.ValveMeasurements.IsEnergyDevice)
                {
                    switch (this.ValveModel.ValveMeasurements.GetCO6Mode())
                    {
                        case 5:
                        case 6:
                            // Single needs exactly one entry with that id in CO6CommandStatuses,
                            // as built by FillUnitDropDowns for the selected valve's version. If
                            // there are none or several, it throws InvalidOperationException
                            // during a refresh. The mode is read twice, once for the switch and
                            // once inside the lambda.
                            return this.CO6CommandStatuses.Single(i => i.UnitId == this.ValveModel.ValveMeasurements.GetCO6Mode()).DisplayName;
                        default:
                            return string.Empty;
                    }
                }

                return string.Empty;
            }
            // The assigned value is never stored. Setting a different value only raises
            // property-changed so the view re-reads the computed text, and setting the current
            // text does nothing.
            set
            {
                if (this.CO6ActionStatus != value)
                {
                    this.InvokePropertyChanged(() => this.CO6ActionStatus);
                }
            }
        }

        /// <summary>
        /// Device value rounded to two decimals, for example 123.456 shows as 123.46. The setter
        /// discards its value and only raises a notification, so any assignment works as a refresh
        /// trigger.
        /// </summary>
        public double FlowRateFeedback
        {
            get { return Math.Round(ValveModel.ValveMeasurements.FlowRateFeedback, 2); }
            set
            {
                this.InvokePropertyChanged(() => this.FlowRateFeedback);
            }
        }

        public double ActualFlowRateSlider
        {
            // Passes the already rounded feedback, not the raw device value, to
            // GetActualFlowRateSlider. The slider position therefore follows the two-decimal
            // figure the view shows.
            get { return ValveModel.ValveMeasurements.GetActualFlowRateSlider(this.FlowRateFeedback); }
            set
            {
                this.InvokePropertyChanged(() => this.ActualFlowRateSlider);
            }
        }

        /// <summary>
        /// The setter discards its value, like FlowRateFeedback's. LoadMeasurementData assigns it
        /// only to raise notifications for both the number and the TDesc text derived from it.
        /// </summary>
        public double InternalTemperature
        {
            get { return Math.Round(ValveModel.ValveMeasurements.InternalTemperature, 2); }
            set
            {
                this.InvokePropertyChanged(() => this.InternalTemperature);
                this.InvokePropertyChanged(() => this.TDesc);
            }
        }

        /// <summary>
        /// Label text for the internal temperature. It uses the rounded value and the internal
        /// temperature unit from the measurements.
        /// </summary>
        public string TDesc
        {
            get
            {
                // Any rounded value below -11 is shown as the not-available text instead of a
                // number, in either unit. For example, -20 gives that text, while -10.5 in Celsius
                // gives -10.5 followed by the Celsius suffix.
                if (InternalTemperature < -11)
                {
                    return "not avaliable";
                }
                // Only Fahrenheit gets its own suffix here. Every other unit value falls through
                // to the Celsius suffix, since this gauge has no resistance branch.
                if (ValveModel.ValveMeasurements.InternalTemperatureUnit == NovoConUnit.Fahrenheit)
                {
                    return InternalTemperature.ToString() + " F";
                }
                return InternalTemperature.ToString() + " °C";
            }
        }

        /// <summary>
        /// Start of the first band of the internal-temperature gauge. As with every band, range and
        /// interval property below, a value is stored and notified only if it differs from the
        /// current one and the HasValue extension accepts it; otherwise the assignment is silently
        /// dropped.
        /// </summary>
        public double TStartValue1
        {
            get
            {
                return _TStartValue1;
            }
            set
            {
                if (this._TStartValue1 != value && value.HasValue())
                {
                    this._TStartValue1 = value;
                    this.InvokePropertyChanged(() => this.TStartValue1);
                }
            }
        }

        public double TStartValue2
        {
            get
            {
                return _TStartValue2;
            }
            set
            {
                if (this._TStartValue2 != value && value.HasValue())
                {
                    this._TStartValue2 = value;
                    this.InvokePropertyChanged(() => this.TStartValue2);
                }
            }
        }

        public double TStartValue3
        {
            get
            {
                return _TStartValue3;
            }
            set
            {
                if (this._TStartValue3 != value && value.HasValue())
                {
                    this._TStartValue3 = value;
                    this.InvokePropertyChanged(() => this.TStartValue3);
                }
            }
        }

        public double TStartValue4
        {
            get
            {
                return _TStartValue4;
            }
            set
            {
                if (this._TStartValue4 != value && value.HasValue())
                {
                    this._TStartValue4 = value;
                    this.InvokePropertyChanged(() => this.TStartValue4);
                }
            }
        }

        public double TEndValue1
        {
            get
            {
                return _TEndValue1;
            }
            set
            {
                if (this._TEndValue1 != value && value.HasValue())
                {
                    this._TEndValue1 = value;
                    this.InvokePropertyChanged(() => this.TEndValue1);
                }
            }
        }

        public double TEndValue2
        {
            get
            {
                return _TEndValue2;
            }
            set
            {
                if (this._TEndValue2 != value && value.HasValue())
                {
                    this._TEndValue2 = value;
                    this.InvokePropertyChanged(() => this.TEndValue2);
                }
            }
        }

        public double TEndValue3
        {
            get
            {
                return _TEndValue3;
            }
            set
            {
                if (this._TEndValue3 != value && value.HasValue())
                {
                    this._TEndValue3 = value;
                    this.InvokePropertyChanged(() => this.TEndValue3);
                }
            }
        }

        public double TEndValue4
        {
            get
            {
                return _TEndValue4;
            }
            set
            {
                if (this._TEndValue4 != value && value.HasValue())
                {
                    this._TEndValue4 = value;
                    this.InvokePropertyChanged(() => this.TEndValue4);
                }
            }
        }

        /// <summary>
        /// Upper end of the internal-temperature gauge. InternalTempGaugeParams sets it to 120 for
        /// Celsius or 250 for Fahrenheit before the bands are split from it.
        /// </summary>
        public double TMaxValue
        {
            get
            {
                return _tMaxValue;
            }
            set
            {
                if (this._tMaxValue != value && value.HasValue())
                {
                    this._tMaxValue = value;
                    this.InvokePropertyChanged(() => this.TMaxValue);
                }
            }
        }

        public double TMinValue
        {
            get
            {
                return _tMinValue;
            }
            set
            {
                if (this._tMinValue != value && value.HasValue())
                {
                    this._tMinValue = value;
                    this.InvokePropertyChanged(() => this.TMinValue);
                }
            }
        }

        /// <summary>
        /// Step value for the internal-temperature gauge: 10 in Celsius and 20 in Fahrenheit, as
        /// set by InternalTempGaugeParams.
        /// </summary>
        public double TInterval
        {
            get
            {
                return _TInterval;
            }
            set
            {
                if (this._TInterval != value && value.HasValue())
                {
                    this._TInterval = value;
                    this.InvokePropertyChanged(() => this.TInterval);
                }
            }
        }

        /// <summary>
        /// Read-only. When true, T1Column, T2Column and T3Column each move one position to make
        /// room for the internal-temperature gauge.
        /// </summary>
        public bool ShowInternalTemperature
        {
            get
            {
                return this._showInternalTemperature;
            }
        }

        /// <summary>
        /// Same notification-only setter as InternalTemperature. Assigning raises property-changed
        /// for T1 and for T1Desc, and the getter always re-reads and rounds the device value.
        /// </summary>
        public double T1
        {
            get { return Math.Round(ValveModel.ValveMeasurements.T1, 2); }
            set
            {
                this.InvokePropertyChanged(() => this.T1);
                this.InvokePropertyChanged(() => this.T1Desc);
            }
        }

        /// <summary>
        /// Label for sensor T1. Its unit list includes resistance, so three suffixes are possible.
        /// </summary>
        public string T1Desc
        {
            get
            {
                // The -11 cutoff is checked before the unit, so it applies even when T1 is in
                // resistance. For example, 1000.5 in resistance gives 1000.5 with the resistance
                // suffix, while -12 in any unit gives the not-available text.
                if (T1 < -11)
                {
                    return "not avaliable";
                }
                if (ValveModel.ValveMeasurements.T1Unit == NovoConUnit.OhmRtd)
                {
                    return T1.ToString() + " Ohm";
                }
                if (ValveModel.ValveMeasurements.T1Unit == NovoConUnit.Fahrenheit)
                {
                    return T1.ToString() + " F";
                }
                return T1.ToString() + " °C";
            }
        }

        /// <summary>
        /// First band start of the T1 gauge, written by T1GaugeParams. It keeps the same
        /// change-and-HasValue guard as the other band properties.
        /// </summary>
        public double T1StartValue1
        {
            get
            {
                return _T1StartValue1;
            }
            set
            {
                if (this._T1StartValue1 != value && value.HasValue())
                {
                    this._T1StartValue1 = value;
                    this.InvokePropertyChanged(() => this.T1StartValue1);
                }
            }
        }

        public double T1StartValue2
        {
            get
            {
                return _T1StartValue2;
            }
            set
            {
                if (this._T1StartValue2 != value && value.HasValue())
                {
                    this._T1StartValue2 = value;
                    this.InvokePropertyChanged(() => this.T1StartValue2);
                }
            }
        }

        public double T1StartValue3
        {
            get
            {
                return _T1StartValue3;
            }
            set
            {
                if (this._T1StartValue3 != value && value.HasValue())
                {
                    this._T1StartValue3 = value;
                    this.InvokePropertyChanged(() => this.T1StartValue3);
                }
            }
        }

        public double T1StartValue4
        {
            get
            {
                return _T1StartValue4;
            }
            set
            {
                if (this._T1StartValue4 != value && value.HasValue())
                {
                    this._T1StartValue4 = value;
                    this.InvokePropertyChanged(() => this.T1StartValue4);
                }
            }
        }

        public double T1EndValue1
        {
            get
            {
                return _T1EndValue1;
            }
            set
            {
                if (this._T1EndValue1 != value && value.HasValue())
                {
                    this._T1EndValue1 = value;
                    this.InvokePropertyChanged(() => this.T1EndValue1);
                }
            }
        }

        public double T1EndValue2
        {
            get
            {
                return _T1EndValue2;
            }
            set
            {
                if (this._T1EndValue2 != value && value.HasValue())
                {
                    this._T1EndValue2 = value;
                    this.InvokePropertyChanged(() => this.T1EndValue2);
                }
            }
        }

        public double T1EndValue3
        {
            get
            {
                return _T1EndValue3;
            }
            set
            {
                if (this._T1EndValue3 != value && value.HasValue())
                {
                    this._T1EndValue3 = value;
                    this.InvokePropertyChanged(() => this.T1EndValue3);
                }
            }
        }

        public double T1EndValue4
        {
            get
            {
                return _T1EndValue4;
            }
            set
            {
                if (this._T1EndValue4 != value && value.HasValue())
                {
                    this._T1EndValue4 = value;
                    this.InvokePropertyChanged(() => this.T1EndValue4);
                }
            }
        }

        /// <summary>
        /// Upper end of the T1 gauge: 10000 for resistance, 250 for Fahrenheit and 120 otherwise,
        /// set by T1GaugeParams.
        /// </summary>
        public double T1MaxValue
        {
            get
            {
                return _t1MaxValue;
            }
            set
            {
                if (this._t1MaxValue != value && value.HasValue())
                {
                    this._t1MaxValue = value;
                    this.InvokePropertyChanged(() => this.T1MaxValue);
                }
            }
        }

        public double T1MinValue
        {
            get
            {
                return _t1MinValue;
            }
            set
            {
                if (this._t1MinValue != value && value.HasValue())
                {
                    this._t1MinValue = value;
                    this.InvokePropertyChanged(() => this.T1MinValue);
                }
            }
        }

        public double T1Interval
        {
            get
            {
                return _T1Interval;
            }
            set
            {
                if (this._T1Interval != value && value.HasValue())
                {
                    this._T1Interval = value;
                    this.InvokePropertyChanged(() => this.T1Interval);
                }
            }
        }

        /// <summary>
        /// Reads the device-family flags from ValveMeasurements, whereas the Show* command
        /// properties use ValveConfiguration. T1 is visible for medium, energy and CO6 devices.
        /// </summary>
        public bool ShowT1
        {
            get
            {
                return this.ValveModel.ValveMeasurements.IsMediumDevice || this.ValveModel.ValveMeasurements.IsEnergyDevice || this.ValveModel.ValveMeasurements.IsCO6Device;
            }
        }

        /// <summary>
        /// Layout position of the T1 gauge: 1 when the internal-temperature gauge takes position 0,
        /// otherwise 0.
        /// </summary>
        public int T1Column
        {
            get
            {
                return this.ShowInternalTemperature ? 1 : 0;
            }
        }

        /// <summary>
        /// Notification-only setter like T1. Assigning refreshes both T2 and T2Desc, and the getter
        /// re-reads and rounds the device value to two decimals.
        /// </summary>
        public double T2
        {
            get { return Math.Round(ValveModel.ValveMeasurements.T2, 2); }
            set
            {
                this.InvokePropertyChanged(() => this.T2);
                this.InvokePropertyChanged(() => this.T2Desc);
            }
        }

        /// <summary>
        /// Same rules as T1Desc, applied to T2 and its own unit: the -11 cutoff first, then the
        /// resistance, Fahrenheit and Celsius suffixes.
        /// </summary>
        public string T2Desc
        {
            get
            {
                if (T2 < -11)
                {
                    return "not avaliable";
                }
                if (ValveModel.ValveMeasurements.T2Unit == NovoConUnit.OhmRtd)
                {
                    return T2.ToString() + " Ohm";
                }
                if (ValveModel.ValveMeasurements.T2Unit == NovoConUnit.Fahrenheit)
                {
                    return T2.ToString() + " F";
                }
                return T2.ToString() + " °C";
            }
        }

        /// <summary>
        /// First band start of the T2 gauge, filled by T2GaugeParams under the same
        /// change-and-HasValue guard.
        /// </summary>
        public double T2StartValue1
        {
            get
            {
                return _T2StartValue1;
            }
            set
            {
                if (this._T2StartValue1 != value && value.HasValue())
                {
                    this._T2StartValue1 = value;
                    this.InvokePropertyChanged(() => this.T2StartValue1);
                }
            }
        }

        public double T2StartValue2
        {
            get
            {
                return _T2StartValue2;
            }
            set
            {
                if (this._T2StartValue2 != value && value.HasValue())
                {
                    this._T2StartValue2 = value;
                    this.InvokePropertyChanged(() => this.T2StartValue2);
                }
            }
        }

        public double T2StartValue3
        {
            get
            {
                return _T2StartValue3;
            }
            set
            {
                if (this._T2StartValue3 != value && value.HasValue())
                {
                    this._T2StartValue3 = value;
                    this.InvokePropertyChanged(() => this.T2StartValue3);
                }
            }
        }

        public double T2StartValue4
        {
            get
            {
                return _T2StartValue4;
            }
            set
            {
                if (this._T2StartValue4 != value && value.HasValue())
                {
                    this._T2StartValue4 = value;
                    this.InvokePropertyChanged(() => this.T2StartValue4);
                }
            }
        }

        public double T2EndValue1
        {
            get
            {
                return _T2EndValue1;
            }
            set
            {
                if (this._T2EndValue1 != value && value.HasValue())
                {
                    this._T2EndValue1 = value;
                    this.InvokePropertyChanged(() => this.T2EndValue1);
                }
            }
        }

        public double T2EndValue2
        {
            get
            {
                return _T2EndValue2;
            }
            set
            {
                if (this._T2EndValue2 != value && value.HasValue())
                {
                    this._T2EndValue2 = value;
                    this.InvokePropertyChanged(() => this.T2EndValue2);
                }
            }
        }

        public double T2EndValue3
        {
            get
            {
                return _T2EndValue3;
            }
            set
            {
                if (this._T2EndValue3 != value && value.HasValue())
                {
                    this._T2EndValue3 = value;
                    this.InvokePropertyChanged(() => this.T2EndValue3);
                }
            }
        }

        public double T2EndValue4
        {
            get
            {
                return _T2EndValue4;
            }
            set
            {
                if (this._T2EndValue4 != value && value.HasValue())
                {
                    this._T2EndValue4 = value;
                    this.InvokePropertyChanged(() => this.T2EndValue4);
                }
            }
        }

        /// <summary>
        /// Upper end of the T2 gauge, chosen by T2GaugeParams from the T2 unit.
        /// </summary>
        public double T2MaxValue
        {
            get
            {
                return _t2MaxValue;
            }
            set
            {
                if (this._t2MaxValue != value && value.HasValue())
                {
                    this._t2MaxValue = value;
                    this.InvokePropertyChanged(() => this.T2MaxValue);
                }
            }
        }

        public double T2MinValue
        {
            get
            {
                return _t2MinValue;
            }
            set
            {
                if (this._t2MinValue != value && value.HasValue())
                {
                    this._t2MinValue = value;
                    this.InvokePropertyChanged(() => this.T2MinValue);
                }
            }
        }

        public double T2Interval
        {
            get
            {
                return _T2Interval;
            }
            set
            {
                if (this._T2Interval != value && value.HasValue())
                {
                    this._T2Interval = value;
                    this.InvokePropertyChanged(() => this.T2Interval);
                }
            }
        }

        /// <summary>
        /// Uses the same device families as ShowT1, so in the shown code T1 and T2 are either both
        /// visible or both hidden.
        /// </summary>
        public bool ShowT2
        {
            get
            {
                return this.ValveModel.ValveMeasurements.IsMediumDevice || this.ValveModel.ValveMeasurements.IsEnergyDevice || this.ValveModel.ValveMeasurements.IsCO6Device;
            }
        }

        /// <summary>
        /// Counts the visible gauges before T2. For example, with the internal gauge hidden and T1
        /// shown the result is 1, and with both shown it is 2.
        /// </summary>
        public int T2Column
        {
            get
            {
                return this.ShowInternalTemperature ? (this.ShowT1 ? 2 : 1) : (this.ShowT1 ? 1 : 0);
            }
        }


        /// <summary>
        /// Notification-only setter; assigning refreshes T3 and T3Desc.
        /// </summary>
        public double T3
        {
            get { return Math.Round(ValveModel.ValveMeasurements.T3, 2); }
            set
            {
                this.InvokePropertyChanged(() => this.T3);
                this.InvokePropertyChanged(() => this.T3Desc);
            }
        }

        /// <summary>
        /// Same cutoff and suffix rules as T1Desc, using the T3 value and unit.
        /// </summary>
        public string T3Desc
        {
            get
            {
                if (T3 < -11)
                {
                    return "not avaliable";
                }
                if (ValveModel.ValveMeasurements.T3Unit == NovoConUnit.OhmRtd)
                {
                    return T3.ToString() + " Ohm";
                }
                if (ValveModel.ValveMeasurements.T3Unit == NovoConUnit.Fahrenheit)
                {
                    return T3.ToString() + " F";
                }
                return T3.ToString() + " °C";
            }
        }

        /// <summary>
        /// First band start of the T3 gauge, written by T3GaugeParams from the tuple that
        /// SetMinMaxInterval returns.
        /// </summary>
        public double T3StartValue1
        {
            get
            {
                return _T3StartValue1;
            }
            set
            {
                if (this._T3StartValue1 != value && value.HasValue())
                {
                    this._T3StartValue1 = value;
                    this.InvokePropertyChanged(() => this.T3StartValue1);
                }
            }
        }

        public double T3StartValue2
        {
            get
            {
                return _T3StartValue2;
            }
            set
            {
                if (this._T3StartValue2 != value && value.HasValue())
                {
                    this._T3StartValue2 = value;
                    this.InvokePropertyChanged(() => this.T3StartValue2);
                }
            }
        }

        public double T3StartValue3
        {
            get
            {
                return _T3StartValue3;
            }
            set
            {
                if (this._T3StartValue3 != value && value.HasValue())
                {
                    this._T3StartValue3 = value;
                    this.InvokePropertyChanged(() => this.T3StartValue3);
                }
            }
        }

        public double T3StartValue4
        {
            get
            {
                return _T3StartValue4;
            }
            set
            {
                if (this._T3StartValue4 != value && value.HasValue())
                {
                    this._T3StartValue4 = value;
                    this.InvokePropertyChanged(() => this.T3StartValue4);
                }
            }
        }

        public double T3EndValue1
        {
            get
            {
                return _T3EndValue1;
            }
            set
            {
                if (this._T3EndValue1 != value && value.HasValue())
                {
                    this._T3EndValue1 = value;
                    this.InvokePropertyChanged(() => this.T3EndValue1);
                }
            }
        }

        public double T3EndValue2
        {
            get
            {
                return _T3EndValue2;
            }
            set
            {
                if (this._T3EndValue2 != value && value.HasValue())
                {
                    this._T3EndValue2 = value;
                    this.InvokePropertyChanged(() => this.T3EndValue2);
                }
            }
        }

        public double T3EndValue3
        {
            get
            {
                return _T3EndValue3;
            }
            set
            {
                if (this._T3EndValue3 != value && value.HasValue())
                {
                    this._T3EndValue3 = value;
                    this.InvokePropertyChanged(() => this.T3EndValue3);
                }
            }
        }

        public double T3EndValue4
        {
            get
            {
                return _T3EndValue4;
            }
            set
            {
                if (this._T3EndValue4 != value && value.HasValue())
                {
                    this._T3EndValue4 = value;
                    this.InvokePropertyChanged(() => this.T3EndValue4);
                }
            }
        }

        /// <summary>
        /// Upper end of the T3 gauge, taken from SetMinMaxInterval's second tuple item.
        /// </summary>
        public double T3MaxValue
        {
            get
            {
                return _t3MaxValue;
            }
            set
            {
                if (this._t3MaxValue != value && value.HasValue())
                {
                    this._t3MaxValue = value;
                    this.InvokePropertyChanged(() => this.T3MaxValue);
                }
            }
        }

        public double T3MinValue
        {
            get
            {
                return _t3MinValue;
            }
            set
            {
                if (this._t3MinValue != value && value.HasValue())
                {
                    this._t3MinValue = value;
                    this.InvokePropertyChanged(() => this.T3MinValue);
                }
            }
        }

        public double T3Interval
        {
            get
            {
                return _T3Interval;
            }
            set
            {
                if (this._T3Interval != value && value.HasValue())
                {
                    this._T3Interval = value;
                    this.InvokePropertyChanged(() => this.T3Interval);
                }
            }
        }

        /// <summary>
        /// T3 is visible only for medium devices, a narrower set than T1 and T2.
        /// </summary>
        public bool ShowT3
        {
            get
            {
                return this.ValveModel.ValveMeasurements.IsMediumDevice;
            }
        }

        /// <summary>
        /// Counts how many of the internal, T1 and T2 gauges are visible before T3. For a medium
        /// device with the internal gauge hidden, T1 and T2 are both shown, giving 2; with the
        /// internal gauge shown, it gives 3.
        /// </summary>
        public int T3Column
        {
            get
            {
                return this.ShowInternalTemperature ? (this.ShowT2 ? (this.ShowT1 ? 3 : 2) : (this.ShowT1 ? 2 : 1)) : (this.ShowT2 ? (this.ShowT1 ? 2 : 1) : (this.ShowT1 ? 1 : 0));
            }
        }

        public double FlowRateSetpoint
        {
            get
            {
                // Caches the raw device value on every read. LoadMeasurementData later compares
                // the cache with the device to decide whether to notify this property.
                _FlowRateSetpoint = ValveModel.ValveMeasurements.FlowRateSetpoint;

                // Rounded to three decimals, one more than the other measurements. For example, a
                // raw 12.3456 reads as 12.346.
                return Math.Round(ValveModel.ValveMeasurements.FlowRateSetpoint, 3);
            }
            set
            {
                // HasValue is tested first, so rejected input never triggers a device read. The
                // change test compares against the rounded getter: with the device at 12.3456,
                // assigning 12.346 counts as unchanged and writes nothing.
                if (value.HasValue()
                    && this.FlowRateSetpoint != value)
                {
                    // The unrounded value from the view is written to the measurements object, and
                    // the notification then makes the view read it back rounded.
                    this.ValveModel.ValveMeasurements.FlowRateSetpoint = value;
                    this.InvokePropertyChanged(() => this.FlowRateSetpoint);
                }
            }
        }

        /// <summary>
        /// Behaves as read-only. The setter never writes to the device and only raises a
        /// notification when the incoming value differs from the rounded device value and passes
        /// HasValue.
        /// </summary>
        public double VoltageOrCurrentAnalogInput
        {
            get { return Math.Round(ValveModel.ValveMeasurements.VoltageOrCurrentAnalogInput, 2); }
            set
            {
                if (VoltageOrCurrentAnalogInput != value && value.HasValue())
                {
                    this.InvokePropertyChanged(() => this.VoltageOrCurrentAnalogInput);
                }
            }
        }

        public double VoltageOrCurrentOutput
        {
            get
            {
                // Caches the raw output value for the conditional notification in
                // LoadMeasurementData, then returns it rounded to two decimals.
                _VoltageOrCurrentOutput = ValveModel.ValveMeasurements.VoltageOrCurrentOutput;
                return Math.Round(ValveModel.ValveMeasurements.VoltageOrCurrentOutput, 2);
            }
            set
            {
                if (this.VoltageOrCurrentOutput != value)
                {
                    // -1 is a command value rather than an output level. It asks about
                    // relinquishing instead of being written to the device.
                    if (value == -1)
                    {
                        // A yes/no question goes through the dialog service with this valve's
                        // ValveId. Only a Yes answer calls Relinqish; any other result leaves the
                        // device untouched.
                        if (this._dialogService.ShowQuestion("Relinquish", "Are you sure you would like to relinquish? This will give priority from NovoCon Config Tool to NovoCon. See datasheet BV:3.", MessageBoxButton.YesNo, this.ValveId) == MessageBoxResult.Yes)
                        {
                            this.Relinqish();
                        }
                    }
                    else
                    {
                        // Any other changed value is written straight to the device measurements.
                        // Unlike most setters here, there is no HasValue check.
                        this.ValveModel.ValveMeasurements.VoltageOrCurrentOutput = value;
                    }

                    // Raised in both branches. After a -1 request, whether answered Yes or not,
                    // the view re-reads the device value instead of keeping -1.
                    this.InvokePropertyChanged(() => this.VoltageOrCurrentOutput);
                }
            }
        }

        /// <summary>
        /// Caches the raw value and returns it rounded to two decimals. The setter never writes to
        /// the device and only raises a notification when a differing value passes HasValue.
        /// </summary>
        public double RectVoltageMeasuredByActuator
        {
            get
            {
                _RectVoltageMeasuredByActuator = ValveModel.ValveMeasurements.RectVoltageMeasuredByActuator;
                return Math.Round(ValveModel.ValveMeasurements.RectVoltageMeasuredByActuator, 2);
            }
            set
            {
                if (RectVoltageMeasuredByActuator != value && value.HasValue())
                {
                    this.InvokePropertyChanged(() => this.RectVoltageMeasuredByActuator);
                }
            }
        }

        /// <summary>
        /// Device emission rounded to two decimals. The setter is notification-only, with the same
        /// difference and HasValue conditions as RectVoltageMeasuredByActuator.
        /// </summary>
        public double PowerEmission
        {
            get { return Math.Round(ValveModel.ValveMeasurements.PowerEmission, 2); }
            set
            {
                if (PowerEmission != value && value.HasValue())
                {
                    this.InvokePropertyChanged(() => this.PowerEmission);
                }
            }
        }

        /// <summary>
        /// Backed by a local field, not by ValveMeasurements, and LoadMeasurementData does not
        /// refresh it.
        /// </summary>
        public double CoolingPowerEmission
        {
            get
            {
                return _coolingPowerEmission;
            }
            set
            {
                if (this._coolingPowerEmission != value && value.HasValue())
                {
                    this._coolingPowerEmission = value;
                    this.InvokePropertyChanged(() => this.CoolingPowerEmission);
                }
            }
        }

        /// <summary>
        /// Created on first read, so LoadMeasurementData and the view can use it without a null
        /// check. The private setter is used only to swap in a new empty collection when the device
        /// reports no alarm data.
        /// </summary>
        public ObservableCollection<AlarmItemViewModel> Alarms
        {
            get
            {
                if (_alarms == null)
                {
                    _alarms = new ObservableCollection<AlarmItemViewModel>();
                }
                return _alarms;
            }
            private set
            {
                if (this._alarms != value)
                {
                    this._alarms = value;
                    this.InvokePropertyChanged(() => this.Alarms);
                }
            }
        }

        /// <summary>
        /// The null test never fails in practice, because the Alarms getter creates the collection.
        /// An empty alarm list counts as no active alarms. The setter ignores its value and just
        /// raises the notification.
        /// </summary>
        public bool NoActiveAlarms
        {
            get
            {
                return this.Alarms != null && !this.Alarms.Any(i => i.Active);
            }
            set
            {
                this.InvokePropertyChanged(() => this.NoActiveAlarms);
            }
        }

        /// <summary>
        /// Lazily created unit list. The private setter raises property-changed when replaced, but
        /// items are only ever added in FillUnitDropDowns.
        /// </summary>
        public ObservableCollection<UnitViewModel> ActualFlowRateUnits
        {
            get
            {
                if (_actualFlowRateUnits == null)
                {
                    _actualFlowRateUnits = new ObservableCollection<UnitViewModel>();
                }
                return _actualFlowRateUnits;
            }
            private set
            {
                if (this._actualFlowRateUnits != value)
                {
                    this._actualFlowRateUnits = value;
                    this.InvokePropertyChanged(() => this.ActualFlowRateUnits);
                }
            }
        }

        public ObservableCollection<UnitViewModel> FlowRateSetpointUnits
        {
            get
            {
                if (_flowRateSetpointUnits == null)
                {
                    _flowRateSetpointUnits = new ObservableCollection<UnitViewModel>();
                }
                return _flowRateSetpointUnits;
            }
            private set
            {
                if (this._flowRateSetpointUnits != value)
                {
                    this._flowRateSetpointUnits = value;
                    this.InvokePropertyChanged(() => this.FlowRateSetpointUnits);
                }
            }
        }

        public ObservableCollection<UnitViewModel> TemperatureUnits
        {
            get
            {
                if (_temperatureUnits == null)
                {
                    _temperatureUnits = new ObservableCollection<UnitViewModel>();
                }
                return _temperatureUnits;
            }
            private set
            {
                if (this._temperatureUnits != value)
                {
                    this._temperatureUnits = value;
                    this.InvokePropertyChanged(() => this.TemperatureUnits);
                }
            }
        }

        /// <summary>
        /// Unlike the fixed unit lists, this one is cleared and rebuilt for the selected valve on
        /// each FillUnitDropDowns call with a selected valve. CO6ActionStatus looks up display
        /// names in it.
        /// </summary>
        public ObservableCollection<UnitViewModel> CO6CommandStatuses
        {
            get
            {
                if (_co6CommandStatuses == null)
                {
                    _co6CommandStatuses = new ObservableCollection<UnitViewModel>();
                }
                return _co6CommandStatuses;
            }
            private set
            {
                if (this._co6CommandStatuses != value)
                {
                    this._co6CommandStatuses = value;
                    this.InvokePropertyChanged(() => this.CO6CommandStatuses);
                }
            }
        }

        public ObservableCollection<UnitViewModel> TemperatureOrResistanceUnits
        {
            get
            {
                if (_temperatureOrResistanceUnits == null)
                {
                    _temperatureOrResistanceUnits = new ObservableCollection<UnitViewModel>();
                }
                return _temperatureOrResistanceUnits;
            }
            private set
            {
                if (this._temperatureOrResistanceUnits != value)
                {
                    this._temperatureOrResistanceUnits = value;
                    this.InvokePropertyChanged(() => this.TemperatureOrResistanceUnits);
                }
            }
        }

        public ObservableCollection<UnitViewModel> PowerUnits
        {
            get
            {
                if (_powerUnits == null)
                {
                    _powerUnits = new ObservableCollection<UnitViewModel>();
                }
                return _powerUnits;
            }
            private set
            {
                if (this._powerUnits != value)
                {
                    this._powerUnits = value;
                    this.InvokePropertyChanged(() => this.PowerUnits);
                }
            }
        }

        public ObservableCollection<UnitViewModel> AnalogControlUnits
        {
            get
            {
                if (_analogControlUnits == null)
                {
                    _analogControlUnits = new ObservableCollection<UnitViewModel>();
                }
                return _analogControlUnits;
            }
            private set
            {
                if (this._analogControlUnits != value)
                {
                    this._analogControlUnits = value;
                    this.InvokePropertyChanged(() => this.AnalogControlUnits);
                }
            }
        }

        /// <summary>
        /// The selection is not stored here. It is derived on each read by matching the device's
        /// setpoint unit id against the list, and is null when there are no measurements or no list
        /// entry has that id.
        /// </summary>
        public UnitViewModel SelectedFlowRateSetpointUnit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return FlowRateSetpointUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.FlowRateSetpointUnit);
            }

            set
            {
                // A null selection, as a combo box can send while its items change, is ignored.
                // Otherwise the chosen entry's id is cast to NovoConUnit and written to the device
                // measurements, and the property is re-raised.
                if (value != null && (SelectedFlowRateSetpointUnit == null || SelectedFlowRateSetpointUnit != value))
                {
                    ValveModel.ValveMeasurements.FlowRateSetpointUnit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedFlowRateSetpointUnit);
                }
            }
        }

        /// <summary>
        /// Same derive-on-read pattern as SelectedFlowRateSetpointUnit, using the actual-flow unit.
        /// </summary>
        public UnitViewModel SelectedActualFlowRateUnit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return ActualFlowRateUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.ActualFlowRateUnit);
            }

            set
            {
                if (value != null && (SelectedActualFlowRateUnit == null || SelectedActualFlowRateUnit != value))
                {
                    ValveModel.ValveMeasurements.ActualFlowRateUnit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedActualFlowRateUnit);
                }
            }
        }

        /// <summary>
        /// The internal-temperature unit comes from TemperatureUnits, which holds Celsius and
        /// Fahrenheit only.
        /// </summary>
        public UnitViewModel SelectedInternalTemperature
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return TemperatureUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.InternalTemperatureUnit);
            }

            set
            {
                if (value != null && (SelectedInternalTemperature == null || SelectedInternalTemperature != value))
                {
                    ValveModel.ValveMeasurements.InternalTemperatureUnit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedInternalTemperature);
                    // Changing the unit immediately recomputes the gauge range and bands. For
                    // example, switching to Fahrenheit moves the gauge from -10..120 to 10..250.
                    InternalTempGaugeParams();
                }
            }
        }

        /// <summary>
        /// Picks from TemperatureOrResistanceUnits, so T1 can also be shown in resistance units. In
        /// that case T1GaugeParams switches the gauge to 800..10000.
        /// </summary>
        public UnitViewModel SelectedT1Unit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return TemperatureOrResistanceUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.T1Unit);
            }

            set
            {
                if (value != null && (SelectedT1Unit == null || SelectedT1Unit != value))
                {
                    ValveModel.ValveMeasurements.T1Unit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedT1Unit);
                    // Bands are recomputed right after the unit is written, because T1GaugeParams
                    // reads T1Unit back from the measurements.
                    T1GaugeParams();
                }
            }
        }

        public UnitViewModel SelectedT2Unit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return TemperatureOrResistanceUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.T2Unit);
            }

            set
            {
                if (value != null && (SelectedT2Unit == null || SelectedT2Unit != value))
                {
                    ValveModel.ValveMeasurements.T2Unit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedT2Unit);
                    // As for T1, the gauge follows the newly written T2 unit.
                    T2GaugeParams();
                }
            }
        }

        public UnitViewModel SelectedT3Unit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return TemperatureOrResistanceUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.T3Unit);
            }

            set
            {
                if (value != null && (SelectedT3Unit == null || SelectedT3Unit != value))
                {
                    ValveModel.ValveMeasurements.T3Unit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedT3Unit);
                    // T3GaugeParams reads the new unit through SetMinMaxInterval.
                    T3GaugeParams();
                }
            }
        }

        /// <summary>
        /// Power unit selection from PowerUnits. No gauge depends on it, so only the selection is
        /// re-raised.
        /// </summary>
        public UnitViewModel SelectedPowerUnit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return PowerUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.PowerUnit);
            }

            set
            {
                if (value != null && (SelectedPowerUnit == null || SelectedPowerUnit != value))
                {
                    ValveModel.ValveMeasurements.PowerUnit = (NovoConUnit)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedPowerUnit);
                }
            }
        }

        public UnitViewModel SelectedAnalogControlUnit
        {
            get
            {
                if (ValveModel.ValveMeasurements == null) return null;
                return AnalogControlUnits.FirstOrDefault(i => i.UnitId == (int)ValveModel.ValveMeasurements.AnalogControlUnit);
            }

            set
            {
                if (value != null && (SelectedAnalogControlUnit == null || SelectedAnalogControlUnit != value))
                {
                    // Unlike the other unit selectors, the id is cast to NovoConControlSignalType,
                    // because AnalogControlUnits is built from control signal types.
                    ValveModel.ValveMeasurements.AnalogControlUnit = (NovoConControlSignalType)value.UnitId;
                    this.InvokePropertyChanged(() => this.SelectedAnalogControlUnit);
                }
            }
        }

        /// <summary>
        /// Every computed property reads through this model, which is assigned once in OnInitialize
        /// from the device service.
        /// </summary>
        protected ValveModel ValveModel
        {
            get
            {
                return _valveModel;
            }
            private set
            {

                // Before the reference is replaced, this view model's DataChanged registration on
                // the previous model is removed.
                if (_valveModel != null)
                {
                    this._valveModel.DataChanged.Unregister(this);
                }
                _valveModel = value;

                if (_valveModel != null)
                {
                    // Subscribes to selection changes and to measurement data changes. The plain
                    // += subscription holds a reference to this view model from the measurements
                    // object for as long as that object lives, and each assignment adds another
                    // handler.
                    _valveModel.SelectedValveItemChanged.Register(this, x => x.OnSelectedValveItemChanged());
                    this._valveModel.ValveMeasurements.DataChanged += new EventHandler(ValveMeasurements_DataChanged);
                }

            }
        }

        public bool IsDeviceSelected
        {
            get { return _isDeviceSelected; }
            set
            {
                if (_isDeviceSelected != value)
                {
                    _isDeviceSelected = value;
                    InvokePropertyChanged(() => IsDeviceSelected);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a missing locator before touching the base class. It
        /// then keeps the locator for later FillUnitDropDowns calls from
        /// OnSelectedValveItemChanged.
        /// </summary>
        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null)                                      throw new ArgumentNullException("serviceLocator");

            base.SetupDependencies(serviceLocator);

            this._serviceLocator = serviceLocator;
            this._deviceService = serviceLocator.GetService<IDeviceService>();
            // The service is resolved by the Common interface and then cast to the Utilities
            // interface. The cast throws InvalidCastException if the registered service does not
            // implement both.
            this.TranslationService = (Utilities.Services.ITranslationService)serviceLocator.GetService<Common.Interfaces.Services.ITranslationService>();
            this._dialogService = serviceLocator.GetService<IDialogService>();

            // If ValveModel is still null at this point, only the fixed unit lists are filled. The
            // CO6 status list waits for the next selection change.
            this.FillUnitDropDowns(serviceLocator);
        }

        /// <summary>
        /// Base initialization runs first, then the valve model is taken from the device service.
        /// That assignment hooks the selection and measurement events through the ValveModel
        /// setter.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (_deviceService != null)
            {
                this.ValveModel = _deviceService.Valves;
            }

            // Data-transfer start and end toggle IsGridEnabled, so the grid is disabled while a
            // transfer runs.
            this._deviceService.DataTransferStarted.Register(this, x => x.OnDataTransferStarted());
            this._deviceService.DataTransferEnded.Register(this, x => x.OnDataTransferEnded());
        }

        /// <summary>
        /// Returns a fixed header that replaces the initial field value on every refresh with a
        /// selected valve.
        /// </summary>
        private string GetCO6Header()
        {
            return "Application Command";
        }

        private void FillUnitDropDowns(IServiceLocator serviceLocator)
        {
            // Each fixed list is filled only while empty, so this method can run on every
            // selection change without duplicating entries. List order is the order shown in the
            // drop-downs.
            if (this.ActualFlowRateUnits.Count == 0)
            {
                this.ActualFlowRateUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.LitrePerHour));
                this.ActualFlowRateUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.LitrePerMin));
                this.ActualFlowRateUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Percent));
            }

            if (this.FlowRateSetpointUnits.Count == 0)
            {
                this.FlowRateSetpointUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.LitrePerHour));
                this.FlowRateSetpointUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.LitrePerMin));
                this.FlowRateSetpointUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Percent));
            }

            if (this.TemperatureUnits.Count == 0)
            {
                this.TemperatureUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Celcius));
                this.TemperatureUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Fahrenheit));
            }

            if (this.TemperatureOrResistanceUnits.Count == 0)
            {
                this.TemperatureOrResistanceUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Celcius));
                this.TemperatureOrResistanceUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Fahrenheit));
                this.TemperatureOrResistanceUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.OhmRtd));
            }

            if (this.PowerUnits.Count == 0)
            {
                this.PowerUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.Watt));
                this.PowerUnits.Add(new UnitViewModel(serviceLocator, NovoConUnit.ThousandWatts));
            }

            if (this.AnalogControlUnits.Count == 0)
            {
                // The analog control list holds signal types rather than NovoConUnit values. The
                // matching selector casts ids back to NovoConControlSignalType.
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl0));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl10));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl35));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl37));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl210));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.VoltageControl1010));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.CurrentControl4_20));
                this.AnalogControlUnits.Add(new UnitViewModel(serviceLocator, NovoConControlSignalType.CurrentControl20_4));
            }

            // The CO6 status list depends on the selected valve's model and version, so it is
            // built only when a valve is selected.
            if (this.ValveModel != null && this.ValveModel.SelectedValve != null)
            {
                // Cleared first so that codes from a previously selected valve do not remain when
                // the new valve's version range differs.
                CO6CommandStatuses.Clear();

                // Each code list entry is keyed by a version range. Its codes are added when the
                // valve's model is valid for its version and the version lies between that range's
                // MinVersion and MaxVersion. Because the model check does not depend on the entry,
                // an invalid model adds no codes from any range.
                foreach (var pair in this.CodeListService.ApplicationCodeLists.CO6CommandStatuses)
                {
                    if (ValveModel.SelectedValve.Valve.Model.IsModelValid(ValveModel.SelectedValve.Valve.Version)
                        && ValveModel.SelectedValve.Valve.Version.IsVersionBetween(pair.Key.MinVersion, pair.Key.MaxVersion))
                    {
                        foreach (var code in pair.Value)
                        {
                            // Each code becomes a list item carrying its id and display key.
                            // CO6ActionStatus later finds items by that id.
                            this.CO6CommandStatuses.Add(new UnitViewModel(serviceLocator, code.Id, code.DisplayKey));
                        }
                    }
                }

                // A final item with id 0 and an empty display key is always appended after the
                // version-dependent codes.
                this.CO6CommandStatuses.Add(new UnitViewModel(serviceLocator, 0, string.Empty));
            }
        }

        /// <summary>
        /// Refreshes the whole view from the selected valve. It runs on the UI dispatcher when
        /// called from OnSelectedValveItemChanged.
        /// </summary>
        private void LoadMeasurementData()
        {
            // Start time for the duration stored in _lastRefreshDuration at the end.
            DateTime start = DateTime.Now;

            // Marks the refresh as running before any property is touched, so
            // ValveMeasurements_DataChanged ignores events until StopRefresh below.
            lock (_limiter)
            {
                _limiter.StartRefresh();
            }

            IsBACnet = AppOptionsService.GeneralOptions.Protocol == CommunicationProtocol.BACnet;

            // The whole refresh depends on a selected valve. Without one, only IsBACnet and
            // IsDeviceSelected are updated and every other displayed value keeps its last state.
            if (ValveModel.SelectedValve != null)
            {
                // Identity is updated first; the value properties below are then re-read from the
                // same selected valve.
                ValveId = ValveModel.SelectedValve.ValveId;
                ValveName = ValveModel.SelectedValve.ValveName;
                this.InvokePropertyChanged(() => this.ShowCO6Device);
                this.InvokePropertyChanged(() => this.ShowInvertedCO6Device);
                this.InvokePropertyChanged(() => this.ShowAnalogCO6Device);
                this.InvokePropertyChanged(() => this.ShowInvertedAnalogCO6Device);
                this.CO6Header = GetCO6Header();
                this.InvokePropertyChanged(() => this.ShowCommands);
                this.InvokePropertyChanged(() => this.ShowCommandsHeating);
                this.InvokePropertyChanged(() => this.ShowCommandsCooling);
                this.InvokePropertyChanged(() => this.ShowCommandsShutOff);
                this.InvokePropertyChanged(() => this.ShowCommandsExercising);
                // Unit selections are raised before the gauges are recomputed. The GaugeParams
                // methods read the units straight from the measurements, so they do not depend on
                // these notifications.
                this.InvokePropertyChanged(() => this.SelectedActualFlowRateUnit);
                this.InvokePropertyChanged(() => this.SelectedFlowRateSetpointUnit);
                this.InvokePropertyChanged(() => this.SelectedInternalTemperature);
                this.InvokePropertyChanged(() => this.SelectedT1Unit);
                this.InvokePropertyChanged(() => this.SelectedT2Unit);
                this.InvokePropertyChanged(() => this.SelectedT3Unit);
                // Recomputes ranges and bands for all four gauges on every refresh, even if no
                // unit changed. The guarded setters keep unchanged values from raising
                // notifications.
                InternalTempGaugeParams();
                T1GaugeParams();
                T2GaugeParams();
                T3GaugeParams();
                this.InvokePropertyChanged(() => this.SelectedPowerUnit);
                this.InvokePropertyChanged(() => this.SelectedAnalogControlUnit);
                this.InvokePropertyChanged(() => this.FlowRateFeedback);
                this.InvokePropertyChanged(() => this.ActualFlowRateSlider);
                // These assignments act only as triggers: the setters discard the value and raise
                // notifications for the value and its description text.
                InternalTemperature = Math.Round(ValveModel.ValveMeasurements.InternalTemperature, 2);
                T1 = Math.Round(ValveModel.ValveMeasurements.T1, 2);
                T2 = Math.Round(ValveModel.ValveMeasurements.T2, 2);
                T3 = Math.Round(ValveModel.ValveMeasurements.T3, 2);
                // The first argument is true only when the device setpoint differs from the value
                // cached at the previous getter read. For example, a cached 12.5 and a device
                // value of 12.5 give false.
                this.InvokePropertyChanged(_FlowRateSetpoint != ValveModel.ValveMeasurements.FlowRateSetpoint, () => this.FlowRateSetpoint);
                this.InvokePropertyChanged(() => this.VoltageOrCurrentAnalogInput);
                // Same cached comparison for the output value, using the cache written by the
                // VoltageOrCurrentOutput getter.
                this.InvokePropertyChanged(_VoltageOrCurrentOutput != ValveModel.ValveMeasurements.VoltageOrCurrentOutput, () => this.VoltageOrCurrentOutput);
                this.InvokePropertyChanged(() => this.RectVoltageMeasuredByActuator);
                this.InvokePropertyChanged(() => this.PowerEmission);
                this.InvokePropertyChanged(() => this.ApplicationModeAnalog);
                this.InvokePropertyChanged(() => this.ApplicationModeDigital);
                this.InvokePropertyChanged(() => this.ApplicationModeCO6);
                this.InvokePropertyChanged(() => this.ApplicationModeInvertedCO6);
                this.InvokePropertyChanged(() => this.ApplicationModeAnalogCO6);
                this.InvokePropertyChanged(() => this.ApplicationModeInvertedAnalogCO6);
                this.InvokePropertyChanged(() => this.CO6ActionStatus);
                this.InvokePropertyChanged(() => this.CO6ModeHeating);
                this.InvokePropertyChanged(() => this.CO6ModeCooling);
                this.InvokePropertyChanged(() => this.CO6ModeShutOff);
                this.InvokePropertyChanged(() => this.CO6ModeExercising);
                this.InvokePropertyChanged(() => this.ActuatorModeNormal);
                this.InvokePropertyChanged(() => this.ActuatorModeCalibrate);
                this.InvokePropertyChanged(() => this.ActuatorModeFlush);
                this.InvokePropertyChanged(() => this.ActuatorModeDeAir);
                this.InvokePropertyChanged(() => this.ShowPowerEmmision);
                this.InvokePropertyChanged(() => this.ShowVoltageOrCurrentOutput);

                // Device alarms are key/value pairs of alarm name and active state.
                if (ValveModel.ValveMeasurements.Alarms != null)
                {
                    int count = ValveModel.ValveMeasurements.Alarms.Count;
                    // The ordered query is lazy. Each ElementAt call below enumerates the sorted
                    // sequence again up to index i.
                    var list = ValveModel.ValveMeasurements.Alarms.OrderBy(key => key.Key); //Added to ensure alarms are displayed in the same order

                    // A change in alarm count clears the list so it is rebuilt in sorted order.
                    // With an equal count, existing items are updated in place by name.
                    if (count != this.Alarms.Count)
                    {
                        lock (this.Alarms)
                        {
                            Alarms.Clear();
                        }
                    }
                    for (int i = 0; i < count; i++)
                    {
                        KeyValuePair<string, bool> alarm = list.ElementAt(i);

                        // Without a current WPF application no alarm is added or updated, although
                        // the loop still runs.
                        if (Application.Current != null)
                        {
                            // Invoke is synchronous, so the lambda reads i while the loop is still
                            // on that iteration. The C# for-loop variable is shared across
                            // iterations, so an asynchronous dispatch would let later iterations
                            // change the i seen by earlier lambdas.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                // Alarms are matched by name. A known alarm only has its Active
                                // flag updated, which keeps the existing item in its place.
                                AlarmItemViewModel item = Alarms.FirstOrDefault(a => a.Name == alarm.Key);

                                if (item != null)
                                {
                                    item.Active = alarm.Value;
                                }
                                else
                                {
                                    // The two numbers passed are i % 6 and i / 6. For example, the
                                    // eighth alarm (i = 7) gets 1 and 1, and the values wrap every
                                    // six alarms.
                                    Alarms.Add(new AlarmItemViewModel(alarm.Key, alarm.Value, i % 6, i / 6));
                                }
                            }));
                        }
                    }
                    this.InvokePropertyChanged(() => this.Alarms);
                }
                else
                {
                    // No alarm data replaces the list with a new empty collection through the
                    // private setter, which raises the Alarms notification.
                    this.Alarms = new ObservableCollection<AlarmItemViewModel>();
                }

                // Raised after the alarm list has been updated so that its value reflects the new
                // Active flags.
                this.InvokePropertyChanged(() => this.NoActiveAlarms);

                // Read from the device service's valve collection rather than from ValveModel.
                IsDeviceSelected = this._deviceService.Valves.SelectedValve != null;
            }
            else
            {
                // Without a selected valve, only this flag and IsBACnet change, and every other
                // displayed value keeps its last state.
                IsDeviceSelected = false;
            }

            // Clears the refreshing mark under the same lock, so later DataChanged events trigger
            // refreshes again.
            lock (_limiter)
            {
                _limiter.StopRefresh();
            }

            this._lastRefreshDuration = DateTime.Now - start;
        }

        /// <summary>
        /// Returns min, max and interval for a gauge unit: resistance gives 800, 10000, 1000;
        /// Fahrenheit gives 10, 250, 20; any other unit gives the Celsius values -10, 120, 10. Only
        /// T3GaugeParams calls it; the other gauge methods spell out the same numbers inline.
        /// </summary>
        private Tuple<double, double, double> SetMinMaxInterval(NovoConUnit unit)
        {
            if (unit == NovoConUnit.OhmRtd)
            {
                return new Tuple<double, double, double>(800, 10000, 1000);
            }
            if (unit == NovoConUnit.Fahrenheit)
            {
                return new Tuple<double, double, double>(10, 250, 20);
            }
            return new Tuple<double, double, double>(-10, 120, 10);
        }

        /// <summary>
        /// Chooses the T1 range from its unit, then splits it into four equal bands. Each band
        /// starts where the previous one ends.
        /// </summary>
        private void T1GaugeParams()
        {
            if (ValveModel.ValveMeasurements.T1Unit == NovoConUnit.OhmRtd)
            {
                this.T1MinValue = 800;
                this.T1MaxValue = 10000;
                this.T1Interval = 1000;
            }
            else if (ValveModel.ValveMeasurements.T1Unit == NovoConUnit.Fahrenheit)
            {
                this.T1MinValue = 10;
                this.T1MaxValue = 250;
                this.T1Interval = 20;
            }
            else
            {
                this.T1MinValue = -10;
                this.T1MaxValue = 120;
                this.T1Interval = 10;
            }

            // A quarter of the range. For Celsius, (120 - (-10)) / 4 = 32.5, giving bands
            // -10..22.5, 22.5..55, 55..87.5 and 87.5..120.
            double tDifference = ((T1MaxValue - T1MinValue) / 4);

            // The chain reads each end back through its property. A value dropped by a setter's
            // HasValue guard would therefore shift every later band.
            T1StartValue1 = T1MinValue;
            T1EndValue1 = T1MinValue + tDifference;

            T1StartValue2 = T1EndValue1;
            T1EndValue2 = T1EndValue1 + tDifference;

            T1StartValue3 = T1EndValue2;
            T1EndValue3 = T1EndValue2 + tDifference;

            T1StartValue4 = T1EndValue3;
            T1EndValue4 = T1EndValue3 + tDifference;
        }

        /// <summary>
        /// Same range choice and four-band split as T1GaugeParams, applied to T2. For resistance,
        /// 800..10000 splits by 2300 into bands ending at 3100, 5400, 7700 and 10000.
        /// </summary>
        private void T2GaugeParams()
        {
            if (ValveModel.ValveMeasurements.T2Unit == NovoConUnit.OhmRtd)
            {
                this.T2MinValue = 800;
                this.T2MaxValue = 10000;
                this.T2Interval = 1000;
            }
            else if (ValveModel.ValveMeasurements.T2Unit == NovoConUnit.Fahrenheit)
            {
                this.T2MinValue = 10;
                this.T2MaxValue = 250;
                this.T2Interval = 20;
            }
            else
            {
                this.T2MinValue = -10;
                this.T2MaxValue = 120;
                this.T2Interval = 10;
            }

            double tDifference = ((T2MaxValue - T2MinValue) / 4);

            T2StartValue1 = T2MinValue;
            T2EndValue1 = T2MinValue + tDifference;

            T2StartValue2 = T2EndValue1;
            T2EndValue2 = T2EndValue1 + tDifference;

            T2StartValue3 = T2EndValue2;
            T2EndValue3 = T2EndValue2 + tDifference;

            T2StartValue4 = T2EndValue3;
            T2EndValue4 = T2EndValue3 + tDifference;
        }

        /// <summary>
        /// Same band split as T1 and T2, but the range comes from SetMinMaxInterval for the T3
        /// unit.
        /// </summary>
        private void T3GaugeParams()
        {
            Tuple<double, double, double> param = SetMinMaxInterval(ValveModel.ValveMeasurements.T3Unit);

            this.T3MinValue = param.Item1;
            this.T3MaxValue = param.Item2;
            this.T3Interval = param.Item3;

            double tDifference = ((T3MaxValue - T3MinValue) / 4);

            T3StartValue1 = T3MinValue;
            T3EndValue1 = T3MinValue + tDifference;

            T3StartValue2 = T3EndValue1;
            T3EndValue2 = T3EndValue1 + tDifference;

            T3StartValue3 = T3EndValue2;
            T3EndValue3 = T3EndValue2 + tDifference;

            T3StartValue4 = T3EndValue3;
            T3EndValue4 = T3EndValue3 + tDifference;
        }

        /// <summary>
        /// Internal temperature has only Fahrenheit and Celsius ranges; any unit other than
        /// Fahrenheit uses -10..120.
        /// </summary>
        private void InternalTempGaugeParams()
        {
            if (ValveModel.ValveMeasurements.InternalTemperatureUnit == NovoConUnit.Fahrenheit)
            {
                this.TMinValue = 10;
                this.TMaxValue = 250;
                this.TInterval = 20;
            }
            else
            {
                this.TMinValue = -10;
                this.TMaxValue = 120;
                this.TInterval = 10;
            }

            // For Fahrenheit, (250 - 10) / 4 = 60, so the bands are 10..70, 70..130, 130..190 and
            // 190..250.
            double tDifference = ((TMaxValue - TMinValue) / 4);
            TStartValue1 = TMinValue;
            TEndValue1 = TMinValue + tDifference;

            TStartValue2 = TEndValue1;
            TEndValue2 = TEndValue1 + tDifference;

            TStartValue3 = TEndValue2;
            TEndValue3 = TEndValue2 + tDifference;

            TStartValue4 = TEndValue3;
            TEndValue4 = TEndValue3 + tDifference;
        }

        /// <summary>
        /// Refills the drop-downs first, so the CO6 status list matches the new valve before
        /// LoadMeasurementData reads CO6ActionStatus. It refreshes only while the ribbon's get-data
        /// option is enabled.
        /// </summary>
        private void OnSelectedValveItemChanged()
        {
            this.FillUnitDropDowns(_serviceLocator);

            if (Ribbon.ApplicationRibbonTabViewModel.Instance.IsGetDataEnabled)
            {
                // Runs the refresh synchronously on the UI dispatcher. Application.Current must be
                // non-null here, unlike in the alarm loop, which checks it.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { LoadMeasurementData(); }));
            }
        }

        private void ValveMeasurements_DataChanged(object sender, EventArgs e)
        {
            // Measurement changes raised while a refresh is running are ignored, so a refresh
            // cannot trigger itself. Other changes go through the same path as a selection change.
            if (!_limiter.IsRefreshing)
            {
                OnSelectedValveItemChanged();
            }
        }

        private void OnDataTransferStarted()
        {
            // Disables the grid while the device service transfers data.
            this.IsGridEnabled = false;
        }

        private void OnDataTransferEnded()
        {
            // Re-enables the grid once the transfer has ended.
            this.IsGridEnabled = true;
        }
    }
}
