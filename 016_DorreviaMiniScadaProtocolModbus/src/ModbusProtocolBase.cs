using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// What the serial and the virtual Modbus drivers share: the address range to search, the
    /// property definitions handed to each device, the refresher that polls the found devices'
    /// alarms, and the status of the last operation.
    /// </summary>
    public abstract class ModbusProtocolBase : IModbusProtocol, IProtocolHelper, INotifyPropertyChanged
    {
        /// <summary>
        /// Polls the alarms of the devices found by the last search.
        /// </summary>
        protected DeviceRefresher refresh;

        private bool _lastOperationStatus = false;

        /// <summary>
        /// Searches the whole Modbus range, 1 to 126.
        /// </summary>
        protected ModbusProtocolBase(string portName, PropertyDefinitions<PropertyDefinition> propertyDefinitions)
            : this(portName, 1, 126, propertyDefinitions)
        {
        }

        protected ModbusProtocolBase(string portName, ushort fromAddress, ushort toAddress, PropertyDefinitions<PropertyDefinition> propertyDefinitions)
            : this(portName, fromAddress, toAddress, 1000u, propertyDefinitions)
        {
        }

        /// <summary>
        /// alarmRefresSleepMs is the refresher's pause after each device.
        /// </summary>
        protected ModbusProtocolBase(string portName, ushort fromAddress, ushort toAddress, uint alarmRefresSleepMs, PropertyDefinitions<PropertyDefinition> propertyDefinitions)
        {
            PortName = portName;
            MinAddress = fromAddress;
            MaxAddress = toAddress;
            AllProperties = propertyDefinitions;
            refresh = new DeviceRefresher(alarmRefresSleepMs);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PortName { get; }

        public ushort MinAddress { get; }

        public ushort MaxAddress { get; }

        public PropertyDefinitions<PropertyDefinition> AllProperties { get; }

        public bool Active => GetActiveStatus();

        public string Description => "Modbus protocol driver (" + PortName + ")";

        /// <summary>
        /// PropertyChanged is raised only on an actual change.
        /// </summary>
        public bool LastOperationStatus
        {
            get
            {
                return _lastOperationStatus;
            }

            protected set
            {
                if (_lastOperationStatus != value)
                {
                    _lastOperationStatus = value;
                    NotifyPropertyChanged();
                }
            }
        }

        protected abstract bool GetActiveStatus();

        public abstract void Open();

        /// <summary>
        /// The devices of a closed link are no longer polled.
        /// </summary>
        public virtual void Close()
        {
            refresh?.Clear();
        }

        public abstract void SetReadTimeout(int readTimeout);

        public abstract void ResetReadTimeout();

        public abstract Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress, IProgress<string> busyContentProgress);

        /// <summary>
        /// Lazy: each address of the range is probed when the caller asks for the next device, and
        /// progress gets the number of devices found so far. An address that does not answer is
        /// skipped.
        /// </summary>
        public IEnumerable<IDevice> Enumerate(CancellationToken cancel, IProgress<int> progress)
        {
            int found = 0;
            for (int address = Math.Min(MinAddress, MaxAddress); address <= Math.Max(MinAddress, MaxAddress); address++)
            {
                if (cancel.IsCancellationRequested)
                    yield break;
                ModbusDevice device = null;
                try
                {
                    device = new ModbusDevice(this, (ushort)address, this);
                }
                catch (Exception e)
                {
                    Logger.ToLog($"Nothing found on address {address}. Message: {e.Message}", this, TraceEventType.Verbose);
                }
                if (device == null)
                    continue;
                progress?.Report(++found);
                yield return device;
            }
        }

        public void StopRefreshingDevices()
        {
            refresh?.StopRefresh();
        }

        public void StartRefreshingDevices()
        {
            refresh?.StartRefresh();
        }

        public abstract ushort[] ReadRegisters(bool holding, byte device, ushort register, ushort length = 1);

        public abstract Task<ushort[]> ReadRegistersAsync(bool holding, byte device, ushort register, ushort length = 1);

        public abstract ushort[] ReadInputRegisters(byte device, ushort register, ushort length = 1);

        public abstract Task<ushort[]> ReadInputRegistersAsync(byte device, ushort register, ushort length = 1);

        public abstract ushort[] ReadHoldingRegisters(byte device, ushort register, ushort length = 1);

        public abstract Task<ushort[]> ReadHoldingRegistersAsync(byte device, ushort register, ushort length = 1);

        public abstract void WriteMultipleRegisters(byte device, ushort register, ushort[] buffer);

        public abstract Task WriteSingleRegisterAsync(byte device, ushort register, ushort buffer);

        public abstract void WriteSingleRegister(byte device, ushort register, ushort buffer);

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Support

        /// <summary>
        /// Stops the refresher; safe to call more than once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                refresh?.Dispose();
                refresh = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
