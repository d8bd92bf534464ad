using System;
using System.Collections.Generic;
using System.IO;
using System.IO.BACnet;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Xunit;

namespace Dorrevia.MiniScada.Protocol.BACnet.Tests
{
    /// <summary>
    /// The BACnet protocols as DeviceService creates them, with the property definitions file shipped with part 018.
    /// </summary>
    public class ProtocolTests
    {
        private static PropertyDefinitions<PropertyDefinitionExt> Definitions()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dorrevia.MiniScada.Properties.xml");
            return PropertiesXmlSerializer.FilterBACnet(PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinitionExt>>(file));
        }

        private static List<IDevice> Search(IProtocol protocol)
        {
            var found = new Reporter<IDevice>();
            protocol.SearchDevices(CancellationToken.None, found, new Reporter<double>(), null).GetAwaiter().GetResult();
            return found.Items.Distinct().ToList();
        }

        private static BACnetProperty Property(IDevice device, int address)
        {
            return device.Properties.Cast<BACnetProperty>().Single(p => p.Address == address);
        }

        [Theory]
        [InlineData(99, "NovoCon-S-#00010010", "Energy", "4.10")]
        [InlineData(100, "NovoCon-M-#00010010", "Medium", "1.0")]
        [InlineData(101, "NovoCon-L-#00010010", "Large", "0.2")]
        public void SearchOnVirtualGateFindsTheDevicesOfItsAddressRange(int gate, string firstName, string model, string version)
        {
            using (var protocol = new VirtualProtocol(gate, 3, 30, 1000, Definitions()))
            {
                var devices = Search(protocol);

                Assert.Equal(new[] { 1, 2, 3 }, devices.Select(d => d.Id));
                Assert.Equal(new[] { "10010", "10020", "10030" }, devices.Select(d => d.Serial));
                Assert.Equal(firstName, devices[0].Name);
                Assert.All(devices, d => Assert.Equal(model, d.Model));
                Assert.All(devices, d => Assert.Equal(version, d.Version));
            }
        }

        [Fact]
        public void PropertiesAreReadAndAWrittenValueIsReadBack()
        {
            using (var protocol = new VirtualProtocol(99, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();
                // Actuator Mode, T1 and T1 Unit of the Energy model in the shipped definitions.
                var mode = Property(device, 50110);

                mode.FromString("7");
                device.Refresh();

                Assert.InRange((float)Property(device, 50010).Value, 0f, 50f);
                Assert.Equal((uint)BacnetUnitsId.UNITS_DEGREES_CELSIUS, Property(device, 50012).Value);
                Assert.Equal(7u, mode.Value);

                // A notification class object in a device's object list is no point of the model.
                var objects = new List<BacnetValue> { new BacnetValue(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 1) };
                Assert.Empty(objects.JoinValues(Definitions(), () => "4.10", () => "Energy"));
            }
        }

        [Fact]
        public void AfterAWarmResetRefreshReadsNonVolatilePropertiesAgain()
        {
            using (var protocol = new VirtualProtocol(99, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();
                device.Refresh();

                Assert.True(device.WarmReset(protocol));
                device.Refresh();

                // T1 Unit is not refreshed always, so only a full read fills the rebuilt property.
                Assert.Equal((uint)BacnetUnitsId.UNITS_DEGREES_CELSIUS, Property(device, 50012).Value);
            }
        }

        [Fact]
        public void AlarmsAreRead()
        {
            using (var protocol = new VirtualProtocol(100, 1, 30, 1000, Definitions()))
            {
                var device = Search(protocol).Single();

                var names = new[] { "AH", "AHH", "AL", "T1", "AVH", "AVHH", "AVL", "BH1", "BH2", "B1", "T2", "23", "24" };

                Assert.Equal(names.ToDictionary(n => "Alarm " + n, n => false), device.GetAlarms());
                Assert.False(device.HasAlarm);
            }
        }

        [Fact]
        public void RefresherRaisesItsRefreshEventForAFoundDevice()
        {
            using (var protocol = new VirtualProtocol(101, 1, 30, 1000, Definitions()))
            using (var refresher = new DeviceRefresher(50))
            using (var refreshed = new ManualResetEventSlim())
            {
                var refreshedId = -1;
                refresher.OnDeviceRefresh = (sender, e) => { refreshedId = e.DeviceId; refreshed.Set(); };

                var device = Search(protocol).Single();
                refresher.AddDevice(device);

                Assert.True(refreshed.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(device.Id, refreshedId);
            }
        }

        [Fact]
        public void SearchOnAPortWithNoDeviceFailsNamingThePort()
        {
            var portName = Path.Combine(Path.GetTempPath(), "no-such-port");
            using (var protocol = new Protocol(portName, 38400, 8, Parity.None, StopBits.One, 200, 1000, 1, 3, Definitions()))
            {
                var error = Assert.ThrowsAny<Exception>(() => Search(protocol));

                Assert.Contains(portName, error.Message);
            }
        }

        [Fact]
        public void OpenOnAPortWithNoDeviceLeavesTheProtocolInactive()
        {
            var portName = Path.Combine(Path.GetTempPath(), "no-such-port");
            using (var protocol = new Protocol(portName, 38400, 8, Parity.None, StopBits.One, 200, 1000, 1, 3, Definitions()))
            {
                Assert.ThrowsAny<Exception>(() => protocol.Open());

                Assert.False(protocol.IsActive());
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
