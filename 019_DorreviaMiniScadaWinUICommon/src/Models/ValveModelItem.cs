/*
 * Mirrors one IDevice as bindable values: id, serial, alarm flag, name, location, version and
 * model. The constructor and UpdateDevice both attach to the device's PropertyChanged and then
 * copy its values. Any later change on the device triggers a full re-read, not just a copy of the
 * property that changed. Every read is wrapped in BeginUpdate/EndUpdate from DeviceModelBase, and
 * each setter calls NotifyDataChanged only when the new value differs. Dispose removes the handler
 * so device changes stop reaching this item.
 */
using System.ComponentModel;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    /// <summary>
    /// ViewModel for viewing valves (or devices).
    /// </summary>
    public class ValveModelItem : DeviceModelBase, System.IDisposable
    {
        // Valve.
        private IDevice _valve = null;
        private int _valveId = 0;
        private string _valveName;
        private string _valveLocation;
        private bool _hasAlarm;
        private string _valveVersion;
        private string _valveModel;
        private string _valveSerialNumber;

        // To detect redundant calls.
        private bool _disposed = false;

        /// <summary>
        /// Runs the same subscribe-then-read sequence as UpdateDevice.
        /// </summary>
        public ValveModelItem(IDevice valve)
        {
            BeginUpdate();
            SetDevice(valve);
            ReadFromInternal(valve);
            EndUpdate();
        }

        /// <summary>
        /// Returns null once the item has been disposed.
        /// </summary>
        public IDevice Valve
        {
            get { return _valve; }
        }

        public int ValveId
        {
            get
            {
                return _valveId;
            }
            set
            {
                if (_valveId != value)
                {
                    _valveId = value;
                    NotifyDataChanged();
                }
            }
        }

        public string ValveName
        {
            get
            {
                return _valveName;
            }
            set
            {
                if (_valveName != value)
                {
                    _valveName = value;
                    NotifyDataChanged();
                }
            }
        }

        public string ValveLocation
        {
            get
            {
                return _valveLocation;
            }
            set
            {
                if (_valveLocation != value)
                {
                    _valveLocation = value;
                    NotifyDataChanged();
                }
            }
        }

        public bool HasAlarm
        {
            get
            {
                return _hasAlarm;
            }
            set
            {
                if (_hasAlarm != value)
                {
                    _hasAlarm = value;
                    NotifyDataChanged();
                }
            }
        }

        public string ValveVersion
        {
            get
            {
                return _valveVersion;
            }
            set
            {
                if (_valveVersion != value)
                {
                    _valveVersion = value;
                    NotifyDataChanged();
                }
            }
        }

        public string ValveModel
        {
            get
            {
                return _valveModel;
            }
            set
            {
                if (_valveModel != value)
                {
                    _valveModel = value;
                    NotifyDataChanged();
                }
            }
        }

        public string ValveSerialNumber
        {
            get
            {
                return _valveSerialNumber;
            }
            set
            {
                if (_valveSerialNumber != value)
                {
                    _valveSerialNumber = value;
                    NotifyDataChanged();
                }
            }
        }

        /// <summary>
        /// A null device leaves every field as it was. Id, Serial and HasAlarm are copied whenever
        /// a device is given. Name, location, version and model are copied only when Properties is
        /// non-null; otherwise they keep their previous values.
        /// </summary>
        private void ReadFromInternal(IDevice valve)
        {
            if (valve != null)
            {
                ValveId = valve.Id;
                ValveSerialNumber = valve.Serial;
                HasAlarm = valve.HasAlarm;
                if (valve.Properties != null)
                {
                    // Serial number.
                    int serialNumber = valve.GetProperty<int>(NovoConProperty.SerialNumber, false);
                    // The property value replaces Serial only when it is positive. For example, 0
                    // keeps valve.Serial as the text, while 10452 sets ValveSerialNumber to
                    // "10452".
                    if (serialNumber > 0)
                    {
                        ValveSerialNumber = serialNumber.ToString();
                    }

                    // Valve Name.
                    ValveName = valve.GetProperty<string>(NovoConProperty.DeviceName, false);

                    // Valve location.
                    ValveLocation = valve.GetProperty<string>(NovoConProperty.LocationDescription, false);

                    //Version
                    ValveVersion = valve.Version;

                    //Valve model
                    ValveModel = valve.Model;

                }
            }
        }

        private void SetDevice(IDevice valve)
        {
            // Unhooking the previous device first means the item never receives events from two
            // devices. Passing the same device again unhooks it and then rehooks it, so it stays
            // subscribed only once.
            if (_valve != null)
            {
                _valve.PropertyChanged -= Device_PropertyChanged;
            }
            _valve = valve;
            _valve.PropertyChanged += Device_PropertyChanged;
        }

        /// <summary>
        /// Rebinds an existing item to another device, or refreshes it from the same one, without
        /// creating a new item.
        /// </summary>
        public void UpdateDevice(IDevice valve)
        {
            BeginUpdate();
            SetDevice(valve);
            ReadFromInternal(valve);
            EndUpdate();
        }

        /// <summary>
        /// The event's PropertyName is ignored; any change re-reads every value through
        /// ReadFromInternal.
        /// </summary>
        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IDevice device = sender as IDevice;
            if (device != null)
            {
                BeginUpdate();
                ReadFromInternal(device);
                EndUpdate();
            }
            else
            {
                // A sender that is not an IDevice only produces a log entry, and the displayed
                // values stay unchanged.
                Logger.ToLog("Property changed but sender is NOT a IDevice.");
            }
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (_valve != null)
                    {
                        _valve.PropertyChanged -= Device_PropertyChanged;
                        _valve = null;
                    }
                }

                // Note disposing has been done.
                _disposed = true;

            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
