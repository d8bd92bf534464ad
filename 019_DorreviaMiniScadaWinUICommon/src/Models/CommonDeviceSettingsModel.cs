/*
 * Holds a device's operation settings for a settings panel and keeps them in step with a connected
 * IDevice. SetDevice attaches the device and subscribes the abstract Device_PropertyChanged
 * handler. ReadFromInternal then sorts the device into one of five kinds by model and version, and
 * copies its mode, energy and C06 values into fields without raising DataChanged. The public
 * setters write a value to the device first and keep it locally only when SetProperty reports
 * success, then raise DataChanged through the base class. The kind flags decide which device
 * property each setter writes and which ones RefreshValues re-reads on a background task.
 */
namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    #region Using Directives

    using System;
    using System.Threading.Tasks;
    using System.Windows.Media.Media3D;
    using Dorrevia.MiniScada.Entities.ValveConfiguration;
    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.Utilities.Logging;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
    using DeviceApplicationMode = Dorrevia.MiniScada.Interface.ApplicationMode;
    using SelectedApplicationMode = Dorrevia.MiniScada.WinUI.Common.Interfaces.ApplicationMode;

    #endregion

    /// <summary>
    /// Derived classes supply Device_PropertyChanged and call ReadFromInternal and RefreshValues.
    /// ReadFromInternal leaves at most one kind flag true. If several are set through the public
    /// setters, ApplicationMode, EnergyManagement and RefreshValues all test hybrid first.
    /// </summary>
    public abstract class CommonDeviceSettingsModel : DeviceModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Reference to main device.
        /// </summary>
        protected IDevice _valve;
        /// <summary>
        /// Raw mode number as held by the device: for hybrid devices it comes from ModeType, for
        /// the other kinds from Mode.
        /// </summary>
        private int _applicationMode;
        private bool _isHybridDevice;
        private bool _isCO6Device;
        private bool _isEnergyDevice;
        private bool _isMediumDevice;
        private bool _isLargeDevice;
        private int _deviceVersion;
        private string _version;
        private string _model;
        /// <summary>
        /// Both start at 1, the value that the EnergyManagement and EnergyCounterActivation setters
        /// force on hybrid and CO6 devices; ReadFromInternal reads real values only for energy,
        /// medium and large devices.
        /// </summary>
        private int _energyManagement = 1;
        private int _energyCounterActivation = 1;
        /// <summary>
        /// Because it is protected, derived classes can change it without the device write that the
        /// CO6Mode setter performs.
        /// </summary>
        protected int _cO6Mode = 0x00;

        private bool disposedValue = false; // To detect redundant calls

        #endregion

        #region Methods

        public CommonDeviceSettingsModel() { }

        /// <summary>
        /// The Valve setter subscribes this to the current device's PropertyChanged and removes it
        /// when the device is replaced.
        /// </summary>
        protected abstract void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);

        public int CO6Mode
        {
            get { return _cO6Mode; }
            set
            {
                // An equal value is ignored. Otherwise the value is sent as C06Mode; when
                // SetProperty returns false, the field keeps the old value and no DataChanged
                // fires. With no device set, _valve is null and the call throws
                // NullReferenceException.
                if (_cO6Mode != value)
                {
                    if (_valve.SetProperty(NovoConProperty.C06Mode, value))
                    {
                        _cO6Mode = value;
                        NotifyDataChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets Valve.
        /// </summary>
        /// <value>The valve.</value>
        protected IDevice Valve
        {
            get
            {
                return _valve;
            }

            set
            {
                // Detaching before the swap stops a replaced device from calling
                // Device_PropertyChanged. Assigning the same device again detaches it and then
                // reattaches it, so it stays subscribed only once.
                if (_valve != null)
                {
                    _valve.PropertyChanged -= Device_PropertyChanged;
                }

                _valve = value;

                if (_valve != null)
                {
                    _valve.PropertyChanged += Device_PropertyChanged;
                }
            }
        }

        protected int Id { get; set; }
        
        /// <summary>
        /// SetDevice resets this to false; nothing in this class sets it to true.
        /// </summary>
        public bool AllValuesRead { get; set; }

        public int ApplicationMode
        {
            get
            {
                return _applicationMode;
            }

            set
            {
                // Hybrid devices take the number as ModeType, and the other four kinds take it as
                // Mode. For example, setting 2 on a medium device calls SetProperty(Mode, 2); on
                // true it stores 2 and raises DataChanged. With no kind flag true, nothing is
                // written and the stored value stays.
                if (_applicationMode != value)
                {
                    if (IsHybridDevice)
                    {
                        if (_valve.SetProperty(NovoConProperty.ModeType, value))
                        {
                            _applicationMode = value;
                            NotifyDataChanged();
                        }
                    }
                    else if (IsCO6Device || IsEnergyDevice || IsMediumDevice || IsLargeDevice)
                    {
                        if (_valve.SetProperty(NovoConProperty.Mode, value))
                        {
                            _applicationMode = value;
                            NotifyDataChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mode that the operation tab shows as selected. Hybrid devices number the two modes
        /// they have as the tab does; the other kinds number each mode one step further, so their
        /// DigitalHeatingShutOff reads as Analog and their InvertedDigitalCO6 as DigitalCO6. Null
        /// when the stored number stands for none of the tab's modes.
        /// </summary>
        public SelectedApplicationMode? GetSelectedApplicationMode()
        {
            // The raw number is cast without a range check, so a value outside the enum still
            // converts and falls through to null.
            DeviceApplicationMode mode = (DeviceApplicationMode)_applicationMode;

            if (IsHybridDevice)
            {
                switch (mode)
                {
                    case DeviceApplicationMode.Analog:
                        return SelectedApplicationMode.Analog;
                    case DeviceApplicationMode.DigitalHeatingShutOff:
                        return SelectedApplicationMode.DigitalHeatingShutOff;
                }

                return null;
            }

            switch (mode)
            {
                case DeviceApplicationMode.DigitalHeatingShutOff:
                    return SelectedApplicationMode.Analog;
                case DeviceApplicationMode.DigitalExercising:
                    return SelectedApplicationMode.DigitalHeatingShutOff;
                case DeviceApplicationMode.InvertedDigitalCO6:
                    return SelectedApplicationMode.DigitalCO6;
                case DeviceApplicationMode.InvertedDigitalExercising:
                    return SelectedApplicationMode.InvertedDigitalCO6;
                case DeviceApplicationMode.InvertedAnalogControlCO6:
                    return SelectedApplicationMode.AnalogControlCO6;
                case DeviceApplicationMode.InvertedAnalogControlExercising:
                    return SelectedApplicationMode.InvertedAnalogControlCO6;
            }

            return null;
        }

        public int EnergyManagement
        {
            get
            {
                return _energyManagement;
            }

            set
            {
                if (_energyManagement != value)
                {
                    // Hybrid and CO6 devices are held at 1 with no device write. On a CO6 device,
                    // setting 0 makes 1 != 0 true, so the field is set to 1 again and DataChanged
                    // fires although nothing changed. Energy, medium and large devices write
                    // EnergyManagement and keep the value only on success.
                    if (IsHybridDevice || IsCO6Device)
                    {
                        // IRRELEVANT
                        _energyManagement = 1;
                        NotifyDataChanged();
                    }
                    else if (IsEnergyDevice || IsMediumDevice || IsLargeDevice)
                    {
                        if (_valve.SetProperty(NovoConProperty.EnergyManagement, value))
                        {
                            _energyManagement = value;
                            NotifyDataChanged();
                        }
                    }
                }
            }
        }
        public int EnergyCounterActivation
        {
            get
            {
                return _energyCounterActivation;
            }

            set
            {
                if (_energyCounterActivation != value)
                {
                    // Same rule as EnergyManagement, written through SceCounter; hybrid and CO6
                    // devices are held at 1.
                    if (IsHybridDevice || IsCO6Device)
                    {
                        _energyCounterActivation = 1;
                        NotifyDataChanged();
                    }
                    else if (IsEnergyDevice || IsMediumDevice || IsLargeDevice)
                    {
                        if (_valve.SetProperty(NovoConProperty.SceCounter, value))
                        {
                            _energyCounterActivation = value;
                            NotifyDataChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The kind flags only notify on change and never touch the device; ReadFromInternal
        /// assigns their fields directly instead.
        /// </summary>
        public bool IsHybridDevice
        {
            get
            {
                return _isHybridDevice;
            }

            set
            {
                if (_isHybridDevice != value)
                {
                    _isHybridDevice = value;
                    NotifyDataChanged();
                }
            }
        }
        public bool IsCO6Device
        {
            get
            {
                return _isCO6Device;
            }

            set
            {
                if (_isCO6Device != value)
                {
                    _isCO6Device = value;
                    NotifyDataChanged();
                }
            }
        }
        public bool IsEnergyDevice
        {
            get
            {
                return _isEnergyDevice;
            }

            set
            {
                if (_isEnergyDevice != value)
                {
                    _isEnergyDevice = value;
                    NotifyDataChanged();
                }
            }
        }
        public bool IsMediumDevice
        {
            get
            {
                return _isMediumDevice;
            }

            set
            {
                if (_isMediumDevice != value)
                {
                    _isMediumDevice = value;
                    NotifyDataChanged();
                }
            }
        }
        public bool IsLargeDevice
        {
            get
            {
                return _isLargeDevice;
            }

            set
            {
                if (_isLargeDevice != value)
                {
                    _isLargeDevice = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Version and Model are display values that ReadFromInternal copies from the device; their
        /// setters only notify.
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                if (_version != value)
                {
                    _version = value;
                    NotifyDataChanged();
                }
            }
        }

        public string Model
        {
            get
            {
                return _model;
            }

            set
            {
                if (_model != value)
                {
                    _model = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// Assigns every value straight to its field, so this method itself raises no DataChanged.
        /// A null device or an already cancelled token returns before anything changes.
        /// </summary>
        protected virtual void ReadFromInternal(IDevice valve, System.Threading.CancellationToken token)
        {
            if(valve == null) return;

            if(token.IsCancellationRequested) return;

            this.Id = valve.Id;

            Logger.ToLog($"ReadFromInternal, device={valve.Id}", System.Diagnostics.TraceEventType.Verbose);
            this._version = valve.Version;
            this._model = valve.Model;
            // A cancel seen here leaves Id, version and model from the new device, while the kind
            // flags and settings still hold the previous read.
            if(token.IsCancellationRequested) return;

            // The kind tests run in this order and the first match wins; each branch sets exactly
            // one kind flag. The hybrid and CO6 branches do not read SceCounter, so energy counter
            // activation keeps its earlier value.
            if(valve.Model.IsModeTypeHybrid(valve.Version))
            {
                this._isHybridDevice  = true;
                this._isCO6Device     = false;
                this._isEnergyDevice  = false;
                this._isMediumDevice  = false;
                this._isLargeDevice   = false;
                // Hybrid devices keep their mode in ModeType, while the other kinds read Mode.
                this._applicationMode = valve.GetProperty<int>(NovoConProperty.ModeType);

                this._energyManagement = 1;
                // No C06 value is read for hybrid devices; it is set to 0x00 without notifying.
                this._cO6Mode = 0x00;
            }
            else if(valve.Model.IsModeTypeCO6(valve.Version))
            {
                this._isHybridDevice  = false;
                this._isCO6Device     = true;
                this._isEnergyDevice  = false;
                this._isMediumDevice  = false;
                this._isLargeDevice   = false;
                this._applicationMode = valve.GetProperty<int>(NovoConProperty.Mode);

                this._energyManagement = 1;

                this._cO6Mode = valve.GetProperty<int>(NovoConProperty.C06Mode);
            }
            else if(valve.Model.IsModeTypeEnergy(valve.Version))
            {
                this._isHybridDevice  = false;
                this._isCO6Device     = false;
                this._isEnergyDevice  = true;
                this._isMediumDevice  = false;
                this._isLargeDevice   = false;
                this._applicationMode = valve.GetProperty<int>(NovoConProperty.Mode);

                this._energyManagement      = valve.GetProperty<int>(NovoConProperty.EnergyManagement);
                this._energyCounterActivation = valve.GetProperty<int>(NovoConProperty.SceCounter);
                this._cO6Mode = valve.GetProperty<int>(NovoConProperty.C06Mode);
            }
            else if(valve.Model.IsModeTypeMedium(valve.Version))
            {
                this._isHybridDevice  = false;
                this._isCO6Device     = false;
                this._isEnergyDevice  = false;
                this._isMediumDevice  = true;
                this._isLargeDevice   = false;
                this._applicationMode = valve.GetProperty<int>(NovoConProperty.Mode);

                this._energyManagement = valve.GetProperty<int>(NovoConProperty.EnergyManagement);
                this._energyCounterActivation = valve.GetProperty<int>(NovoConProperty.SceCounter);
                this._cO6Mode = valve.GetProperty<int>(NovoConProperty.C06Mode);
            }
            else if(valve.Model.IsModeTypeLarge(valve.Version))
            {
                this._isHybridDevice = false;
                this._isCO6Device = false;
                this._isEnergyDevice = false;
                this._isMediumDevice = false;
                this._isLargeDevice = true;
                this._applicationMode = valve.GetProperty<int>(NovoConProperty.Mode);

                this._energyManagement = valve.GetProperty<int>(NovoConProperty.EnergyManagement);
                this._energyCounterActivation = valve.GetProperty<int>(NovoConProperty.SceCounter);
                this._cO6Mode = valve.GetProperty<int>(NovoConProperty.C06Mode);
            }
            else
            {
                // An unknown device clears all kind flags. As a result, the ApplicationMode,
                // EnergyManagement and EnergyCounterActivation setters write nothing, and
                // RefreshValues refreshes nothing. The mode, energy and C06 fields keep the values
                // from the previous read.
                Logger.ToLog("Unknown model and/or version!");
                this._isHybridDevice = false;
                this._isCO6Device = false;
                this._isEnergyDevice = false;
                this._isMediumDevice = false;
                this._isLargeDevice = false;
            }
        }

        public virtual void SetDevice(IDevice valve)
        {
            // AllValuesRead goes false before the swap. Assigning through Valve rather than _valve
            // moves the PropertyChanged subscription to the new device; passing null only detaches
            // the old one.
            AllValuesRead = false;
            this.Valve = valve;
        }

        public virtual void Clean()
        {
            // Disposes the device and drops the reference by clearing the field directly, not
            // through the Valve setter.
            if (_valve != null)
            {
                _valve.Dispose();
                _valve = null;
            }
        }

        protected void RefreshValues()
        {
                // Runs on a thread-pool thread and returns at once, so callers cannot wait for the
                // refresh. Valve and the kind flags are read on that thread when it runs.
                Task.Run(() =>
                {
                    try
                    {
                        if (this.Valve == null)
                            return;

                        // Refreshes ModeType for hybrid devices, Mode for CO6 devices, and Mode,
                        // EnergyManagement and SceCounter for energy, medium and large devices.
                        if (this.IsHybridDevice)
                        {
                            this.Valve.RefreshProperty(NovoConProperty.ModeType);
                        }
                        else if (this.IsCO6Device)
                        {
                            this.Valve.RefreshProperty(NovoConProperty.Mode);
                        }
                        else if (this.IsEnergyDevice)
                        {
                            this.Valve.RefreshProperty(NovoConProperty.Mode);
                            this.Valve.RefreshProperty(NovoConProperty.EnergyManagement);
                            this.Valve.RefreshProperty(NovoConProperty.SceCounter);
                        }
                        else if (this.IsMediumDevice)
                        {
                            this.Valve.RefreshProperty(NovoConProperty.Mode);
                            this.Valve.RefreshProperty(NovoConProperty.EnergyManagement);
                            this.Valve.RefreshProperty(NovoConProperty.SceCounter);
                        }
                        else if (this.IsLargeDevice)
                        {
                            this.Valve.RefreshProperty(NovoConProperty.Mode);
                            this.Valve.RefreshProperty(NovoConProperty.EnergyManagement);
                            this.Valve.RefreshProperty(NovoConProperty.SceCounter);
                        }
                    }
                    catch
                    {
                        // When disconnect, its not important for this panel
                    }
                });
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeated calls into no-ops. The device is disposed only when
            // disposing is true; a call with false just sets the flag.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_valve != null)
                    {
                        _valve.Dispose();
                        _valve = null;
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
        #endregion
    }
}
