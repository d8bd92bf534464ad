namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.Utilities.Logging;
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Class that models the data regarding configuration of a valve object
    /// </summary>
    public class ConfigurationModel : CommonDeviceSettingsModel, IDisposable
    {
        #region Fields
        /// <summary>
        /// The valve type
        /// </summary>
        private int _valveType;

        /// <summary>
        /// The device unique identifier
        /// </summary>
        private int _deviceID;

        /// <summary>
        /// The actuator speed
        /// </summary>
        private int _actuatorSpeed;

        /// <summary>
        /// The valve closing or opening time
        /// </summary>
        private int _valveClosingOrOpeningTime;

        /// <summary>
        /// The led control
        /// </summary>
        private int _ledControl;

        /// <summary>
        /// The name user defined valve
        /// </summary>
        private string _nameUserDefinedValve;

        /// <summary>
        /// The nominal flow user defined
        /// </summary>
        private double _nominalFlowUserDefined;

        /// <summary>
        /// The position user defined
        /// </summary>
        private double _userDefinedValvePosition;

        /// <summary>
        /// The maximum design flow user defined
        /// </summary>
        private double _maxDesignFlowUserDefined;

        /// <summary>
        /// The design flow unit
        /// </summary>
        private NovoConUnit _designFlowUnit;

        /// <summary>
        /// The design flow
        /// </summary>
        private double _designFlow;

        /// <summary>
        /// The heating design flow
        /// </summary>
        private double _heatingDesignFlow;

        /// <summary>
        /// The cooling design flow
        /// </summary>
        private double _coolingDesignFlow;

        /// <summary>
        /// The alpha value
        /// </summary>
        private double _alphaValue;

        /// <summary>
        /// The location description
        /// </summary>
        private string _locationDescription;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationModel" /> class and start timer for refreshing data.
        /// </summary>
        public ConfigurationModel()
        {
            _timer = new System.Windows.Threading.DispatcherTimer();
            // The timer is a DispatcherTimer, so its ticks run on the UI thread. The device work
            // is then moved off that thread in RefreshValues.
            _timer.Interval = TimeSpan.FromMilliseconds(5000);
            _timer.Tick += OnTimerTick;
            // The limiter timeout is the 5000 ms tick interval plus 10000 ms, so 15000 ms. This
            // gives a slow read time to finish before the limiter treats it as overdue.
            _limiter = new RefreshLimiter(_timer.Interval.TotalMilliseconds + 10000); //AV2: New timeout for reading a valve's values. 
        }
        #endregion

        #region Properties
        // IsRefreshing property returns if the Timer is running or not.
        protected bool IsRefreshing => _timer != null && _timer.IsEnabled;
        /// <summary>
        /// Gets or sets the type of the valve.
        /// </summary>
        /// <value>
        /// The type of the valve.
        /// </value>
        public int ValveType
        {
            get
            {
                return _valveType;
            }

            // Writes to the device first. On success the field is set and listeners are notified.
            // The field is assigned before the write, so a failed write still leaves the new value
            // shown, without a notification.
            set
            {
                if (_valveType == value)
                {
                    return;
                }

                _valveType = value;
                if (_valve.SetProperty(NovoConProperty.ValveType, value))
                {
                    _valveType = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public int DeviceID
        {
            get
            {
                return _deviceID;
            }

            // The address is sent to the device as uint. The field changes only when the write
            // succeeds, so a rejected address keeps the old value.
            set
            {
                if (_deviceID == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.DeviceAddress, (uint)value))
                {
                    _deviceID = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the actuator speed.
        /// </summary>
        /// <value>
        /// The actuator speed.
        /// </value>
        public int ActuatorSpeed
        {
            get
            {
                return _actuatorSpeed;
            }

            set
            {
                if (_actuatorSpeed == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.ActuatorSpeed, value))
                {
                    _actuatorSpeed = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the valve closing or opening time.
        /// </summary>
        /// <value>
        /// The valve closing or opening time.
        /// </value>
        public int ValveClosingOrOpeningTime
        {
            get
            {
                return _valveClosingOrOpeningTime;
            }

            // Both the write and the read use the RangeAbility property.
            set
            {
                if (_valveClosingOrOpeningTime == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.RangeAbility, value))
                {
                    _valveClosingOrOpeningTime = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the led control.
        /// </summary>
        /// <value>
        /// The led control.
        /// </value>
        public int LEDControl
        {
            get
            {
                return _ledControl;
            }

            set
            {
                if (_ledControl == value)
                {
                    return;
                }

                // The device write receives an int.
                if (_valve.SetProperty(NovoConProperty.LEDControl, (int)value))
                {
                    _ledControl = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name user defined valve.
        /// </summary>
        /// <value>
        /// The name user defined valve.
        /// </value>
        public string NameUserDefinedValve
        {
            get
            {
                return _nameUserDefinedValve;
            }

            set
            {
                if (_nameUserDefinedValve == value)
                {
                    return;
                }

                _nameUserDefinedValve = value;
                if (_valve.SetProperty(NovoConProperty.UserDefinedValveName, value))
                {
                    _nameUserDefinedValve = value;
                    NotifyDataChanged();
                }
            }
        }

        public double NominalFlowUserDefined
        {
            get
            {
                return _nominalFlowUserDefined;
            }

            // Like ValveType, the field is assigned before the device write. A failed write leaves
            // the entered value in place without raising a notification.
            set
            {
                // Exact double equality is used. After a read the value is rounded to 2 decimals,
                // so entering 1.234 over a stored 1.23 still writes.
                if (_nominalFlowUserDefined == value)
                {
                    return;
                }

                _nominalFlowUserDefined = value;
                if (_valve.SetProperty(NovoConProperty.UserDefinedNominalFlow, value))
                {
                    _nominalFlowUserDefined = value;
                    NotifyDataChanged();
                }
            }
        }

        public double ValvePositionUserDefined
        {
            get
            {
                return _userDefinedValvePosition;
            }

            set
            {
                if (_userDefinedValvePosition == value)
                {
                    return;
                }

                _userDefinedValvePosition = value;
                if (_valve.SetProperty(NovoConProperty.UserDefinedValvePosition, value))
                {
                    _userDefinedValvePosition = value;
                    NotifyDataChanged();
                }
            }
        }

        public double MaxDesignFlowUserDefined
        {
            get
            {
                return _maxDesignFlowUserDefined;
            }

            set
            {
                if (_maxDesignFlowUserDefined == value)
                {
                    return;
                }

                _maxDesignFlowUserDefined = value;
                if (_valve.SetProperty(NovoConProperty.UserDefinedMaxDesignFlow, value))
                {
                    _maxDesignFlowUserDefined = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// This is read-only here. It changes only when the model reads from the device.
        /// </summary>
        public NovoConUnit DesignFlowUnit { get => _designFlowUnit; }

        public double DesignFlow
        {
            get
            {
                return _designFlow;
            }

            set
            {
                if (_designFlow == value)
                {
                    return;
                }

                _designFlow = value;
                if (_valve.SetProperty(NovoConProperty.DesignFlow, value))
                {
                    _designFlow = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the heating design flow.
        /// </summary>
        /// <value>
        /// The heating design flow.
        /// </value>
        public double HeatingDesignFlow
        {
            get
            {
                return _heatingDesignFlow;
            }

            // The field changes only when the device accepts the value.
            set
            {
                if (_heatingDesignFlow == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.HeatingDesignFlow, value))
                {
                    _heatingDesignFlow = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the cooling design flow.
        /// </summary>
        /// <value>
        /// The cooling design flow.
        /// </value>
        public double CoolingDesignFlow
        {
            get
            {
                return _coolingDesignFlow;
            }

            set
            {
                if (_coolingDesignFlow == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.CoolingDesignFlow, value))
                {
                    _coolingDesignFlow = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the alpha value.
        /// </summary>
        /// <value>
        /// The alpha value.
        /// </value>
        public double AlphaValue
        {
            get
            {
                return _alphaValue;
            }

            set
            {
                if (_alphaValue == value)
                {
                    return;
                }

                if (_valve.SetProperty(NovoConProperty.AlphaValue, value))
                {
                    _alphaValue = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the location description.
        /// </summary>
        /// <value>
        /// The location description.
        /// </value>
        public string LocationDescription
        {
            get
            {
                return _locationDescription;
            }

            set
            {
                // A null or an empty string counts as different from a non-empty description, so
                // it is still written to the device.
                if (_locationDescription != value)
                {
                    if (_valve.SetProperty(NovoConProperty.LocationDescription, value))
                    {
                        _locationDescription = value;
                        NotifyDataChanged();
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method to call data refresh
        /// </summary>
        private void RefreshValues()
        {
            if (!IsRefreshing)
                return;
            if (Valve != null)
            {
                if (!_limiter.IsRefreshing)
                {
                    // The read runs on a thread-pool task so that the slow device round trips do
                    // not block the dispatcher thread. The task takes the token that Clean
                    // cancels; a cancel only stops a task that has not started yet.
                    Task.Run(() =>
                    {
                        // This is set before any reading starts, so AllValuesRead is false for the
                        // whole time fresh values are being fetched.
                        AllValuesRead = false; //AV2: Added to indicate that new values are being read from the valve.
                        DateTime lastRefreshDuration = DateTime.Now;
                        try
                        {
                            base.RefreshValues();
                            // The limiter is locked around start and stop because overlapping
                            // tasks and the tick check can touch it from different threads.
                            lock (_limiter)
                            {
                                _limiter.StartRefresh();
                            }

                            // Only the hybrid and the listed device kinds read these extra
                            // properties. Other kinds do not read them here.
                            if (IsHybridDevice)
                            {
                                Valve.RefreshProperty(NovoConProperty.HybridOutput, true);
                            }
                            else if (IsCO6Device || IsEnergyDevice || IsMediumDevice || IsLargeDevice) //CMT_0024
                            {
                                Valve.RefreshProperty(NovoConProperty.VDFlowLimitValue, true);
                                Valve.RefreshProperty(NovoConProperty.HeatingDesignFlow, true);
                                Valve.RefreshProperty(NovoConProperty.CoolingDesignFlow, true);
                            }

                            // Each call passes true, which asks the device for the value again.
                            // ReadFromInternal later reads the cached values with false.
                            Valve.RefreshProperty(NovoConProperty.MaximumDesignFlow, true);
                            Valve.RefreshProperty(NovoConProperty.ValveType, true);
                            Valve.RefreshProperty(NovoConProperty.ActuatorSpeed, true);
                            Valve.RefreshProperty(NovoConProperty.DesignFlowUnit, true);
                            Valve.RefreshProperty(NovoConProperty.DesignFlow, true);
                            Valve.RefreshProperty(NovoConProperty.UserDefinedNominalFlow, true);
                            Valve.RefreshProperty(NovoConProperty.UserDefinedValveName, true);
                            Valve.RefreshProperty(NovoConProperty.UserDefinedMaxDesignFlow, true);
                            Valve.RefreshProperty(NovoConProperty.UserDefinedValvePosition, true);
                            Valve.RefreshProperty(NovoConProperty.AlphaValue, true);
                            Valve.RefreshProperty(NovoConProperty.LEDControl, true);
                            Valve.RefreshProperty(NovoConProperty.RangeAbility, true);
                            AllValuesRead = true; //AV2: Added to indicate that new values are read from the valve.

                            //force update on UI - check UI for new values
                            Device_PropertyChanged(Valve, new System.ComponentModel.PropertyChangedEventArgs(""));

                            lock (_limiter)
                            {
                                // If a call above throws, this line is skipped and the limiter
                                // stays in the refreshing state. The catch does not stop it.
                                _limiter.StopRefresh();
                            }
                        }
                        catch (Exception ex)
                        {
                            var message = $"Cancelled! Message: {ex.Message}";
                        }
                        // This is measured on both the success path and the failure path. The
                        // value is used only in the overdue message below.
                        _lastRefreshDuration = DateTime.Now - lastRefreshDuration;
                    }, _tokenSource.Token);
                }
            }

            // This check runs on the calling thread right after the task is queued. It sees the
            // duration of an earlier read, not the read that was just started.
            if (_limiter.OverdueCounter > 0)
            {
                var onError = string.Format("Duration: {0}", _lastRefreshDuration);
            }
        }

        /// <summary>
        /// Reads all properties from the given device implementation.
        /// </summary>
        /// <param name="valve">The device.</param>
        /// <param name="token">Cancellation token</param>
        protected override void ReadFromInternal(IDevice valve, CancellationToken token)
        {
            if (valve == null)
                return;

            if (token.IsCancellationRequested)
                return;

            base.ReadFromInternal(valve, token);
            Logger.ToLog(string.Format(CultureInfo.CurrentCulture, "ReadFromInternal, device={0}", valve.Id), System.Diagnostics.TraceEventType.Verbose);

            if (token.IsCancellationRequested)
                return;
            
            try
            {
                    // Reads use false, which takes the values the refresh already fetched. Flows
                    // and alpha are rounded to 2 decimals, so 12.345 becomes 12.35 when shown
                    // (Math.Round uses banker's rounding at exact midpoints).
                    _valveType = valve.GetProperty<int>(NovoConProperty.ValveType, false);
                    _actuatorSpeed = valve.GetProperty<int>(NovoConProperty.ActuatorSpeed, false);
                    _valveClosingOrOpeningTime = valve.GetProperty<int>(NovoConProperty.RangeAbility, false);
                    _designFlowUnit = valve.GetProperty<NovoConUnit>(NovoConProperty.DesignFlowUnit, false);
                    _designFlow = Math.Round(valve.GetProperty<double>(NovoConProperty.DesignFlow, false), 2);
                    _nameUserDefinedValve = valve.GetProperty<string>(NovoConProperty.UserDefinedValveName, false);
                    _nominalFlowUserDefined = Math.Round(valve.GetProperty<double>(NovoConProperty.UserDefinedNominalFlow, false), 2);
                    _userDefinedValvePosition = Math.Round(valve.GetProperty<double>(NovoConProperty.UserDefinedValvePosition, false), 2);
                    _maxDesignFlowUserDefined = Math.Round(valve.GetProperty<double>(NovoConProperty.UserDefinedMaxDesignFlow, false), 2);
                    _alphaValue = Math.Round(valve.GetProperty<double>(NovoConProperty.AlphaValue, false), 2);
                    _locationDescription = valve.GetProperty<string>(NovoConProperty.LocationDescription, false);
                    _ledControl = valve.GetProperty<int>(NovoConProperty.LEDControl, false);
                    
                // The device address is read only for devices that are not Modbus. For Modbus
                // devices DeviceID keeps its earlier value.
                if (!valve.IsModbus) _deviceID = valve.GetProperty<int>(NovoConProperty.DeviceAddress, false);

                // Hybrid devices always show zero heating and cooling flow. Other kinds not in the
                // list keep their previous values.
                if (IsHybridDevice)
                {
                    _heatingDesignFlow = 0;
                    _coolingDesignFlow = 0;
                }
                else if (IsCO6Device || IsEnergyDevice || IsMediumDevice || IsLargeDevice) //CMT_0024
                {
                    _heatingDesignFlow = Math.Round(valve.GetProperty<double>(NovoConProperty.HeatingDesignFlow, false), 2);
                    _coolingDesignFlow = Math.Round(valve.GetProperty<double>(NovoConProperty.CoolingDesignFlow, false), 2);
                }

          }
            catch (Exception ex)
            {
                var message = $"Cancellation! Message: {ex.Message}";
            }
            // This still runs after an exception. Fields already read keep their new values and
            // the rest keep their old ones.
            NotifyDataChanged();
        }

        protected void OnTimerTick(object sender, EventArgs e)
        {
            RefreshValues();
        }

        /// <summary>
        /// Start timer method, called from all views
        /// </summary>
        public void StartRefreshing()
        {
            _tokenSource = new CancellationTokenSource();
            _timer.Start();
            RefreshValues();
        }

        /// <summary>
        /// Stop timer method, called from all views to keep resources open
        /// </summary>
        public void StopRefreshing()
        {
            // Stopping the timer does not cancel a read that is already running. It only stops new
            // ticks.
            _timer.Stop();
            AllValuesRead = false;
        }

        /// <summary>
        /// Cleans this instance. Removes event listeners.
        /// </summary>
        public override void Clean()
        {
            _tokenSource.Cancel();
            base.Clean();
        }

        public override void SetDevice(IDevice valve)
        {
            // After the base class takes the device, the fields are filled at once, before the
            // first timer tick.
            base.SetDevice(valve);
            ReadFromInternal(valve, _tokenSource.Token);
        }


        /// <summary>
        /// Device properties changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Device events are ignored while the timer is stopped, so a closed view does not
            // reread the device.
            if (!IsRefreshing)
                return;

            //AV2 - Dispatch the refresh data to UI thread
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, 
                new System.Action
                (() =>
                {
                    var device = sender as IDevice;

                    // Only events from the device this model represents are applied. Events from
                    // any other sender only write a log line.
                    if (device != null && device.Id.Equals(Id))
                    {
                        // BeginUpdate and EndUpdate bracket the reread of every field.
                        BeginUpdate();
                        ReadFromInternal(device, _tokenSource.Token);
                        EndUpdate();
                    }
                    else
                    {
                        Logger.ToLog("Property changed but sender is NOT a IDevice.");
                    }
                })
            );
        }
        #endregion
        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    base.Dispose();
                }

                disposedValue = true;
            }
        }

        #endregion
        protected System.Windows.Threading.DispatcherTimer _timer;
        private TimeSpan _lastRefreshDuration = new TimeSpan(0);

        private CancellationTokenSource _tokenSource = new CancellationTokenSource(); //CMT_0002: Token to cancel all ListViewItem refresh (in close form event close)

        private RefreshLimiter _limiter = null; //AV2 - New refresh Limiter

        private bool disposedValue = false; // To detect redundant calls
    }
}
