/*
 * Wraps one device as an entry in the firmware upgrade list. The constructor decides from the
 * firmware version, device version and model whether the device may take the loaded firmware, and
 * sets a matching status text. Each notifying property raises a change only when the new value
 * differs. IsVersionCompatible is a separate check against a list of versions, run on demand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.WinUI.Common.Models.Device
{
    public class BootloaderDeviceModel : ObservableObject, IBootloaderDevice
    {
        private IDevice _device;
        private string _firmwareVersion;
        private bool _allowUpdate;
        private string _status;
        private int _id;

        public BootloaderDeviceModel()
        {
            
        }
        public BootloaderDeviceModel(IDevice device, INovoconFirmwareVersion novoconFirmwareVersion)
        {
            // Convert.ToInt32 throws when the device id can't be converted, so construction fails
            // for such a device.
            Id = Convert.ToInt32(device.Id);
            Device = device;
            // AllowUpdate must be set before the status branch below, which reads it.
            AllowUpdate = AllowUpdateModelVersion(novoconFirmwareVersion, device.Version, device.Model);
            FirmwareVersion = device.Version;
            if (!AllowUpdate)
            {
                Status = "Firmware incompatible with device hardware";
            }
            else
            {
                Status = "Device is prepared for upgrade.";
            }
        }

        public IDevice Device {
            get { return _device; }
            set
            {
                if (_device != value)
                {
                    _device = value;
                    OnPropertyChanged("Device");
                }
            }
        }

        public string FirmwareVersion {
            get { return _firmwareVersion; }
            set
            {
                if (_firmwareVersion != value)
                {
                    _firmwareVersion = value;
                    OnPropertyChanged("FirmwareVersion");
                }
            }
        }

        public bool AllowUpdate
        {
            get { return _allowUpdate; }
            set
            {
                if (_allowUpdate != value)
                {
                    _allowUpdate = value;
                    OnPropertyChanged("AllowUpdate");
                }
            }
        }

        public string Status {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: unlike the others, changing it raises no notification.
        /// </summary>
        public bool IsPreparedForUpdate { get; set; }

        public int Id {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// The model must pass IsModelValid against the firmware's string form. A CO6 model also
        /// needs a parsed version above 3.02, so 3.02 gives false and 3.03 gives true. Any
        /// exception is logged and turned into false, including one from a null version or model.
        /// </summary>
        private static bool AllowUpdateModelVersion(INovoconFirmwareVersion firmwareVersion, string deviceFirmwareVersion, string deviceModel)
        {
            try
            {
                double currentValveVersion = deviceFirmwareVersion.ParseVersionDouble();
                if (deviceModel.IsModelValid(firmwareVersion.ToString()))
                {
                    // ToUpperInvariant makes the match case-insensitive, so "co6" counts too.
                    if (deviceModel.ToUpperInvariant() == "CO6")
                    {
                        return deviceFirmwareVersion.ParseVersionDouble() > 3.02;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "Cannot check NovoCon firmware version with uploaded firmware version");
                return false;
            }
        }

        /// <summary>
        /// Removes every "SW" from Device.Version and parses the rest with the invariant culture,
        /// so "SW3.05" becomes 3.05. A listed version whose GetVersion equals that number exactly
        /// makes the result false, and an empty list gives true. A version that won't parse throws
        /// FormatException out of this method.
        /// </summary>
        public bool IsVersionCompatible(IList<INovoconFirmwareVersion> forbiddenVersions)
        {
            double deviceFirmwareVersion = Convert.ToDouble(Device.Version.Replace("SW", ""), CultureInfo.InvariantCulture);

            foreach (var forbiddenVersion in forbiddenVersions)
            {
                if (forbiddenVersion.GetVersion() == deviceFirmwareVersion)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
