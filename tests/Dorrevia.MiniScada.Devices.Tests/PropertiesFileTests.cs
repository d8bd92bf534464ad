using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Xunit;

namespace Dorrevia.MiniScada.Devices.Tests
{
    public class PropertiesFileTests
    {
        // Shipped beside the program, where the code loads it by file name.
        private static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dorrevia.MiniScada.Properties.xml");

        [Fact]
        public void PropertiesFile_Loads_AndTheFiltersSplitItByProtocol()
        {
            var all = PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinition>>(FileName);
            var modbus = all.FilterModbus().Properties;
            var bacnet = PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinitionExt>>(FileName).FilterBACnet().Properties;

            // Every register the Modbus device maps a property to has a definition.
            foreach (ushort register in NovoConConstants.PropertyAddress.Values.Select(a => (ushort)a).Where(a => a < 50000 || a >= 60000))
                Assert.Contains(modbus, d => d.Address == register);
            // The code lists read these value lists by name and by address.
            Assert.All(all.Properties.Where(d => d.Name == "Selected Valve Type" || d.Name == "Actuator Speed" || d.Address == 32811),
                d => Assert.NotEmpty(d.Values.Cast<IntegerValue>()));

            Assert.All(bacnet, d => Assert.True(d.IsBACnet()));
            foreach (string model in new[] { "Energy", "Medium", "Large" })
            {
                var points = bacnet.Where(d => d.Model == model).ToList();
                // A device finds a point by NcName, then the property by address: both unique.
                var named = points.Where(d => d.NcName != null).ToList();
                Assert.Equal(named.Count, named.Select(d => d.NcName).Distinct().Count());
                Assert.Equal(points.Count, points.Select(d => d.Address).Distinct().Count());
                Assert.Equal(33034, points.Single(d => d.NcName == "NC_FIRMWARE0").Address);
                Assert.Contains(points, d => d.NcName == "NC_OUTPUT_MANUAL_INP_CTRL");
            }
        }

        [Fact]
        public void FilterModbus_KeepsTheRegisterRanges()
        {
            var data = new PropertyDefinitions<PropertyDefinition>
            {
                Properties = new ushort[] { 0, 1, 49999, 50000, 59999, 60000, 60099, 60100 }
                    .Select(a => new PropertyDefinition { Address = a }).ToList()
            };

            Assert.Equal(new ushort[] { 1, 49999, 60000, 60099 }, data.FilterModbus().Properties.Select(d => d.Address));
        }

        [Fact]
        public void FilterBACnet_KeepsEntriesWithAnyBacnetField()
        {
            var data = new PropertyDefinitions<PropertyDefinitionExt>
            {
                Properties = new List<PropertyDefinitionExt>
                {
                    new PropertyDefinitionExt { Address = 1 },
                    new PropertyDefinitionExt { Address = 2, BacnetObjectType = 2 },
                    new PropertyDefinitionExt { Address = 3, BacnetObjectInstance = 4 },
                    new PropertyDefinitionExt { Address = 4, BacnetPropertyIdentifier = 85 },
                    new PropertyDefinitionExt { Address = 5, BacnetApplicationTag = 4 },
                }
            };

            Assert.Equal(new ushort[] { 2, 3, 4, 5 }, data.FilterBACnet().Properties.Select(d => d.Address));
        }

        [Fact]
        public void ConfigurationLine_WithFiveFields_Loads()
        {
            string[] line = { "1.0", "99.99", "32768", "Design Flow", "Design Flow" };

            Assert.Null(new PropertyDefinition(line).DescriptionOfUsage);
            Assert.Null(new PropertyDefinitionExt(line).DescriptionOfUsage);
        }
    }
}
