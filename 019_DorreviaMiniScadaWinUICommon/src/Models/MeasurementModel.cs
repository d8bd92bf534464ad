/*
 * Keeps a local copy of one device's measurements, units and heating and cooling settings,
 * refreshes that copy on a timer, and writes user edits through to the device. Each
 * DispatcherTimer tick calls RefreshValues. Unless the limiter marks a pass as already running, it
 * starts a background task that asks the device to refresh every property and then calls
 * Device_PropertyChanged. That handler moves onto the UI dispatcher and calls ReadFromInternal,
 * which copies the device's values into the backing fields by device kind and raises one change
 * notification. Setters of writable values send the value to the device first and keep it only if
 * that write succeeds. StartRefreshing must run before any timed refresh happens, and Clean
 * cancels the token that queued tasks and reads depend on.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    /// <summary>
    /// Model for the managed Device instance - measurements are in focus.
    /// </summary>
    public class MeasurementModel : CommonDeviceSettingsModel,
        IDisposable
    {
        #region Private Fields

        /// <summary>
        /// ReadFromInternal assigns these backing fields directly, not through the properties, so
        /// reading from the device never calls SetProperty to write values back and raises no
        /// per-property notifications.
        /// </summary>
        private int _actuatorMode;
        private double _flowRateFeedback;
        private double _maxActualFlowRate;
        private double _internalTemperature;
        private double _t1;
        private double _t2;
        private double _t3;

        /// <summary>
        /// Only the energy branch and the medium/large branch of ReadFromInternal read these
        /// cooling and heating fields, so hybrid and CO6 reads leave them as they were.
        /// </summary>
        private double _coolingDeltaT;
        private double _coolingEnergyCounter;
        private double _coolingMaxPower;
        private double _coolingT2;

        private double _heatingDeltaT;
        private double _heatingEnergyCounter;
        private double _heatingMaxPower;
        private double _heatingT2;

        private double _coolingDesignFlow;
        private double _heatingDesignFlow;

        private double _flowRateSetpoint;
        private double _voltageOrCurrentAnalogInput;
        private double _voltageOrCurrentOutput;
        private double _rectVoltageMeasuredByActuator;
        private double _powerEmission;

        /// <summary>
        /// On a hybrid device, each read sets the T1 to T3 units to Celcius and the power unit to
        /// Watt instead of reading them from the device.
        /// </summary>
        private NovoConUnit _flowRateSetpointUnit;
        private NovoConUnit _actualFlowRateUnit;
        private NovoConUnit _internalTemperatureUnit;
        private NovoConUnit _t1Unit;
        private NovoConUnit _t2Unit;
        private NovoConUnit _t3Unit;
        private NovoConUnit _powerUnit;

        private NovoConControlSignalType _analogControlUnit;

        /// <summary>
        /// The refresh task writes this time after each pass, even when the pass threw, and the
        /// overdue check in RefreshValues reads it.
        /// </summary>
        private TimeSpan _lastRefreshDuration = TimeSpan.Zero;

        private bool _hasAlarm;
        /// <summary>
        /// Maps each alarm name to its active flag, as returned by the device's GetAlarms.
        /// </summary>
        private IDictionary<String, Boolean> _alarms;

        /// <summary>
        /// This token stops refresh tasks that have not started yet and makes ReadFromInternal
        /// return early. Clean cancels it and StartRefreshing replaces it.
        /// </summary>
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// IsRefreshing reports whether this timer is enabled, so the timer also gates
        /// RefreshValues and Device_PropertyChanged, not only the ticks.
        /// </summary>
        protected DispatcherTimer _timer;
        /// <summary>
        /// Tracks whether a background refresh pass is in progress so that a tick does not start a
        /// second one. The refresh task locks it around its StartRefresh and StopRefresh calls.
        /// </summary>
        private RefreshLimiter _limiter;
        #endregion

        /// <summary>
        /// Sets up the refresh timer without starting it, so no refresh happens until
        /// StartRefreshing is called.
        /// </summary>
        public MeasurementModel()
            : base()
        {
            _timer = new DispatcherTimer();
            // The timer ticks every 5 seconds on the dispatcher of the thread that constructs the
            // model.
            _timer.Interval = TimeSpan.FromMilliseconds(5 * 1000);
            _timer.Tick += OnTimerTick;

            // The value is computed once: 5000 + 4 * 5000 = 25000 ms. Changing the timer interval
            // later does not change it.
            _limiter = new RefreshLimiter(_timer.Interval.TotalMilliseconds + 4 * 5000); // 4 * timertick;
        }

        #region Properties

        public Int32 ActuatorMode
        {
            get { return _actuatorMode; }
            set
            {
                // The write to the device comes first. If SetProperty returns false, the field
                // keeps its old value and no notification is raised.
                if (_actuatorMode != value)
                {
                    const NovoConProperty property = NovoConProperty.ActuatorMode;

                    if (_valve.SetProperty(property, value))
                    {
                        _actuatorMode = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the timer is null or stopped, and the refresh and property-change
        /// handlers then do nothing.
        /// </summary>
        protected bool IsRefreshing => _timer?.IsEnabled ?? false;

        public Double FlowRateFeedback
        {
            get { return _flowRateFeedback; }
            set
            {
                // This is a measured value: the setter only compares and stores it locally and
                // sends nothing to the device.
                if (_flowRateFeedback != value)
                {
                    _flowRateFeedback = value;
                    NotifyDataChanged();
                }
            }
        }

        public Double MaxActualFlowRate
        {
            get { return _maxActualFlowRate; }
            set
            {
                if (_maxActualFlowRate != value)
                {
                    _maxActualFlowRate = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// ReadFromInternal reads this after its device-kind branch, so every device kind gets it.
        /// </summary>
        public Double InternalTemperature
        {
            get { return _internalTemperature; }
            set
            {
                if (_internalTemperature != value)
                {
                    _internalTemperature = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// On hybrid devices, every ReadFromInternal resets T1, T2 and T3 to 0 rather than reading
        /// them.
        /// </summary>
        public Double T1
        {
            get { return _t1; }
            set
            {
                if (_t1 != value)
                {
                    _t1 = value;
                    NotifyDataChanged();
                }
            }
        }

        public Double T2
        {
            get { return _t2; }
            set
            {
                if (_t2 != value)
                {
                    _t2 = value;
                    NotifyDataChanged();
                }
            }
        }

        public Double T3
        {
            get { return _t3; }
            set
            {
                if (_t3 != value)
                {
                    _t3 = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// The setpoint goes to the device as a bare number. Its unit is the separate
        /// FlowRateSetpointUnit, and changing that unit does not rescale this value here.
        /// </summary>
        public double FlowRateSetpoint
        {
            get { return _flowRateSetpoint; }
            set
            {
                if (_flowRateSetpoint != value)
                {
                    const NovoConProperty property = NovoConProperty.FlowRateSetpoint;

                    if (_valve.SetProperty(property, value))
                    {
                        _flowRateSetpoint = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Filled from the device's AnalogInVoltOrAmp property. Unlike VoltageOrCurrentOutput, this
        /// setter only stores the value locally.
        /// </summary>
        public double VoltageOrCurrentAnalogInput
        {
            get { return _voltageOrCurrentAnalogInput; }
            set
            {
                if (_voltageOrCurrentAnalogInput != value)
                {
                    _voltageOrCurrentAnalogInput = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// A failed SetProperty leaves the old output value in place without a notification.
        /// </summary>
        public double VoltageOrCurrentOutput
        {
            get { return _voltageOrCurrentOutput; }
            set
            {
                if (_voltageOrCurrentOutput != value)
                {
                    const NovoConProperty property = NovoConProperty.VoltageOrCurrentOutput;

                    if (_valve.SetProperty(property, value))
                    {
                        _voltageOrCurrentOutput = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double RectVoltageMeasuredByActuator
        {
            get { return _rectVoltageMeasuredByActuator; }
            set
            {
                if (_rectVoltageMeasuredByActuator != value)
                {
                    _rectVoltageMeasuredByActuator = value;
                    NotifyDataChanged();
                }
            }
        }
        /// <summary>
        /// Zeroed on hybrid devices at every read, and stored locally only.
        /// </summary>
        public double PowerEmission
        {
            get { return _powerEmission; }
            set
            {
                if (_powerEmission != value)
                {
                    _powerEmission = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// The setter tries the device write for any device kind, even though only energy, medium
        /// and large devices refresh and read this value.
        /// </summary>
        public double CoolingDeltaT
        {
            get { return _coolingDeltaT; }
            set
            {
                if (_coolingDeltaT != value)
                {
                    const NovoConProperty property = NovoConProperty.CoolingDeltaT;

                    if (_valve.SetProperty(property, value))
                    {
                        _coolingDeltaT = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// The counter value goes to the device as given. A false result from SetProperty leaves
        /// the local counter unchanged.
        /// </summary>
        public double CoolingEnergyCounter
        {
            get { return _coolingEnergyCounter; }
            set
            {
                if (_coolingEnergyCounter != value)
                {
                    const NovoConProperty property = NovoConProperty.CoolingEnergyCounter;

                    if (_valve.SetProperty(property, value))
                    {
                        _coolingEnergyCounter = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double CoolingMaxPower
        {
            get { return _coolingMaxPower; }
            set
            {
                if (_coolingMaxPower != value)
                {
                    const NovoConProperty property = NovoConProperty.CoolingMaxPower;

                    if (_valve.SetProperty(property, value))
                    {
                        _coolingMaxPower = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double CoolingT2
        {
            get { return _coolingT2; }
            set
            {
                if (_coolingT2 != value)
                {
                    const NovoConProperty propert = NovoConProperty.CoolingT2;

                    if (_valve.SetProperty(propert, value))
                    {
                        _coolingT2 = value;
                        NotifyDataChanged();
                    }
                }
            }
        }
        /// <summary>
        /// RefreshValues refreshes this for every device kind near the start of a pass, but
        /// ReadFromInternal reads it back only in the energy and medium/large branches.
        /// </summary>
        public double CoolingDesignFlow
        {
            get { return _coolingDesignFlow; }
            set
            {
                if (_coolingDesignFlow != value)
                {
                    const NovoConProperty property = NovoConProperty.CoolingDesignFlow;

                    if (_valve.SetProperty(property, value))
                    {
                        _coolingDesignFlow = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double HeatingDeltaT
        {
            get { return _heatingDeltaT; }
            set
            {
                if (_heatingDeltaT != value)
                {
                    const NovoConProperty property = NovoConProperty.HeatingDeltaT;

                    if (_valve.SetProperty(property, value))
                    {
                        _heatingDeltaT = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double HeatingEnergyCounter
        {
            get { return _heatingEnergyCounter; }
            set
            {
                if (_heatingEnergyCounter != value)
                {
                    const NovoConProperty property = NovoConProperty.HeatingEnergyCounter;

                    if (_valve.SetProperty(property, value))
                    {
                        _heatingEnergyCounter = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double HeatingMaxPower
        {
            get { return _heatingMaxPower; }
            set
            {
                if (_heatingMaxPower != value)
                {
                    const NovoConProperty property = NovoConProperty.HeatingMaxPower;

                    if (_valve.SetProperty(property, value))
                    {
                        _heatingMaxPower = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public double HeatingT2
        {
            get { return _heatingT2; }
            set
            {
                if (_heatingT2 != value)
                {
                    const NovoConProperty property = NovoConProperty.HeatingT2;

                    if (_valve.SetProperty(property, value))
                    {
                        _heatingT2 = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Like CoolingDesignFlow, this is read back only for energy, medium and large devices,
        /// although every pass requests a refresh of it.
        /// </summary>
        public double HeatingDesignFlow
        {
            get { return _heatingDesignFlow; }
            set
            {
                if (_heatingDesignFlow != value)
                {
                    const NovoConProperty property = NovoConProperty.HeatingDesignFlow;

                    if (_valve.SetProperty(property, value))
                    {
                        _heatingDesignFlow = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// ReadFromInternal derives this from Alarms. Setting it by hand changes neither Alarms nor
        /// the device.
        /// </summary>
        public bool HasAlarm
        {
            get { return _hasAlarm; }
            set
            {
                if (_hasAlarm != value)
                {
                    _hasAlarm = value;
                    NotifyDataChanged();
                }
            }
        }

        public IDictionary<String, Boolean> Alarms
        {
            get { return _alarms; }
            set
            {
                // The comparison is by reference, so assigning the same dictionary again after
                // changing its contents raises no notification.
                if (!ReferenceEquals(_alarms, value))
                {
                    _alarms = value;
                    NotifyDataChanged();
                }
            }
        }

        public NovoConUnit FlowRateSetpointUnit
        {
            get { return _flowRateSetpointUnit; }
            set
            {
                if (_flowRateSetpointUnit != value)
                {
                    const NovoConProperty property = NovoConProperty.FlowRateSetpointUnit;

                    if (_valve.SetProperty(property, value))
                    {
                        _flowRateSetpointUnit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public NovoConUnit ActualFlowRateUnit
        {
            get { return _actualFlowRateUnit; }
            set
            {
                if (_actualFlowRateUnit != value)
                {
                    // Hybrid devices write through their own property id, and energy, medium and
                    // large devices share the common one. Any other kind drops the value with no
                    // write and no notification.
                    if (IsHybridDevice)
                    {
                        const NovoConProperty property = NovoConProperty.ActualFlowRateUnit_Hybrid;

                        if (_valve.SetProperty(property, value))
                        {
                            _actualFlowRateUnit = value;
                            NotifyDataChanged();
                        }
                    }
                    else if (IsEnergyDevice || IsMediumDevice || IsLargeDevice)
                    {
                        const NovoConProperty property = NovoConProperty.ActualFlowRateUnit;

                        if (_valve.SetProperty(property, value))
                        {
                            _actualFlowRateUnit = value;
                            NotifyDataChanged();
                        }
                    }
                }
            }
        }

        public NovoConUnit InternalTemperatureUnit
        {
            get { return _internalTemperatureUnit; }
            set
            {
                if (_internalTemperatureUnit != value)
                {
                    const NovoConProperty property = NovoConProperty.InternalTemperatureUnit;

                    if (_valve.SetProperty(property, value))
                    {
                        _internalTemperatureUnit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// On a hybrid device, the next read overwrites T1Unit, T2Unit and T3Unit with Celcius, so
        /// a value set here does not survive that read.
        /// </summary>
        public NovoConUnit T1Unit
        {
            get { return _t1Unit; }
            set
            {
                if (_t1Unit != value)
                {
                    const NovoConProperty property = NovoConProperty.T1Unit;

                    if (_valve.SetProperty(property, value))
                    {
                        _t1Unit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public NovoConUnit T2Unit
        {
            get { return _t2Unit; }
            set
            {
                if (_t2Unit != value)
                {
                    const NovoConProperty property = NovoConProperty.T2Unit;

                    if (_valve.SetProperty(property, value))
                    {
                        _t2Unit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public NovoConUnit T3Unit
        {
            get { return _t3Unit; }
            set
            {
                if (_t3Unit != value)
                {
                    const NovoConProperty property = NovoConProperty.T3Unit;

                    if (_valve.SetProperty(property, value))
                    {
                        _t3Unit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// On hybrid devices the next read resets this to Watt, whatever was set here.
        /// </summary>
        public NovoConUnit PowerUnit
        {
            get { return _powerUnit; }
            set
            {
                if (_powerUnit != value)
                {
                    const NovoConProperty property = NovoConProperty.PowerUnit;

                    if (_valve.SetProperty(property, value))
                    {
                        _powerUnit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        public NovoConControlSignalType AnalogControlUnit
        {
            get { return _analogControlUnit; }
            set
            {
                if (_analogControlUnit != value)
                {
                    // This value is stored on the device as its ControlSignalType property.
                    const NovoConProperty property = NovoConProperty.ControlSignalType;

                    if (_valve.SetProperty(property, value))
                    {
                        _analogControlUnit = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Starts one refresh pass. The device refreshes each property, and the closing
        /// Device_PropertyChanged call reads the results back into this model on the UI thread.
        /// </summary>
        private void RefreshValues()
        {
            // Returns at once unless the timer is enabled, which is why StartRefreshing enables
            // the timer before calling this method.
            if (!IsRefreshing)
                return;

            DateTime startTime;

            // If Valve is null or the limiter still marks a pass as running, this tick starts
            // nothing and the next tick tries again.
            if (Valve != null && _limiter.IsRefreshing == false)
            {
                // The device calls run on a pool thread so the dispatcher thread is not held.
                // Because of the token, a task that has not started when Clean cancels does not
                // run.
                Task.Run(() =>
                {
                    // Cleared before any request, so AllValuesRead stays false until this pass has
                    // refreshed the whole list.
                    AllValuesRead = false;
                    startTime = DateTime.Now;

                    try
                    {
                        // The base class refreshes its own values before the limiter marks this
                        // pass as started.
                        base.RefreshValues();

                        lock (_limiter)
                            _limiter.StartRefresh();

                        // These requests only ask the device to refresh. This model sees the
                        // results in the single read triggered at the end of the pass.
                        Valve.RefreshProperty(NovoConProperty.T1, true);
                        Valve.RefreshProperty(NovoConProperty.T2, true);
                        Valve.RefreshProperty(NovoConProperty.T3, true);

                        Valve.RefreshProperty(NovoConProperty.AnalogInVoltOrAmp, true);
                        Valve.RefreshProperty(NovoConProperty.VoltageOrCurrentOutput, true);

                        Valve.RefreshProperty(NovoConProperty.HeatingDesignFlow, true);
                        Valve.RefreshProperty(NovoConProperty.CoolingDesignFlow, true);

                        Valve.RefreshProperty(NovoConProperty.ActualPosition, true);
                        Valve.RefreshProperty(NovoConProperty.ActuatorMode, true);

                        Valve.RefreshProperty(NovoConProperty.T1Unit, true);
                        Valve.RefreshProperty(NovoConProperty.T2Unit, true);
                        Valve.RefreshProperty(NovoConProperty.T3Unit, true);
                        Valve.RefreshProperty(NovoConProperty.PowerUnit, true);


                        Valve.RefreshProperty(NovoConProperty.PowerEmission, true);

                        Valve.RefreshProperty(NovoConProperty.FlowRateSetpoint, true);
                        Valve.RefreshProperty(NovoConProperty.FlowRateSetpointUnit, true);

                        Valve.RefreshProperty(NovoConProperty.FlowRateFeedback, true);
                        Valve.RefreshProperty(NovoConProperty.MaxActualFlowRate, true);

                        Valve.RefreshProperty(NovoConProperty.InternalTemperature, true);
                        Valve.RefreshProperty(NovoConProperty.RectVoltageMeasuredByActuator, true);
                        Valve.RefreshProperty(NovoConProperty.InternalTemperatureUnit, true);

                        Valve.RefreshProperty(NovoConProperty.ControlSignalType, true);

                        // Only these device kinds have cooling and heating values, matching the
                        // ReadFromInternal branches that read them.
                        if (IsEnergyDevice || IsMediumDevice || IsLargeDevice)
                        {
                            Valve.RefreshProperty(NovoConProperty.CoolingDeltaT, true);
                            Valve.RefreshProperty(NovoConProperty.CoolingEnergyCounter, true);
                            Valve.RefreshProperty(NovoConProperty.CoolingMaxPower, true);
                            Valve.RefreshProperty(NovoConProperty.CoolingT2, true);
                            Valve.RefreshProperty(NovoConProperty.CoolingDesignFlow, true);

                            Valve.RefreshProperty(NovoConProperty.HeatingDeltaT, true);
                            Valve.RefreshProperty(NovoConProperty.HeatingEnergyCounter, true);
                            Valve.RefreshProperty(NovoConProperty.HeatingMaxPower, true);
                            Valve.RefreshProperty(NovoConProperty.HeatingT2, true);
                            Valve.RefreshProperty(NovoConProperty.HeatingDesignFlow, true);
                        }

                        // Reached only if every refresh call above returned without throwing.
                        AllValuesRead = true;

                        // The empty property name stands for all properties. This call drives one
                        // full ReadFromInternal on the UI thread and blocks until that read is
                        // done.
                        Device_PropertyChanged(Valve, new System.ComponentModel.PropertyChangedEventArgs(String.Empty));

                        // Marks the pass as finished so that a later tick may start the next one.
                        lock (_limiter)
                            _limiter.StopRefresh();
                    }
                    catch (Exception ex)
                    {
                        String message = $"Cancelled! Message: {ex.Message}";
                    }

                    // Measured even after an exception. For example, a pass that starts at 12.0 s
                    // and ends at 15.5 s by the clock records 00:00:03.5.
                    _lastRefreshDuration = (DateTime.Now - startTime);

                }, _tokenSource.Token);
            }

            // Read on the calling thread right after the task is scheduled, so it reflects earlier
            // passes, not the one just started.
            if (_limiter.OverdueCounter > 0)
            {
                String message = $"Duration: {_lastRefreshDuration}";
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread at every 5-second tick.
        /// </summary>
        protected void OnTimerTick(object sender, EventArgs e)
        {
            RefreshValues();
        }

        /// <summary>
        /// Copies the device's current values into the backing fields according to its kind and
        /// raises one NotifyDataChanged. SetDevice calls it directly, and Device_PropertyChanged
        /// calls it through the dispatcher.
        /// </summary>
        protected override void ReadFromInternal(IDevice valve, CancellationToken token)
        {
            // A null device returns before any field changes or notification.
            if (valve == null)
                return;

            // The token is checked before and after the base read, so cancelling stops the work
            // before the long run of GetProperty calls.
            if (token.IsCancellationRequested)
                return;

            base.ReadFromInternal(valve, token);

            Logger.ToLog(String.Format(CultureInfo.CurrentCulture, "ReadFromInternal, device={0}", valve.Id), TraceEventType.Verbose);

            if (token.IsCancellationRequested)
                return;

            try
            {
                // The kinds are tested in this order, so a device reporting more than one kind
                // takes the first branch that matches.
                if(IsHybridDevice)
                {
                    // Hybrid devices skip the temperature, analog, power and mode reads. These
                    // fields are zeroed, the units are fixed, and only the flow rate unit is read,
                    // through the hybrid property id.
                    _t1 = 0;
                    _t2 = 0;
                    _t3 = 0;
                    _voltageOrCurrentAnalogInput = 0;
                    _voltageOrCurrentOutput = 0;
                    _powerEmission = 0;
                    _actuatorMode = 0;
                    _t1Unit = NovoConUnit.Celcius;
                    _t2Unit = NovoConUnit.Celcius;
                    _t3Unit = NovoConUnit.Celcius;
                    _powerUnit = NovoConUnit.Watt;
                    _actualFlowRateUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.ActualFlowRateUnit_Hybrid);
                }
                else if (IsCO6Device)
                {
                    _t1 = valve.GetProperty<Double>(NovoConProperty.T1);
                    _t2 = valve.GetProperty<Double>(NovoConProperty.T2);
                    _t3 = valve.GetProperty<Double>(NovoConProperty.T3);

                    // Only this branch checks the token partway through, after the three
                    // temperatures.
                    if (token.IsCancellationRequested)
                        return;

                    _voltageOrCurrentAnalogInput = valve.GetProperty<Double>(NovoConProperty.AnalogInVoltOrAmp);
                    _voltageOrCurrentOutput = valve.GetProperty<Double>(NovoConProperty.VoltageOrCurrentOutput);
                    _powerEmission = valve.GetProperty<Double>(NovoConProperty.PowerEmission);
                    _actuatorMode = valve.GetProperty<Int32>(NovoConProperty.ActuatorMode);

                    _t1Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T1Unit);
                    _t2Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T2Unit);
                    _t3Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T3Unit);
                    _powerUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.PowerUnit);

                    _actualFlowRateUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.ActualFlowRateUnit);
                }
                else if (IsEnergyDevice)
                {
                    _t1 = valve.GetProperty<Double>(NovoConProperty.T1);
                    _t2 = valve.GetProperty<Double>(NovoConProperty.T2);
                    _t3 = valve.GetProperty<Double>(NovoConProperty.T3);

                    _voltageOrCurrentAnalogInput = valve.GetProperty<Double>(NovoConProperty.AnalogInVoltOrAmp);
                    _voltageOrCurrentOutput = valve.GetProperty<Double>(NovoConProperty.VoltageOrCurrentOutput);
                    _powerEmission = valve.GetProperty<Double>(NovoConProperty.PowerEmission);
                    _actuatorMode = valve.GetProperty<Int32>(NovoConProperty.ActuatorMode);

                    _t1Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T1Unit);
                    _t2Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T2Unit);
                    _t3Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T3Unit);
                    _powerUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.PowerUnit);

                    _actualFlowRateUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.ActualFlowRateUnit);

                    // Besides the medium/large branch, only this branch fills the cooling and
                    // heating fields.
                    _coolingDeltaT = valve.GetProperty<Double>(NovoConProperty.CoolingDeltaT);
                    _coolingEnergyCounter = valve.GetProperty<Double>(NovoConProperty.CoolingEnergyCounter);
                    _coolingMaxPower = valve.GetProperty<Double>(NovoConProperty.CoolingMaxPower);
                    _coolingT2 = valve.GetProperty<Double>(NovoConProperty.CoolingT2);
                    _coolingDesignFlow = valve.GetProperty<Double>(NovoConProperty.CoolingDesignFlow);

                    _heatingDeltaT = valve.GetProperty<Double>(NovoConProperty.HeatingDeltaT);
                    _heatingEnergyCounter = valve.GetProperty<Double>(NovoConProperty.HeatingEnergyCounter);
                    _heatingMaxPower = valve.GetProperty<Double>(NovoConProperty.HeatingMaxPower);
                    _heatingT2 = valve.GetProperty<Double>(NovoConProperty.HeatingT2);
                    _heatingDesignFlow = valve.GetProperty<Double>(NovoConProperty.HeatingDesignFlow);
                }
                else if (IsMediumDevice || IsLargeDevice)
                {
                    _t1 = valve.GetProperty<Double>(NovoConProperty.T1);
                    _t2 = valve.GetProperty<Double>(NovoConProperty.T2);
                    _t3 = valve.GetProperty<Double>(NovoConProperty.T3);

                    _voltageOrCurrentAnalogInput = valve.GetProperty<Double>(NovoConProperty.AnalogInVoltOrAmp);
                    _voltageOrCurrentOutput = valve.GetProperty<Double>(NovoConProperty.VoltageOrCurrentOutput);
                    _powerEmission = valve.GetProperty<Double>(NovoConProperty.PowerEmission);
                    _actuatorMode = valve.GetProperty<Int32>(NovoConProperty.ActuatorMode);

                    _t1Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T1Unit);
                    _t2Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T2Unit);
                    _t3Unit = valve.GetProperty<NovoConUnit>(NovoConProperty.T3Unit);
                    _powerUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.PowerUnit);
                    _actualFlowRateUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.ActualFlowRateUnit);

                    _coolingDeltaT = valve.GetProperty<Double>(NovoConProperty.CoolingDeltaT);
                    _coolingEnergyCounter = valve.GetProperty<Double>(NovoConProperty.CoolingEnergyCounter);
                    _coolingMaxPower = valve.GetProperty<Double>(NovoConProperty.CoolingMaxPower);
                    _coolingT2 = valve.GetProperty<Double>(NovoConProperty.CoolingT2);
                    _coolingDesignFlow = valve.GetProperty<Double>(NovoConProperty.CoolingDesignFlow);

                    _heatingDeltaT = valve.GetProperty<Double>(NovoConProperty.HeatingDeltaT);
                    _heatingEnergyCounter = valve.GetProperty<Double>(NovoConProperty.HeatingEnergyCounter);
                    _heatingMaxPower = valve.GetProperty<Double>(NovoConProperty.HeatingMaxPower);
                    _heatingT2 = valve.GetProperty<Double>(NovoConProperty.HeatingT2);
                    _heatingDesignFlow = valve.GetProperty<Double>(NovoConProperty.HeatingDesignFlow);

                }

                // These values are read for every device kind, after the kind-specific branch.
                _flowRateFeedback = valve.GetProperty<Double>(NovoConProperty.FlowRateFeedback);
                _maxActualFlowRate = valve.GetProperty<Double>(NovoConProperty.MaxActualFlowRate);

                _internalTemperature = valve.GetProperty<Double>(NovoConProperty.InternalTemperature);
                _internalTemperatureUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.InternalTemperatureUnit);

                _rectVoltageMeasuredByActuator = valve.GetProperty<Double>(NovoConProperty.RectVoltageMeasuredByActuator);

                _flowRateSetpoint = valve.GetProperty<Double>(NovoConProperty.FlowRateSetpoint);
                _flowRateSetpointUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.FlowRateSetpointUnit);
                _analogControlUnit = valve.GetProperty<NovoConControlSignalType>(NovoConProperty.ControlSignalType);

                // HasAlarm is true when any entry is true. A null dictionary, or one with no true
                // entry, gives false.
                _alarms = valve.GetAlarms();
                _hasAlarm = _alarms?.Any(i => i.Value) ?? false;
            }
            catch (Exception ex)
            {
                // If a read throws, the fields assigned before it keep their new values and the
                // notification below still runs.
                var message = $"Cancellation! Message: {ex.Message}";
            }

            // One notification covers the whole read, because the fields were set directly rather
            // than through the setters.
            NotifyDataChanged();
        }

        protected override void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events that arrive after StopRefreshing are ignored, so a pass that is still running
            // cannot update the model once refreshing has stopped.
            if (!IsRefreshing)
                return;

            // Invoke is synchronous, so the refresh task waits here until the read has finished on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IDevice valve = sender as IDevice;

                // Only events from the device whose Id matches this model lead to a read. Any
                // other sender, including one that is not an IDevice, is logged and ignored.
                if (valve != null && valve.Id.Equals(this.Id))
                {
                    // BeginUpdate and EndUpdate bracket the read. It uses the current token, so a
                    // source that Clean has cancelled makes the read return early.
                    BeginUpdate();
                    ReadFromInternal(valve, _tokenSource.Token);
                    EndUpdate();
                }
                else
                {
                    Logger.ToLog("Property changed but sender is NOT a IDevice.");
                }
            }));
        }

        public Interfaces.ActuatorMode GetActuatorMode()
        {
            // A stored number with no matching enum member is still cast and returned without
            // error.
            return (Interfaces.ActuatorMode)ActuatorMode;
        }

        public int GetCO6Mode()
        {
            return CO6Mode;
        }

        /// <summary>
        /// The slider's position, from 0 to 100, for a flow rate in the actual flow rate unit: a
        /// percentage as it is, a flow as its share of the maximum actual flow rate, and 0 while
        /// that maximum is unknown.
        /// </summary>
        public double GetActualFlowRateSlider(double flowRateFeedback)
        {
            if (ActualFlowRateUnit == NovoConUnit.Percent)
            {
                return flowRateFeedback;
            }

            // For example, a feedback of 120 with a maximum of 400 gives 30. A Percent feedback of
            // 45 is returned as 45, and a maximum of 0 gives 0.
            return MaxActualFlowRate > 0 ? flowRateFeedback / MaxActualFlowRate * 100 : 0;
        }

        public void StartRefreshing()
        {
            // A fresh source is needed because a source cancelled by Clean stays cancelled, and
            // reusing it would skip every task and every read.
            _tokenSource = new CancellationTokenSource();
            // The timer must be enabled first because RefreshValues returns at once otherwise. The
            // direct call starts the first pass now instead of after the first 5-second tick.
            _timer.Start();

            RefreshValues();
        }

        public void StopRefreshing()
        {
            // Stopping the timer does not cancel a pass that is already running. When that pass
            // calls Device_PropertyChanged, IsRefreshing is false and the result is discarded.
            _timer.Stop();
            // Marks the stored values as no longer current.
            AllValuesRead = false;
        }

        public override void SetDevice(IDevice valve)
        {
            base.SetDevice(valve);

            // The model is filled as soon as the base has taken the device, before refreshing
            // starts. If Clean has already cancelled the token, this read returns empty-handed
            // until StartRefreshing replaces the source.
            ReadFromInternal(valve, _tokenSource.Token);
        }

        public override void Clean()
        {
            // Cancelling first keeps queued refresh tasks from running and makes a read in
            // progress return at its next token check. The timer is left as it is.
            _tokenSource?.Cancel();

            // Empties the dictionary that the last read stored; HasAlarm keeps its last value.
            _alarms?.Clear();

            base.Clean();
        }

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            // disposedValue turns any call after the first into a no-op.
            if (!disposedValue)
            {
                // Only the disposing path runs Clean and the base Dispose. A call with false only
                // marks the object as disposed.
                if (disposing)
                {
                    Clean();

                    base.Dispose(disposing);
                }

                disposedValue = true;
            }
        }

        private bool disposedValue = false;

        /// <summary>
        /// The public entry point, which always takes the disposing path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
