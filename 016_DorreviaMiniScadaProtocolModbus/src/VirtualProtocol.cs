/*
 * Simulates a Modbus bus in memory, with no hardware behind it. Each device address maps to a
 * dictionary of 16-bit registers, created on first access and seeded with a fixed register set
 * chosen by the gate id. Reads go through ReadMultiple and ReadSingle, which drift some seeded
 * values at most once per randomizeTime seconds and fill unknown registers with random words that
 * then stay fixed. Writes store words directly into the same dictionaries. SearchDevices walks the
 * base class's address range, builds a ModbusDevice against this protocol for each address,
 * registers it with refresh and reports it to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Protocol whose whole state lives in the environment field; Open and Close do nothing, so it
    /// counts as active from construction until disposal.
    /// </summary>
    public class VirtualProtocol : ModbusProtocolBase, IDisposable
    {
        /// <summary>
        /// Leaves _gateId at its field default of 98, so devices get whichever seed branch in
        /// VirtualDevice matches that id; randomizeTime is the drift interval in seconds.
        /// </summary>
        public VirtualProtocol(PropertyDefinitions<PropertyDefinition> propertyDefinitions, int randomizeTime = 30)
            : base("Virtual", propertyDefinitions)
        {
            environment = new Dictionary<int, Dictionary<int, ushort>>();
            this.randomizeTime = randomizeTime;
        }

        /// <summary>
        /// The gate id passed here picks the register seed used for every device this instance
        /// creates.
        /// </summary>
        public VirtualProtocol(int gateId, ushort fromAddress, ushort toAddress, int randomizeTime, uint alarmRefresSleepMs, PropertyDefinitions<PropertyDefinition> propertyDefinitions)
            : base("Virtual", fromAddress, toAddress, alarmRefresSleepMs, propertyDefinitions)
        {
            environment = new Dictionary<int, Dictionary<int, ushort>>();
            this.randomizeTime = randomizeTime;
            this._gateId = gateId;
        }

        /// <summary>
        /// Returns true for every value, so the two range checks in SearchDevices never throw.
        /// </summary>
        private static bool ValidDeviceAddress(ushort address) { return true; }

        /// <summary>
        /// Active is true while the register map exists; Dispose(true) sets it to null, which makes
        /// this false.
        /// </summary>
        protected override bool GetActiveStatus()
        {
            return environment != null;
        }

        /// <summary>
        /// Nothing to open, because all devices live in the environment dictionary.
        /// </summary>
        public override void Open()
        {
        }

        public override void Close()
        {
            // ** empty **
        }

        /// <summary>
        /// Every exception is logged and swallowed, so the caller only sees what was reported
        /// through the three progress objects.
        /// </summary>
        public override async Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress, IProgress<string> busyContentProgress)
        {
            try
            {
                // Close and Open are no-ops here, so this restart leaves the existing device
                // registers untouched.
                if (Active)
                    Close();
                Open();

                // The range comes from the base class; a reversed range is swapped below rather
                // than rejected.
                ushort toAddress = MaxAddress;
                ushort fromAddress = MinAddress;
                int numOfDevices = 0;
                int found = 0;
                // Both checks pass every address, because ValidDeviceAddress returns true
                // unconditionally.
                if (!ValidDeviceAddress(fromAddress)) throw new ArgumentOutOfRangeException("toAddress", toAddress, "Modbus addresses must be between 1 and 126 inclusive.");
                if (!ValidDeviceAddress(toAddress)) throw new ArgumentOutOfRangeException("toAddress", toAddress, "Modbus addresses must be between 1 and 126 inclusive.");
                // Example: MinAddress 10 and MaxAddress 3 are swapped to scan 3 through 10.
                if (fromAddress > toAddress)
                {
                    ushort swap = fromAddress;
                    fromAddress = toAddress;
                    toAddress = swap;
                }

                // Inclusive count, e.g. addresses 1 to 10 give 10.
                numOfDevices = (toAddress - fromAddress) + 1;
                // First clear any register we may have registered earlier
                refresh?.Clear();
                busyContentProgress?.Report("Start searching Modbus devices...");

                // Cancellation is checked only between addresses; the current probe always
                // completes first.
                for (ushort address = fromAddress; address <= toAddress; address++)
                {
                    if (token.IsCancellationRequested)
                    {
                        Logger.ToLog("Cancel request received.", System.Diagnostics.TraceEventType.Information);
                        break;
                    }

                    // Reports the fraction done before probing, e.g. with 1 to 10 the values run
                    // 0.0, 0.1 ... 0.9; 1.0 is never reported inside the loop.
                    progress.Report((double)(address - fromAddress) / numOfDevices);
                    IDevice probe = null;
                    // Any exception from building the device leaves probe null, and the address is
                    // counted as empty.
                    try
                    {
                        busyContentProgress?.Report($"Searching address {address} ...");
                        // The ModbusDevice receives this protocol, so whatever registers it reads
                        // are served from the in-memory map.
                        probe = new ModbusDevice(this, address, this);
                    }
                    catch (System.TimeoutException e)
                    {
                        Logger.ToLog("CreateDevice timeout exception! Message: {0}", e.Message);
                        // ** nothing found on address, we did not get any respond **
                    }
                    catch (Exception e)
                    {
                        Logger.ToLog("CreateDevice other exception! Message: {0}", e.Message);
                    }

                    // Only a successfully built device is added to refresh and counted in found.
                    if (probe != null)
                    {
                        refresh.AddDevice(probe);
                        newDevice.Report(probe);
                        found++;
                        busyContentProgress?.Report($"Found {found}/{numOfDevices} device. Device name: {probe.Name}, serial: {probe.Serial}, address: {probe.Id}...");
                    }
                    else
                        busyContentProgress?.Report($"Nothing found on address {address}... {found}/{numOfDevices} devices found.");

                    probe = null;
                }

                // Also reached after a cancel, so the finished message and the delay below still
                // run.
                busyContentProgress?.Report($"Searching Modbus devices finished! Found {found}/{numOfDevices} devices.");
                // Holds the final status for two seconds; the delay does not observe the
                // cancellation token.
                await Task.Delay(2000);
            }
            catch (Exception e)
            {
                Logger.ToLog("Exception in SearchDevices! Message: {0}", e.Message);
            }
        }

        /// <summary>
        /// Blocks the calling thread for readTimeout milliseconds instead of storing a timeout; -1
        /// blocks indefinitely and other negative values make Thread.Sleep throw.
        /// </summary>
        public override void SetReadTimeout(int readTimeout)
        {
            System.Threading.Thread.Sleep(readTimeout);
        }

        public override void ResetReadTimeout()
        {
        }

        /// <summary>
        /// Dispatches on the holding flag; both branches end in the same register map, so input and
        /// holding registers share one address space per device.
        /// </summary>
        public override ushort[] ReadRegisters(bool holding, byte device, ushort register, ushort length = 1)
        {
            if (holding)
                return ReadHoldingRegisters(device, register, length);
            else
                return ReadInputRegisters(device, register, length);
        }

        /// <summary>
        /// Neither awaited method does asynchronous work, so the returned task finishes
        /// synchronously.
        /// </summary>
        public override async Task<ushort[]> ReadRegistersAsync(bool holding, byte device, ushort register, ushort length = 1)
        {
            if (holding)
                return await ReadHoldingRegistersAsync(device, register, length);
            else
                return await ReadInputRegistersAsync(device, register, length);
        }

        /// <summary>
        /// deviceData goes unused; the ushort overload of ReadMultiple looks the device up again,
        /// creating it if needed.
        /// </summary>
        public override ushort[] ReadInputRegisters(byte device, ushort register, ushort length = 1)
        {
            Dictionary<int, ushort> deviceData = VirtualDevice(device);
            return ReadMultiple(device, register, length);
        }

        /// <summary>
        /// Runs synchronously despite the async signature; the result is wrapped in a completed
        /// task.
        /// </summary>
        public override async Task<ushort[]> ReadInputRegistersAsync(byte device, ushort register, ushort length = 1)
        {
            Dictionary<int, ushort> deviceData = VirtualDevice(device);
            return ReadMultiple(device, register, length);
        }

        /// <summary>
        /// Reads from the dictionary fetched here, creating and seeding the device on first access.
        /// </summary>
        public override ushort[] ReadHoldingRegisters(byte device, ushort register, ushort length = 1)
        {
            Dictionary<int, ushort> deviceData = VirtualDevice(device);
            return ReadMultiple(deviceData, register, length);
        }

        public override async Task<ushort[]> ReadHoldingRegistersAsync(byte device, ushort register, ushort length = 1)
        {
            Dictionary<int, ushort> deviceData = VirtualDevice(device);
            return ReadMultiple(deviceData, register, length);
        }

        /// <summary>
        /// Writes buffer[0] at register, buffer[1] at register+1, and so on.
        /// </summary>
        public override void WriteMultipleRegisters(byte device, ushort register, ushort[] buffer)
        {
            // The logged count is buffer[0], the first value, so an empty buffer throws
            // IndexOutOfRangeException here before any write.
            Logger.ToLog($"WriteMultipleRegisters device={device}, register={register:X4}, # of value = {buffer[0]}", System.Diagnostics.TraceEventType.Verbose);
            WriteSingle(device, register, buffer);
        }

        /// <summary>
        /// The write completes before returning; the task is already finished when handed back.
        /// </summary>
        public override Task WriteSingleRegisterAsync(byte device, ushort register, ushort buffer)
        {
            Logger.ToLog($"WriteSingleRegister device={device}, register={register:X4}, # of value = {buffer}", System.Diagnostics.TraceEventType.Verbose);
            WriteSingle(device, register, buffer);
            return Task.FromResult(true);
        }

        public override void WriteSingleRegister(byte device, ushort register, ushort buffer)
        {
            Logger.ToLog($"WriteSingleRegister device={device}, register={register:X4}, # of value = {buffer}", System.Diagnostics.TraceEventType.Verbose);
            WriteSingle(device, register, buffer);
        }

        /// <summary>
        /// Returns the register map for an address, creating and seeding it on first use so every
        /// later read and write sees the same dictionary.
        /// </summary>
        private Dictionary<int, System.UInt16> VirtualDevice(ushort address)
        {
            Dictionary<int, System.UInt16> device;
            // An existing device is returned as is, keeping every earlier write and drift.
            if (environment.ContainsKey(address))
                device = environment[address];
            else
            {
                // Seeding writes go straight into the new dictionary, because the device is not
                // yet in environment and the ushort overloads would look it up and seed it again.
                device = new Dictionary<int, ushort>();
                // All four branches write the same registers with the same values; they differ
                // only in 0x810A, 0x810B and the strings at 0x8120 and 0x8140.
                if (_gateId == Globals.VirtualPortS) //Virtual energy device
                {
                    WriteSingle(device, 0x801A, 1); // HR_UNIT_CATEGORY
                    WriteSingle(device, 0x810A, 0x040A); // HR_ENERGY_DEVICE_TYPE
                    WriteSingle(device, 0x810B, 0x020A); // HR_SOFTWARE_VERSION
                    WriteSingle(device, 0x8120, DataConvert.FromString("Virtual device Energy", 20, true));
                    WriteSingle(device, 0x8140, DataConvert.FromString("Energy", 20, true));
                    WriteSingle(device, 0x8160, DataConvert.FromString("Dorrevia A/S", 20, true));
                    // The serial string ends in the address, e.g. address 7 gives "000-00-0000-7",
                    // so each device's serial differs.
                    WriteSingle(device, 0x81A0, DataConvert.FromString($"000-00-0000-{address}", 20, true));
                    WriteSingle(device, 0x8180, DataConvert.FromString("In-memory device", 20, true));
                    WriteSingle(device, 0x8202, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8404, DataConvert.FromInt32(40, true));
                    WriteSingle(device, 0x81C2, DataConvert.FromInt32(20, true));
                    WriteSingle(device, 0x81C4, DataConvert.FromInt32(60, true));
                    WriteSingle(device, 0x8200, DataConvert.FromInt32(50, true));
                    WriteSingle(device, 0x81C0, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8206, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8402, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(10, true));
                    // This write replaces the 10 just stored, so the device starts with 0 at
                    // 0x8208.
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(0, true));
                    WriteSingle(device, 0x801C, DataConvert.FromFloat(50f, true));
                    WriteSingle(device, 0x8012, 0x0000);
                    WriteSingle(device, 0x8013, 0x0000);
                    WriteSingle(device, 0x8014, 0x0000);
                    WriteSingle(device, 0x8016, 0x0000);
                    WriteSingle(device, 0x8017, 0x0000);
                    WriteSingle(device, 0x8018, 0x0000);
                    WriteSingle(device, 0x8019, 0x0000);
                    WriteSingle(device, 0x802A, 1);
                    WriteSingle(device, 0x802B, 1);
                    WriteSingle(device, 0x8022, 1);
                }
                else if (_gateId == Globals.VirtualPortM) //Virtual medium heat device
                {
                    WriteSingle(device, 0x801A, 1); // HR_UNIT_CATEGORY
                    WriteSingle(device, 0x810A, 0x0100); // HR_ENERGY_DEVICE_TYPE
                    WriteSingle(device, 0x810B, 0x020A); // HR_SOFTWARE_VERSION
                    WriteSingle(device, 0x8120, DataConvert.FromString("Virtual device Medium", 20, true));
                    WriteSingle(device, 0x8140, DataConvert.FromString("Medium", 20, true));
                    WriteSingle(device, 0x8160, DataConvert.FromString("Dorrevia A/S", 20, true));
                    WriteSingle(device, 0x81A0, DataConvert.FromString($"000-00-0000-{address}", 20, true));
                    WriteSingle(device, 0x8180, DataConvert.FromString("In-memory device", 20, true));
                    WriteSingle(device, 0x8202, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8404, DataConvert.FromInt32(40, true));
                    WriteSingle(device, 0x81C2, DataConvert.FromInt32(20, true));
                    WriteSingle(device, 0x81C4, DataConvert.FromInt32(60, true));
                    WriteSingle(device, 0x8200, DataConvert.FromInt32(50, true));
                    WriteSingle(device, 0x81C0, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8206, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8402, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(10, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(0, true));
                    WriteSingle(device, 0x801C, DataConvert.FromFloat(50f, true));
                    WriteSingle(device, 0x8012, 0x0000);
                    WriteSingle(device, 0x8013, 0x0000);
                    WriteSingle(device, 0x8014, 0x0000);
                    WriteSingle(device, 0x8016, 0x0000);
                    WriteSingle(device, 0x8017, 0x0000);
                    WriteSingle(device, 0x8018, 0x0000);
                    WriteSingle(device, 0x8019, 0x0000);
                    WriteSingle(device, 0x802A, 1);
                    WriteSingle(device, 0x802B, 1);
                    WriteSingle(device, 0x8022, 1);
                }
                else if (_gateId == Globals.VirtualPortL) //Virtual large heat device
                {
                    WriteSingle(device, 0x801A, 1); // HR_UNIT_CATEGORY
                    WriteSingle(device, 0x810A, 0x0014); // HR_ENERGY_DEVICE_TYPE
                    WriteSingle(device, 0x810B, 0x020A); // HR_SOFTWARE_VERSION
                    WriteSingle(device, 0x8120, DataConvert.FromString("Virtual device Large", 20, true));
                    WriteSingle(device, 0x8140, DataConvert.FromString("Large", 20, true));
                    WriteSingle(device, 0x8160, DataConvert.FromString("Dorrevia A/S", 20, true));
                    WriteSingle(device, 0x81A0, DataConvert.FromString($"000-00-0000-{address}", 20, true));
                    WriteSingle(device, 0x8180, DataConvert.FromString("In-memory device", 20, true));
                    WriteSingle(device, 0x8202, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8404, DataConvert.FromInt32(40, true));
                    WriteSingle(device, 0x81C2, DataConvert.FromInt32(20, true));
                    WriteSingle(device, 0x81C4, DataConvert.FromInt32(60, true));
                    WriteSingle(device, 0x8200, DataConvert.FromInt32(50, true));
                    WriteSingle(device, 0x81C0, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8206, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8402, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(10, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(0, true));
                    WriteSingle(device, 0x801C, DataConvert.FromFloat(50f, true));
                    WriteSingle(device, 0x8012, 0x0000);
                    WriteSingle(device, 0x8013, 0x0000);
                    WriteSingle(device, 0x8014, 0x0000);
                    WriteSingle(device, 0x8016, 0x0000);
                    WriteSingle(device, 0x8017, 0x0000);
                    WriteSingle(device, 0x8018, 0x0000);
                    WriteSingle(device, 0x8019, 0x0000);
                    WriteSingle(device, 0x802A, 1);
                    WriteSingle(device, 0x802B, 1);
                    WriteSingle(device, 0x8022, 1);
                }
                else // Virtual CO6 device
                {
                    WriteSingle(device, 0x801A, 1); // HR_UNIT_CATEGORY
                    WriteSingle(device, 0x810A, 0x0101); // HR_ENERGY_DEVICE_TYPE
                    WriteSingle(device, 0x810B, 0x0100); // HR_SOFTWARE_VERSION
                    WriteSingle(device, 0x8120, DataConvert.FromString("Virtual device CO6", 20, true));
                    WriteSingle(device, 0x8140, DataConvert.FromString("CO6", 20, true));
                    WriteSingle(device, 0x8160, DataConvert.FromString("Dorrevia A/S", 20, true));
                    WriteSingle(device, 0x81A0, DataConvert.FromString($"000-00-0000-{address}", 20, true));
                    WriteSingle(device, 0x8180, DataConvert.FromString("In-memory device", 20, true));
                    WriteSingle(device, 0x8202, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8404, DataConvert.FromInt32(40, true));
                    WriteSingle(device, 0x81C2, DataConvert.FromInt32(20, true));
                    WriteSingle(device, 0x81C4, DataConvert.FromInt32(60, true));
                    WriteSingle(device, 0x8200, DataConvert.FromInt32(50, true));
                    WriteSingle(device, 0x81C0, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8206, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8402, DataConvert.FromFloat(1f, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(10, true));
                    WriteSingle(device, 0x8208, DataConvert.FromInt32(0, true));
                    WriteSingle(device, 0x801C, DataConvert.FromFloat(50f, true));
                    WriteSingle(device, 0x8012, 0x0000);
                    WriteSingle(device, 0x8013, 0x0000);
                    WriteSingle(device, 0x8014, 0x0000);
                    WriteSingle(device, 0x8016, 0x0000);
                    WriteSingle(device, 0x8017, 0x0000);
                    WriteSingle(device, 0x8018, 0x0000);
                    WriteSingle(device, 0x8019, 0x0000);
                    WriteSingle(device, 0x802A, 1);
                    WriteSingle(device, 0x802B, 1);
                    WriteSingle(device, 0x8022, 1);

                }
                // Stored only after seeding, so the map is complete before any other code can see
                // it.
                environment.Add(address, device);
            }
            return device;
        }

        /// <summary>
        /// Adds small random steps to the seeded values of every known device, no more than once
        /// per randomizeTime seconds.
        /// </summary>
        private void Randomize()
        {
            // Runs only when more than randomizeTime seconds have passed since last; last starts
            // at construction, so with the default of 30 the first drift comes at least 30 s after
            // creating the protocol.
            if (DateTime.Now.AddSeconds(-randomizeTime) > last)
            {
                // Set before the loop so the nested ReadMultiple calls, which reach ReadSingle and
                // thus Randomize again, find the window not yet elapsed and return at once.
                last = DateTime.Now;
                // A register missing from a device is filled with a random word by ReadSingle
                // during these reads.
                foreach (KeyValuePair<int, Dictionary<int, ushort>> pair in environment)
                {
                    Logger.ToLog($"Randomize device {pair.Key}", System.Diagnostics.TraceEventType.Verbose);
                    // Each rnd.Next(-3, 3) yields an integer from -3 to 2, since the upper bound
                    // is exclusive.
                    WriteSingle(pair.Value, 0x8202, DataConvert.FromFloat(DataConvert.ToFloat(ReadMultiple(pair.Value, 0x8202, 2), true) + rnd.Next(-3, 3), true));

                    // 0x8202 is stepped twice per pass, so its total change runs from -6 to 4,
                    // e.g. 1.0 - 3 + 2 = 0.0.
                    WriteSingle(pair.Value, 0x8202, DataConvert.FromFloat(DataConvert.ToFloat(ReadMultiple(pair.Value, 0x8202, 2), true) + rnd.Next(-3, 3), true));
                    WriteSingle(pair.Value, 0x8404, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x8404, 2), true) + rnd.Next(-3, 3), true));
                    // Draws from -3 to 2, and the next line turns 0 into 1, so 0x81C2 changes on
                    // every pass, e.g. 20 becomes 17, 18, 19, 21 or 22.
                    int x = rnd.Next(-3, 3);
                    if (x == 0) x = 1;
                    // Every float value in this block is derived from the two registers at 0x8202,
                    // while every int value is derived from the register that is written.
                    WriteSingle(pair.Value, 0x81C2, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x81C2, 2), true) + x, true));
                    WriteSingle(pair.Value, 0x81C4, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x81C4, 2), true) + rnd.Next(-3, 3), true));
                    WriteSingle(pair.Value, 0x8200, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x8200, 2), true) + rnd.Next(-3, 3), true));
                    // Uses 0x8202 after both of this pass's steps, so these three values follow it
                    // within -3 to +2.
                    WriteSingle(pair.Value, 0x81C0, DataConvert.FromFloat(DataConvert.ToFloat(ReadMultiple(pair.Value, 0x8202, 2), true) + rnd.Next(-3, 3), true));
                    WriteSingle(pair.Value, 0x8206, DataConvert.FromFloat(DataConvert.ToFloat(ReadMultiple(pair.Value, 0x8202, 2), true) + rnd.Next(-3, 3), true));
                    WriteSingle(pair.Value, 0x8402, DataConvert.FromFloat(DataConvert.ToFloat(ReadMultiple(pair.Value, 0x8202, 2), true) + rnd.Next(-3, 3), true));
                    // Like 0x8202, 0x8208 is stepped twice, for a total change from -6 to 4.
                    WriteSingle(pair.Value, 0x8208, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x8208, 2), true) + rnd.Next(-3, 3), true));
                    WriteSingle(pair.Value, 0x8208, DataConvert.FromInt32(DataConvert.ToInt32(ReadMultiple(pair.Value, 0x8208, 2), true) + rnd.Next(-3, 3), true));

                }
            }
        }

        /// <summary>
        /// Every read goes through here, so any read can trigger the periodic drift first.
        /// </summary>
        private ushort ReadSingle(Dictionary<int,ushort> device, ushort register)
        {
            Randomize();
            // A random word from 0 to 65534, used only when the register has never been written or
            // read.
            ushort data = (ushort)rnd.Next(ushort.MaxValue);
            // An unknown register keeps the random value stored below, so repeated reads of it
            // return the same word.
            if (device.ContainsKey(register))
            {
                data = device[register];
            }
            else
            {
                device.Add(register, data);
            }

            // Reads in this class always report success.
            LastOperationStatus = true;
            return data;
        }

        /// <summary>
        /// Looks the device up by address, creating and seeding it if needed.
        /// </summary>
        private ushort ReadSingle(ushort device, ushort address)
        {
            return ReadSingle(VirtualDevice(device), address);
        }

        /// <summary>
        /// Reads length consecutive registers; the address wraps in 16 bits, e.g. register 0xFFFF
        /// with length 2 reads 0xFFFF then 0x0000.
        /// </summary>
        private ushort[] ReadMultiple(Dictionary<int, ushort> device, ushort register, uint length)
        {
            ushort[] data = new ushort[length];
            for (ushort i = 0; i < length; i++)
            {
                data[i] = ReadSingle(device, (ushort)(register + i));
            }
            LastOperationStatus = true;
            return data;
        }

        /// <summary>
        /// Same loop as the dictionary overload, but resolves the device by address first, creating
        /// it if needed.
        /// </summary>
        private ushort[] ReadMultiple(ushort device, ushort register, uint length)
        {
            Dictionary<int, ushort> dev = VirtualDevice(device);
            ushort[] data = new ushort[length];
            for (ushort i = 0; i < length; i++)
            {
                data[i] = ReadSingle(dev, (ushort)(register + i));
            }
            LastOperationStatus = true;
            return data;
        }

        /// <summary>
        /// Inserts or overwrites; a write never fails and never triggers the drift.
        /// </summary>
        private void WriteSingle(Dictionary<int, ushort> device, ushort register, ushort data)
        {
            if (device.ContainsKey(register))
            {
                device[register] = data;
            }
            else
                device.Add(register, data);

            LastOperationStatus = true;
        }

        /// <summary>
        /// Writes the array to consecutive registers, wrapping past 0xFFFF to 0x0000 as the reads
        /// do.
        /// </summary>
        private void WriteSingle(Dictionary<int, ushort> device, ushort register, ushort[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                WriteSingle(device, (ushort)(register + i), data[i]);
            }
            LastOperationStatus = true;
        }

        /// <summary>
        /// Resolves the device once, so a first write to a new address seeds it before the data is
        /// stored over the seeded values.
        /// </summary>
        private void WriteSingle(ushort device, ushort register, ushort[] data)
        {
            Dictionary<int, ushort> device1 = VirtualDevice(device);
            for (int i = 0; i < data.Length; i++)
            {
                WriteSingle(device1, (ushort)(register + i), data[i]);
            }
        }

        /// <summary>
        /// A write to a register also set by the seed replaces that value, which Randomize then
        /// drifts from.
        /// </summary>
        private void WriteSingle(ushort device, ushort register, ushort data)
        {
            Dictionary<int, ushort> device1 = VirtualDevice(device);
            WriteSingle(device1, register, data);
        }
        
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The register map is dropped only on explicit disposal; base.Dispose runs on every call,
        /// including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // After this, GetActiveStatus returns false.
                    environment = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion
        /// <summary>
        /// One generator shared by the random fill in ReadSingle and the drift in Randomize.
        /// </summary>
        private Random rnd = new Random();

        /// <summary>
        /// Time of the last drift; Randomize compares it with randomizeTime.
        /// </summary>
        private DateTime last = DateTime.Now;

        /// <summary>
        /// Default gate id, kept when the shorter constructor is used; VirtualDevice compares it
        /// with the Globals virtual port ids.
        /// </summary>
        int _gateId = 98;

        /// <summary>
        /// Minimum number of seconds between drift passes.
        /// </summary>
        private int randomizeTime;
        /// <summary>
        /// Device address to map of register address to 16-bit value; filled lazily by
        /// VirtualDevice and set to null by Dispose.
        /// </summary>
        private Dictionary<int, Dictionary<int, System.UInt16>> environment;
    }
}
