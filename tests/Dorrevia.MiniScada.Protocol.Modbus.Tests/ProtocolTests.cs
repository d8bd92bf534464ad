using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Dorrevia.MiniScada.Exceptions;
using Dorrevia.MiniScada.Interface;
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
