/*
 * Holds the devices offered for a firmware upgrade and the firmware to apply. Each call to
 * SelectedAndCheckedValvesChange rebuilds Devices from scratch, creating a BootloaderDeviceModel
 * per device against Firmware.Version. It then signals observers through
 * SelectedAndCheckedValvesChanged. Firmware must be set before the call for any device to appear.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrevia.MiniScada.Interface;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Utilities;
using System.Collections.Generic;
using Dorrevia.NovoCon.Bootloader.Firmware;

namespace Dorrevia.MiniScada.WinUI.Common.Models.Device
{
    public class BootloaderModel : ObservableObject, IDisposable
    {
        private ObservableCollection<IBootloaderDevice> _devices;
        private bool _broadcast;
        private Notification _selectedAndCheckedValvesChanged = new Notification();
        private NovoconFirmware _firmware;

        /// <summary>
        /// Created lazily on first read, so callers get a collection rather than null.
        /// </summary>
        public ObservableCollection<IBootloaderDevice> Devices
        {
            get
            {
                if (_devices == null)
                {
                    _devices = new ObservableCollection<IBootloaderDevice>();
                }
                return _devices;
            }
        }

        public bool Broadcast
        {
            get { return _broadcast; }
            set
            {
                if (_broadcast != value)
                {
                    _broadcast = value;
                    OnPropertyChanged("Broadcast");
                }
            }
        }

        public NovoconFirmware Firmware
        {
            get { return _firmware; }
            set
            {
                if (_firmware != value)
                {
                    _firmware = value;
                    OnPropertyChanged("Firmware");
                }
            }
        }

        /// <summary>
        /// Without firmware the list stays empty, yet observers are still notified, so views redraw
        /// with no devices.
        /// </summary>
        public void SelectedAndCheckedValvesChange(IEnumerable<IDevice> checkedDevices, IDevice selectedDevice)
        {
            Devices.Clear();

            if (Firmware != null)
            {
                foreach (var device in checkedDevices)
                {
                    Devices.Add(new BootloaderDeviceModel(device, Firmware.Version));
                }

                // add selected device only
                if (selectedDevice != null && !Devices.Any(i => i.Device.Id == selectedDevice.Id))
                {
                    // The selected device is added only when no checked entry has the same Id.
                    // Checking and selecting one valve therefore yields one entry, not two.
                    Devices.Add(new BootloaderDeviceModel(selectedDevice, Firmware.Version));
                }
            }

            _selectedAndCheckedValvesChanged.NotifyObservers();

        }

        public INotification SelectedAndCheckedValvesChanged
        {
            get { return _selectedAndCheckedValvesChanged; }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Drops references only on the disposing path. disposedValue makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _devices?.Clear();
                    _devices = null;

                    _firmware = null;

                    _selectedAndCheckedValvesChanged = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
