/*
 * Drives Modbus RTU devices over one serial port. The constructor only configures the SerialPort,
 * and Open must run before any register call, because it creates the ModbusSerialMaster that every
 * read and write goes through. Each register read or write logs, records LastOperationStatus and
 * rethrows on failure. SearchDevices probes an address range, then initializes the devices it
 * found and adds them to the refresher. The firmware path runs Prepare, then Upgrade or
 * BroadcastUpgrade, which write packets straight to the raw port and then poll the update register
 * through the Modbus master.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Exceptions;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Dorrevia.NovoCon.Bootloader;
using Dorrevia.NovoCon.Bootloader.Firmware;
using Modbus.Device;
using Modbus.IO;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public class Protocol : ModbusProtocolBase, IModbusProtocol, IFirmwareUpgrade
    {
        protected static object modbusLock = new DateTime(DateTime.Now.Ticks);

        public PropertyDefinitions<PropertyDefinition> AllProperties { get; } = null;

        /// <summary>
        /// Default SerialPort read timeout, captured in Initialize so ResetSerialPortTimeouts can
        /// restore it after the firmware code changes it.
        /// </summary>
        private int _serialPortReadTimeout;

        /// <summary>
        /// Default SerialPort write timeout, captured in Initialize alongside the read timeout.
        /// </summary>
        private int _serialPortWriteTimeout;

        /// <summary>
        /// Raw serial port shared by the Modbus master and by the firmware code, which writes
        /// packets to it directly and bypasses the master.
        /// </summary>
        private SerialPort port;
        /// <summary>
        /// Null until Open succeeds and set back to null by Close; every register method
        /// dereferences it, so calls made before Open or after Close fail.
        /// </summary>
        public ModbusSerialMaster ModbusPort;
        /// <summary>
        /// Configured Modbus transport read timeout in milliseconds; Open applies it and
        /// ResetReadTimeout restores it after temporary overrides.
        /// </summary>
        private int timeout;

        /// <summary>
        /// Set once Dispose has run, so repeated Dispose calls and the finalizer do nothing
        /// further.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Passes the address range and property definitions to the base class, then configures the
        /// port without opening it.
        /// </summary>
        public Protocol(string portName, uint baudRate, uint dataBits, Parity parity, StopBits stopBits, uint timeout, 
            ushort fromAddress, ushort toAddress, PropertyDefinitions<PropertyDefinition> propertyDefinitions)
            : base(portName, fromAddress, toAddress, propertyDefinitions)
        {
            Initialize(portName, baudRate, dataBits, parity, stopBits, timeout);
        }

        /// <summary>
        /// Same as the other constructor, but also passes the alarm refresh sleep in milliseconds
        /// to the base class.
        /// </summary>
        public Protocol(string portName, uint baudRate, uint dataBits, Parity parity, StopBits stopBits, uint timeout, 
            ushort fromAddress, ushort toAddress, uint alarmRefresSleepMs, PropertyDefinitions<PropertyDefinition> propertyDefinitions) 
            : base(portName, fromAddress, toAddress, alarmRefresSleepMs, propertyDefinitions)
        {
            Initialize(portName, baudRate, dataBits, parity, stopBits, timeout);
        }

        /// <summary>
        /// The finalizer passes false, so Close and the port disposal are skipped and only the base
        /// cleanup runs.
        /// </summary>
        ~Protocol()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns true for every address, so the range checks in SearchDevices never throw.
        /// </summary>
        static private bool ValidDeviceAddress(ushort address)
        {
            return true;  // novocon supports all ids, so no point to have the same limitation as in modbus spec
        }

        /// <summary>
        /// Only sets port parameters; the port stays closed until Open. The uint arguments are cast
        /// to int because SerialPort takes int.
        /// </summary>
        void Initialize(string portName, uint baudRate, uint dataBits, Parity parity, StopBits stopBits, uint timeout)
        {
            port = new SerialPort();
            port.PortName = portName;
            port.DataBits = (int)dataBits;
            port.BaudRate = (int)baudRate;
            port.Parity = parity;
            port.StopBits = stopBits;
            this.timeout = (int)timeout;
            // Reads the fresh SerialPort's own default timeouts before anything overrides them.
            _serialPortReadTimeout = port.ReadTimeout;
            _serialPortWriteTimeout = port.WriteTimeout;
        }

        /// <summary>
        /// Fixed span of ten seconds.
        /// </summary>
        private TimeSpan LockTimeout()
        {
            return new TimeSpan(0, 0, 10);
        }

        protected override bool GetActiveStatus()
        {
            // True only after Open has created the master and the underlying port reports that it
            // is open.
            return ModbusPort != null && port != null && port.IsOpen == true;
        }

        public override void Open()
        {
            try
            {
                // Opening only when closed lets Open be called on an already open port without
                // SerialPort throwing.
                if (port.IsOpen == false)
                    port.Open();
                if (port.IsOpen == false)
                    throw new Exception("Can't open the port!");
                // The RTU master wraps the opened port; its transport read timeout is then set to
                // the configured value.
                ModbusPort = ModbusSerialMaster.CreateRtu(port);
                ModbusPort.Transport.ReadTimeout = timeout;
                if (ModbusPort == null)
                    throw new Exception("ModbusPort is null!");
            }
            catch (UnauthorizedAccessException e)
            {
                throw new ModbusPortException(string.Format("Access to port {0} denied. Message: {1}", port.PortName, e.Message), e);
            }
            catch (Exception e)
            {
                throw new ModbusPortException(string.Format("Error opening port {0}. Message: {1}", port.PortName, e.Message), e);
            }
        }

        public override void SetReadTimeout(int readTimeout)
        {
            // Changes the transport timeout for every later call until ResetReadTimeout; needs
            // Open to have run.
            ModbusPort.Transport.ReadTimeout = readTimeout;
        }

        public override void ResetReadTimeout()
        {
            ModbusPort.Transport.ReadTimeout = timeout;
        }

        /// <summary>
        /// Does nothing unless Open created the master. Otherwise it calls the base Close first,
        /// then disposes the master, then closes and disposes the port.
        /// </summary>
        public override void Close()
        {
            if (ModbusPort != null)
            {
                base.Close();
                ModbusPort.Dispose();
                ModbusPort = null;
                if (port != null) port.Close();
                port.Dispose();
            }
        }

        /// <summary>
        /// Errors are logged and swallowed by the outer catch, so the returned task completes even
        /// when the port cannot be opened. Cancellation only stops the address scan; devices
        /// already found are still initialized.
        /// </summary>
        public override async Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress, IProgress<string> busyContentProgress)
        {
            try
            {
                // Closes and reopens the port so the scan starts on a freshly opened connection.
                if (Active)
                    Close();
                Open();

                ushort toAddress = MaxAddress;
                ushort fromAddress = MinAddress;
                int numOfDevices = 0;
                if (ValidDeviceAddress(fromAddress) == false)
                    throw new ArgumentOutOfRangeException("toAddress", toAddress, "Modbus addresses must be between 1 and 126 inclusive.");
                if (ValidDeviceAddress(toAddress) == false)
                    throw new ArgumentOutOfRangeException("toAddress", toAddress, "Modbus addresses must be between 1 and 126 inclusive.");
                // A reversed range is swapped rather than rejected, so MinAddress 10 and
                // MaxAddress 3 scan addresses 3 through 10.
                if (fromAddress > toAddress)
                {
                    ushort swap = fromAddress;
                    fromAddress = toAddress;
                    toAddress = swap;
                }
                // Inclusive count: addresses 1 to 10 give 10.
                numOfDevices = toAddress - fromAddress + 1;

                // Clears the refresher so it ends up holding only devices from this scan.
                refresh?.Clear();
                busyContentProgress?.Report("Start searching Modbus devices...");

                // Serial number read length in registers.
                ushort maxSerialLength = 25;
                var foundDevices = new List<ModbusDevice>();
                for (ushort i = fromAddress; i <= toAddress; i++)
                {
                    if (token.IsCancellationRequested)  // check for cancel flag if yes stop and exit
                    {
                        Logger.ToLog("Cancel request received.", TraceEventType.Information);
                        break;
                    }

                    // Fraction of addresses scanned so far: from 1, at address 6 with 10
                    // addresses, this reports (6-1)/10 = 0.5.
                    progress.Report((double)(i - fromAddress) / numOfDevices);
                    ushort[] resultVersion = null;
                    ushort[] resultSerial = null;

                    try
                    {
                        busyContentProgress?.Report($"Searching address {i} ...");
                        // Both reads use input registers (holding is false). If the serial read
                        // throws after the version read succeeds, the catch blocks null both
                        // results, so the address counts as empty.
                        resultVersion = await ReadRegistersAsync(false, (byte)i, (ushort)ModbusRegisterAddress.Version, 2);
                        resultSerial = await ReadRegistersAsync(false, (byte)i, (ushort)ModbusRegisterAddress.SerialNumber, maxSerialLength);
                    }
                    catch (TimeoutException e)
                    {
                        Logger.ToLog("CreateDevice timeout exception! Message: {0}", e.Message);
                        resultVersion = null;
                        resultSerial = null;
                    }
                    catch (Exception e)
                    {
                        Logger.ToLog("CreateDevice other exception! Message: {0}", e.Message);
                        resultVersion = null;
                        resultSerial = null;
                    }

                    // A device is recognized by a non-empty version reply. When this is true, the
                    // serial read also succeeded, because any exception nulls both results.
                    if (resultVersion != null && resultVersion.Length > 0)
                    {
                        var device = new ModbusDevice(i, resultVersion[0], resultSerial);
                        foundDevices.Add(device);
                        // The raw device is reported as soon as it is found and again after
                        // initialization.
                        newDevice.Report(device);
                        busyContentProgress?.Report($"Found {foundDevices.Count}/{numOfDevices} device.");
                    }
                    else
                    {
                        busyContentProgress?.Report($"Nothing found on address {i}... {foundDevices.Count}/{numOfDevices} devices found.");
                    }
                    // 100 ms pause between addresses on the bus.
                    await Task.Delay(100);
                    resultVersion = null;
                    resultSerial = null;
                }
                // One-second pause between the scan and device initialization.
                await Task.Delay(1000);

                int progressCount = 0;
                foreach (var fdev in foundDevices)
                {
                    try
                    {
                        // The protocol passes itself twice to InitializeDevice. A failure is
                        // logged and the loop moves on, so one bad device does not stop the rest.
                        fdev.InitializeDevice(this, this);
                        
                        refresh.AddDevice(fdev);
                        // Counts only devices that initialized and were added to the refresher;
                        // this is the number shown in the final message.
                        progressCount++;
                        newDevice.Report(fdev);
                        busyContentProgress?.Report($"Create {progressCount}/{numOfDevices} device. Device name: {fdev.Name}, serial: {fdev.Serial}, address: {fdev.Id}...");
                    }
                    catch (Exception e)
                    {
                        Logger.ToLog("CreateDevice exception! Message: {0}", e.Message);
                        busyContentProgress?.Report($"Create devcie failed on address {fdev.Address}... {progressCount}/{numOfDevices} devices found.");
                    }
                    await Task.Delay(100);
                }

                busyContentProgress?.Report($"Searching Modbus devices finished! Found {progressCount}/{numOfDevices} devices.");
                await Task.Delay(1000);
            }
            catch (Exception e)
            {
                Logger.ToLog("Exception in SearchDevices! Message: {0}", e.Message);
            }
        }

        /// <summary>
        /// returns input or holding registers in a blocking manner.
        /// </summary>
        public override ushort[] ReadRegisters(bool holding, byte device, ushort register, ushort length = 1)
        {
            // The holding flag chooses between Modbus function codes 3 (holding) and 4 (input);
            // the sync version blocks until the reply arrives.
            if (holding)
                return ReadHoldingRegisters(device, register, length);
            else
                return ReadInputRegisters(device, register, length);
        }

        public override async Task<ushort[]> ReadRegistersAsync(bool holding, byte device, ushort register, ushort length = 1)
        {
            if (holding)
                return await ReadHoldingRegistersAsync(device, register, length);
            else
                return await ReadInputRegistersAsync(device, register, length);
        }

        public override ushort[] ReadInputRegisters(byte device, ushort register, ushort length = 1)
        {
            Logger.ToLog($"ReadInput device={device}, register={register:X4}, # of registers={length}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("ReadInputRegisters - Lock acquired.", TraceEventType.Verbose);

                // The async master call runs on a thread-pool thread and the caller blocks on it,
                // so the continuation does not need the caller's synchronization context.
                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException.
                var result = Task.Run(async () =>
                    await ModbusPort.ReadInputRegistersAsync(device, register, length)).GetAwaiter().GetResult();

                // Records the outcome in LastOperationStatus: true on success here, false in the
                // catch before rethrowing.
                LastOperationStatus = true;
                return result;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "ReadInputRegisters. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw;
            }
            finally
            {
                Logger.ToLog("ReadInputRegisters - Lock released.", TraceEventType.Verbose);
            }
        }

        public override async Task<ushort[]> ReadInputRegistersAsync(byte device, ushort register, ushort length = 1)
        {
            Logger.ToLog($"ReadInput device={device}, register={register:X4}, # of registers={length}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("ReadInputRegisters - Lock acquired.", TraceEventType.Verbose);

                // Non-blocking version: awaits the master directly and records the outcome the
                // same way as the blocking read.
                var result = await ModbusPort.ReadInputRegistersAsync(device, register, length);
                LastOperationStatus = true;
                return result;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "ReadInputRegisters. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw e;
            }
            finally
            {
                Logger.ToLog("ReadInputRegisters - Lock released.", TraceEventType.Verbose);
            }
        }

        public override ushort[] ReadHoldingRegisters(byte device, ushort register, ushort length = 1)
        {
            Logger.ToLog($"ReadHoldingRegisters device={device}, register={register:X4}, # of registers={length}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("ReadHoldingRegisters - Lock acquired.", TraceEventType.Verbose);

                // Same blocking pattern as ReadInputRegisters, using the holding-register
                // function.
                var result = Task.Run(async () =>
                    await ModbusPort.ReadHoldingRegistersAsync(device, register, length)).GetAwaiter().GetResult();
                LastOperationStatus = true;
                return result;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "ReadHoldingRegisters. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw;
            }
            finally
            {
                Logger.ToLog("ReadHoldingRegisters - Lock released.", TraceEventType.Verbose);
            }
        }

        public override async Task<ushort[]> ReadHoldingRegistersAsync(byte device, ushort register, ushort length = 1)
        {
            Logger.ToLog($"ReadHoldingRegisters device={device}, register={register:X4}, # of registers={length}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("ReadHoldingRegisters - Lock acquired.", TraceEventType.Verbose);

                // Awaits the master's holding-register read and records success or failure in
                // LastOperationStatus.
                var result = await ModbusPort.ReadHoldingRegistersAsync(device, register, length);
                LastOperationStatus = true;
                return result;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "ReadHoldingRegisters. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw e;
            }
            finally
            {
                Logger.ToLog("ReadHoldingRegisters - Lock released.", TraceEventType.Verbose);
            }
        }

        public override void WriteMultipleRegisters(byte device, ushort register, ushort[] buffer)
        {
            // buffer must not be null, because its length is logged before the write is attempted.
            Logger.ToLog($"WriteMultipleRegisters device={device}, register={register:X4}, # of registers={buffer.Length}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("WriteMultipleRegisters - Lock acquired.", TraceEventType.Verbose);

                // Blocks until the device acknowledges the multi-register write; a timeout or a
                // device exception reaches the catch.
                Task.Run(async () => await ModbusPort.WriteMultipleRegistersAsync(device, register, buffer)).GetAwaiter().GetResult();
                LastOperationStatus = true;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "WriteMultipleRegisters. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw;
            }
            finally
            {
                Logger.ToLog("WriteMultipleRegisters - Lock released.", TraceEventType.Verbose);
            }
        }

        public override async Task WriteSingleRegisterAsync(byte device, ushort register, ushort buffer)
        {
            Logger.ToLog($"WriteSingleRegister device={device}, register={register:X4}, buffer={buffer}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("WriteSingleRegister - Lock acquired.", TraceEventType.Verbose);

                // Awaits the single-register write and records the result in LastOperationStatus.
                await ModbusPort.WriteSingleRegisterAsync(device, register, buffer);
                LastOperationStatus = true;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "WriteSingleRegister. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw e;
            }
            finally
            {
                Logger.ToLog("WriteSingleRegister - Lock released.", TraceEventType.Verbose);
            }
        }

        public override void WriteSingleRegister(byte device, ushort register, ushort buffer)
        {

             Logger.ToLog($"WriteSingleRegister device={device}, register={register:X4}, buffer={buffer}", TraceEventType.Verbose);
            try
            {
                Logger.ToLog("WriteSingleRegister - Lock acquired.", TraceEventType.Verbose);

                // Blocking single-register write used by Prepare and PerformUpdateDevice;
                // exceptions propagate so their Retry wrappers can try again.
                Task.Run(async () => await ModbusPort.WriteSingleRegisterAsync(device, register, buffer)).GetAwaiter().GetResult();
                LastOperationStatus = true;
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "WriteSingleRegister. Message: " + e.Message, TraceEventType.Error);
                LastOperationStatus = false;
                throw;
            }
            finally
            {
                Logger.ToLog("WriteSingleRegister - Lock released.", TraceEventType.Verbose);
            }
        }

        



        /// <summary>
        /// Returns true only once the update register reads 3. Any value other than 1 or 2 first gets
        /// 1 written, then 2 (a 1 gets only 2 and a 2 nothing); the register is then polled. The
        /// 5000 ms transport read timeout stays in effect after return.
        /// </summary>
        public bool Prepare(IBootloaderDevice device)
        {
            // A longer transport timeout for the update-register exchange.
            SetReadTimeout(5000);
            device.Status = "Preparing Flash...";
            var data = new ushort[1];

            try
            {
                // If this read fails, the device is treated as lacking the update register and
                // Prepare returns false without writing.
                data = ReadHoldingRegisters(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1);
            }
            catch
            {
                device.Status = "Update Parameter Address does not exist";
                return false;
            }

            if (data[0] == 3)
            {
                device.Status = $"Preparation Success";
                return true;
            }

            if (data[0] != 3)
            {
                try
                {
                    // Worked cases: a reading of 0 writes 1 and then 2; a reading of 1 writes only
                    // 2; a reading of 2 writes nothing and goes straight to polling.
                    if (data[0] != 1 && data[0] != 2)
                    {
                        Retry.Do(() => WriteSingleRegister(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1))
                            .Interval(TimeSpan.FromMilliseconds(200))
                            .Times(5)
                            .Execute();
                    }
                    if (data[0] != 2)
                    {
                        Retry.Do(() => WriteSingleRegister(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 2))
                            .Interval(TimeSpan.FromMilliseconds(200))
                            .Times(5)
                            .Execute();
                    }
                }
                catch (Exception e)
                {
                    // On a write failure the register is read again only to log its value; if that
                    // read also fails, the original exception is logged instead.
                    try
                    {
                        var data1 = ReadHoldingRegisters(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1);
                        Logger.ToLog("Novocon ID: " + device.Device + Environment.NewLine + "Could not write to FWU Register" + Environment.NewLine + "Value of FWU Register: " + data1[0] + Environment.NewLine);
                    }
                    catch
                    {
                        Logger.ToLog(e);
                    }
                    device.Status = $"Preparation Failed.";
                    return false;
                }

                // CNTR increments inside the retried lambda, so it counts every read attempt,
                // including the ones Retry repeats.
                int CNTR = 0;
                do
                {
                    data = Retry.Do(
                        () =>
                        {
                            CNTR++;
                            return ReadHoldingRegisters(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1);
                        })
                        .Interval(TimeSpan.FromMilliseconds(1000))
                        .Times(10).Execute();
                } while (data[0] != 3 && CNTR < 50);

                if (data[0] == 3)
                {
                    device.Status = $"Preparation Success";
                    return true;
                }
                else
                {
                    // The status message includes CNTR, the number of read attempts made.
                    device.Status = $"Preparation Failed! Attempts: {CNTR}";
                }
            }
            return false;
        }

        public void Upgrade(List<byte> firmwareData, IBootloaderDevice device,
            INotification<double> notification, double currentProgress, int devicesCount)
        {
            // Builds the file-record packets for this device's Id.
            var dataPackets = new List<FileRecordPacket>(NovoconFimwareDataUtilities.PrepareFirmwarePackets(firmwareData, device.Id));

            // Progress is spread across the whole batch: with 100 packets, 4 devices,
            // currentProgress 0.25 and i 50, the report is 50/400 + 0.25 = 0.375.
            int totalPackets = dataPackets.Count * devicesCount;

            // Raw port timeouts matter here because SendSinglePacket writes to the SerialPort
            // directly, not through the Modbus master.
            SetSerialPortTimeouts(2000, 2000);

            device.Status = $"Beginning Upload... {device.Id}";
            // Reads the update register, with Retry set to 10 attempts five seconds apart until
            // the reply is non-null.
            var dataResponse = Retry.Do(() => ReadHoldingRegisters(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1)).Interval(TimeSpan.FromSeconds(5)).Times(10).Until(i => i != null).Execute();

            // Packets are sent only when the register reads 3, the state Prepare waits for; for
            // any other value sending is skipped, but the confirmation polling below still runs.
            if (dataResponse[0] == 3)
            {
                for (int i = 0; i < dataPackets.Count; i++)
                {
                    int retries = 0;

                    // A failed send is repeated one second later. The loop ends on a success or
                    // once retries reaches 10.
                    while (!NovoconFimwareDataUtilities.SendSinglePacket(port, dataPackets[i].GetBytes()) && retries < 10)
                    {
                        retries++;
                        Thread.Sleep(1000);
                    }
                    // A retry count of 10 marks this block as failed and ends the packet loop; the
                    // confirmation step still runs afterwards.
                    if (retries >= 10)
                    {
                        device.Status = $"Update Failed on block {i + 1}";
                        break;
                    }

                    device.Status = $"Sent Frame {i + 1}/{dataPackets.Count}";

                    notification.NotifyObservers(i / (double)totalPackets + currentProgress);
                }
            }

            // The raw port timeouts stay at 3000 ms after return; only the transport read timeout
            // is restored below.
            SetSerialPortTimeouts(3000, 3000);
            SetReadTimeout(3000);

            try
            {
                int attempts = 0;
                bool hasUpdated;
                do
                {
                    // Each outer attempt gives Retry up to 10 calls five seconds apart, and each
                    // call itself sleeps 3 s. Up to 5 outer attempts are made.
                    hasUpdated = Retry.Do(() => PerformUpdateDevice(device)).Interval(TimeSpan.FromSeconds(5)).Times(10).Until(i => i == true).Execute();
                    attempts++;
                } while (!hasUpdated && attempts < 5);

                if (hasUpdated == false)
                {
                    device.Status = "Firmware Upload Failed.";
                }
                else
                {
                    device.Status = "Firmware Upload Finished.";
                }
            }
            catch (Exception exc)
            {
                Logger.ToLog(exc);
                device.Status = "Firmware Upload Failed.";
            }
            ResetReadTimeout();
            // Five-second pause before returning to the caller.
            Thread.Sleep(5000);
        }

        public void BroadcastUpgrade(List<byte> firmwareData, ObservableCollection<IBootloaderDevice> devices,
            INotification<double> notification, INotification<string> firmwareUpgradeBusyContentNotification)
        {
            // Packets are built for device id 0, the Modbus broadcast address, so a single
            // transmission reaches all devices.
            var dataPackets = new List<FileRecordPacket>(NovoconFimwareDataUtilities.PrepareFirmwarePackets(firmwareData, 0));

            foreach (var novocon in devices)
            {
                // Only devices that are both prepared and allowed are marked as updating and later
                // confirmed; the packets themselves go to the whole bus.
                if (novocon.IsPreparedForUpdate && novocon.AllowUpdate)
                    novocon.Status = $"Updating...";
            }

            for (int index = 0; index < dataPackets.Count; index++)
            {
                firmwareUpgradeBusyContentNotification.NotifyObservers($"Sending Packet {index + 1}/{dataPackets.Count}...");
                var d = dataPackets[index].GetBytes();
                // Written raw with no reply or per-packet retry, since Modbus devices do not
                // answer broadcasts. A 50 ms pause follows each packet.
                port.Write(d, 0, d.Count());
                // Reported as index/count, so 200 packets report 100/200 = 0.5 at the 101st
                // packet; the last report is just under 1.
                notification.NotifyObservers((double)index / dataPackets.Count);
                Thread.Sleep(50);
            }

            // Shorter transport timeout for polling each device's update register.
            SetReadTimeout(1500);
            foreach (var device in devices)
            {
                if (device.IsPreparedForUpdate && device.AllowUpdate)
                {
                    // Each device is confirmed on its own and its exceptions are caught here, so
                    // one failing device does not stop the others.
                    try
                    {
                        int attempts = 0;
                        bool hasUpdated;
                        do
                        {
                            hasUpdated = Retry.Do(() => PerformUpdateDevice(device)).Interval(TimeSpan.FromSeconds(5)).Times(10).Until(i => i == true).Execute();
                            // Up to 10 outer attempts here, against 5 in Upgrade, each wrapping
                            // the same Retry of PerformUpdateDevice.
                            attempts++;
                        } while (!hasUpdated && attempts < 10);

                        if (hasUpdated == false)
                        {
                            device.Status = "Firmware Upload Failed.";
                        }
                        else
                        {
                            device.Status = "Firmware Upload Finished.";
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.ToLog(exc);
                        device.Status = "Firmware Upload Failed.";
                    }
                }
            }

            ResetReadTimeout();
        }

        /// <summary>
        /// Reading 5 in the update register means the device is ready to finish; writing 6 answers
        /// it. A read or write exception propagates to the caller's Retry.
        /// </summary>
        private bool PerformUpdateDevice(IBootloaderDevice device)
        {
            var response = ReadHoldingRegisters(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 1);

            if (response[0] == 5)
            {
                WriteSingleRegister(Convert.ToByte(device.Id), ModbusDefinitions.UpdateParameter, 6);
                device.Status = "Firmware Upload Finished.";
                // Both branches sleep 3 s, which paces the polling that Retry does around this
                // method.
                Thread.Sleep(3000);
                return true;
            }
            else
            {
                Thread.Sleep(3000);
                return false;
            }
        }

        private void SetSerialPortTimeouts(int readTimeout, int writeTimeout)
        {
            // These set the raw SerialPort timeouts, which are separate from the Modbus transport
            // timeout changed by SetReadTimeout.
            port.ReadTimeout = readTimeout;
            port.WriteTimeout = writeTimeout;
        }

        private void ResetSerialPortTimeouts()
        {
            // Restores the port defaults captured in Initialize and the configured transport read
            // timeout.
            port.ReadTimeout = _serialPortReadTimeout;
            port.WriteTimeout = _serialPortWriteTimeout;
            ResetReadTimeout();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed cleanup runs only for an explicit Dispose: Close releases the master and
                // port, then the port is disposed.
                if (disposing)
                {
                    Close();
                    port.Dispose();
                }

                // The base cleanup runs on both paths, then the flag is set so later calls skip
                // all of this.
                base.Dispose(disposing);
                disposedValue = true;
            }
        }
    }
}
