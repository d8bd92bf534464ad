using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Exceptions;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Xunit;

namespace Dorrevia.MiniScada.Protocol.Modbus.Tests
{
    /// <summary>
    /// The Modbus protocols as DeviceService creates them, with the property definitions file shipped with part 018.
    /// </summary>
    public class ProtocolTests
    {
        private static PropertyDefinitions<PropertyDefinition> Definitions()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dorrevia.MiniScada.Properties.xml");
            return PropertiesXmlSerializer.FilterModbus(PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinition>>(file));
        }

        private static List<IDevice> Search(IProtocol protocol)
        {
            var found = new Reporter<IDevice>();
            protocol.SearchDevices(CancellationToken.None, found, new Reporter<double>(), null).GetAwaiter().GetResult();
            return found.Items.Distinct().ToList();
        }

        [Theory]
        [InlineData(99, "Virtual device Energ", "Energy", "4.10")]
        [InlineData(100, "Virtual device Mediu", "Medium", "1.00")]
        [InlineData(101, "Virtual device Large", "Large", "0.20")]
        public void SearchOnVirtualGateFindsTheDevicesOfItsAddressRange(int gate, string name, string model, string version)
        {
            using (var protocol = new VirtualProtocol(gate, 3, 5, 30, 1000, Definitions()))
            {
                var devices = Search(protocol);

                Assert.Equal(new[] { 3, 4, 5 }, devices.Select(d => d.Id));
                Assert.Equal(new[] { "000-00-0000-3", "000-00-0000-4", "000-00-0000-5" }, devices.Select(d => d.Serial));
                Assert.Equal(name, devices[0].Name);
                Assert.All(devices, d => Assert.Equal(model, d.Model));
                Assert.All(devices, d => Assert.Equal(version, d.Version));
                // 33034 holds the register of every model and one point per model: only the device's own joins it.
                Assert.Equal(2, devices[0].Properties.Count(p => p.Address == 33034));
            }
        }

        [Fact]
        public void RegistersAreReadAndHoldingRegistersWrittenAndReadBack()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();

                Assert.Equal(1.0, device.GetProperty<double>(NovoConProperty.ActualFlowRate, true));
                Assert.Equal(NovoConUnit.Percent, device.GetProperty<NovoConUnit>(NovoConProperty.FlowRateSetpointUnitId, true));

                ((IWrite)device.Properties.Single(p => p.Address == 32803)).FromString("3");
                Assert.True(device.SetProperty(NovoConProperty.HeatingDesignFlow, 123.5));
                Assert.True(device.SetProperty(NovoConProperty.DeviceName, "Valve 7"));
                Assert.True(device.SetProperty(NovoConProperty.FlowRateSetpointUnitId, NovoConUnit.GPM));

                Assert.Equal(3, device.GetProperty<int>(NovoConProperty.ActuatorSpeed, true));
                Assert.Equal(123.5, device.GetProperty<double>(NovoConProperty.HeatingDesignFlow, true));
                Assert.Equal("Valve 7", device.GetProperty<string>(NovoConProperty.DeviceName, true));
                Assert.Equal(NovoConUnit.GPM, device.GetProperty<NovoConUnit>(NovoConProperty.FlowRateSetpointUnitId, true));
                // "Va" "lv": the text reached the device registers, high byte first.
                Assert.Equal(new ushort[] { 0x5661, 0x6C76 }, protocol.ReadHoldingRegisters(1, 33056, 2));
            }
        }

        [Fact]
        public void AlarmsAreReadFromTheirBitsOfTheAlarmRegister()
        {
            using (var protocol = new VirtualProtocol(101, 1, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();
                protocol.WriteSingleRegister(1, 33536, 0x0004);

                var names = new[] { "AH", "AHH", "AL", "T1", "AVH", "AVHH", "AVL", "BH1", "BH2", "B1", "B2", "BL1", "T2", "23", "24", "25" };

                Assert.True(device.RefreshAlarms());
                Assert.Equal(names.ToDictionary(n => "Alarm " + n, n => n == "AL"), device.GetAlarms());
                Assert.True(device.HasAlarm);
            }
        }

        [Fact]
        public void RequestOnAPortWithNoDeviceFailsCleanly()
        {
            using (var protocol = new Protocol("/dev/ttyMiniScadaNone", 19200, 8, Parity.None, StopBits.One, 200, 1, 2, 1000, Definitions()))
            {
                Assert.Throws<ModbusPortException>(() => protocol.Open());
                Assert.Empty(Search(protocol));
                Assert.False(protocol.Active);
            }
        }

        [Fact]
        public async Task AnalogPointWrittenAsyncReachesBothRegisters()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();

                Assert.True(await ((IWrite)device.Properties.Single(p => p.Address == 32796)).WriteSingleAsync(123.456));
                Assert.Equal(123.456, device.GetProperty<double>(NovoConProperty.HeatingDesignFlow, true), 3);
            }
        }

        [Fact]
        public async Task LongPointWrittenSingleReachesBothRegisters()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();
                var point = (IWrite)device.Properties.Single(p => p.Address == 33280);

                Assert.True(point.WriteSingle(70000));
                Assert.Equal(70000, device.GetProperty<int>(NovoConProperty.FlowRateSetpoint, true));
                Assert.True(await point.WriteSingleAsync(80000));
                Assert.Equal(80000, device.GetProperty<int>(NovoConProperty.FlowRateSetpoint, true));
            }
        }

        [Fact]
        public async Task TextPointWrittenSingleReachesEveryRegister()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();
                var point = (IWrite)device.Properties.Single(p => p.Address == 33056);

                Assert.True(point.WriteSingle("Valve 7"));
                Assert.Equal("Valve 7", device.GetProperty<string>(NovoConProperty.DeviceName, true));
                Assert.True(await point.WriteSingleAsync("Valve 8"));
                Assert.Equal("Valve 8", device.GetProperty<string>(NovoConProperty.DeviceName, true));
            }
        }

        [Fact]
        public void PrepareWaitsForADeviceAlreadyPreparingItsFlash()
        {
            using (var protocol = new UpdateRegister(2, 3))
            {
                Assert.True(protocol.Prepare(new BootloaderDevice { Id = 1 }));
                Assert.Empty(protocol.Written);
            }
        }

        [Fact]
        public void RefresherGoesOnAfterARefreshThrows()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            using (var refresher = new DeviceRefresher(10))
            using (var refreshedAgain = new ManualResetEventSlim())
            {
                var calls = 0;
                refresher.OnDeviceRefresh = (sender, e) =>
                {
                    if (Interlocked.Increment(ref calls) == 1)
                        throw new InvalidOperationException();
                    refreshedAgain.Set();
                };
                refresher.AddDevice(Search(protocol).Single());

                Assert.True(refreshedAgain.Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void RefresherDropsADeviceClearedWhileItIsRefreshed()
        {
            using (var protocol = new VirtualProtocol(100, 1, 1, 30, 1000, Definitions()))
            using (var refresher = new DeviceRefresher(10))
            using (var refreshing = new ManualResetEventSlim())
            {
                var calls = 0;
                refresher.OnDeviceRefresh = (sender, e) =>
                {
                    if (Interlocked.Increment(ref calls) == 1)
                    {
                        refreshing.Set();
                        Thread.Sleep(300);
                    }
                };
                refresher.AddDevice(Search(protocol).Single());

                Assert.True(refreshing.Wait(TimeSpan.FromSeconds(10)));
                refresher.Clear();
                Thread.Sleep(500);
                Assert.Equal(1, calls);
            }
        }

        /// <summary>
        /// A device whose firmware update register reads the given values in turn; writes are only recorded.
        /// </summary>
        private sealed class UpdateRegister : Protocol
        {
            private readonly Queue<ushort> reads;
            public readonly List<ushort> Written = new List<ushort>();

            public UpdateRegister(params ushort[] reads)
                : base("/dev/ttyMiniScadaNone", 19200, 8, Parity.None, StopBits.One, 200, 1, 1, 1000, Definitions())
            {
                this.reads = new Queue<ushort>(reads);
            }

            public override void SetReadTimeout(int readTimeout)
            {
            }

            public override ushort[] ReadHoldingRegisters(byte device, ushort register, ushort length = 1) => new[] { reads.Dequeue() };

            public override void WriteSingleRegister(byte device, ushort register, ushort buffer) => Written.Add(buffer);
        }

        private sealed class BootloaderDevice : IBootloaderDevice
        {
            public int Id { get; set; }
            public IDevice Device { get; set; }
            public bool AllowUpdate { get; set; }
            public bool IsPreparedForUpdate { get; set; }
            public string Status { get; set; }
            public string FirmwareVersion { get; set; }
            public bool IsVersionCompatible(IList<INovoconFirmwareVersion> forbiddenVersions) => true;
        }

        private sealed class Reporter<T> : IProgress<T>
        {
            public readonly List<T> Items = new List<T>();

            public void Report(T value)
            {
                lock (Items)
                    Items.Add(value);
            }
        }
    }
}
