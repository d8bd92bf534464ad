using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Xunit;

namespace Dorrevia.MiniScada.BusinessLogic.Tests
{
    public class ValveConfigurationSettingsDataSourceTests : IDisposable
    {
        private readonly ValveConfigurationSettingsDataSource _source = new ValveConfigurationSettingsDataSource();
        private readonly string _settingsName = "Tests " + Guid.NewGuid().ToString("N");
        private readonly string _csvFile = Path.GetTempFileName();

        private string SettingsFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Dorrevia", "NovoCon Configuration Tool", "ConfigurationSettings", _settingsName + ".json");
            }
        }

        public void Dispose()
        {
            File.Delete(SettingsFile);
            File.Delete(_csvFile);
        }

        [Fact]
        public void NamedSettingsAreSavedListedMergedAndReadBack()
        {
            Assert.True(_source.SaveSettings(new List<ValveConfigurationSettings>
            {
                new ValveConfigurationSettings { Model = "NovoCon S", Version = 1.0, DesignFlow = 100, LocationDescription = "Room 1" },
                new ValveConfigurationSettings { Model = "NovoCon M", Version = 1.0, DesignFlow = 200, HeatingDesignFlow = 210 },
            }, _settingsName));

            // The same model and version replaces the stored entry; another version is added.
            Assert.True(_source.SaveSettings(new List<ValveConfigurationSettings>
            {
                new ValveConfigurationSettings { Model = "NovoCon S", Version = 1.0, DesignFlow = 150 },
                new ValveConfigurationSettings { Model = "NovoCon S", Version = 2.0, DesignFlow = 300 },
            }, _settingsName));

            Assert.Contains(_settingsName, _source.GetSavedSettings());
            IList<ValveConfigurationSettings> read = _source.GetSettings(_settingsName);
            Assert.Equal(new[] { 150.0, 200.0, 300.0 }, read.Select(s => s.DesignFlow));
            Assert.Null(read[0].LocationDescription);
            Assert.Equal(210, read[1].HeatingDesignFlow);

            // A stored file that cannot be read is not overwritten.
            File.WriteAllText(SettingsFile, "[ broken");
            Assert.False(_source.SaveSettings(new List<ValveConfigurationSettings> { new ValveConfigurationSettings { Model = "NovoCon S" } }, _settingsName));
            Assert.Equal("[ broken", File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void CsvConfigurationIsWrittenAndReadBack()
        {
            var file = new NovoConConfigurationFile
            {
                Author = "Tester",
                Description = "Site A",
                Date = new DateTime(2024, 3, 25),
                Configurations = new List<INovoConConfiguration>
                {
                    new NovoConConfiguration
                    {
                        DeviceID = 123456, DeviceName = "Valve 1", LocationDescription = "Room 1", SlaveIDOrMACAddress = 5,
                        ValveType = 3, DesignFlowRate = 450.5, UnitsDesignFlow = NovoConUnit.c06_l_h,
                        UnitsTemp = NovoConUnit.c06_deg_f, ApplicationMode = 2, EnergyCounter = 1, AlphaValue = 0.25,
                    },
                    new NovoConConfiguration { DeviceID = 654321, DeviceName = "Valve 2", SlaveIDOrMACAddress = 6 },
                },
            };

            Assert.Equal(2, _source.SaveNovoConsConfiguration(_csvFile, file));
            INovoConConfigurationFile read = _source.LoadNovoConsConfiguration(_csvFile, AssignKey.DeviceID);

            Assert.Equal("Tester", read.Author);
            Assert.Equal("Dorrevia A/S", read.Company);
            Assert.Equal("Site A", read.Description);
            Assert.Equal(new DateTime(2024, 3, 25), read.Date);
            Assert.Equal(2, read.Configurations.Count);
            var first = (NovoConConfiguration)read.Configurations[0];
            Assert.Equal(123456, first.DeviceID);
            Assert.Equal("Valve 1", first.DeviceName);
            Assert.Equal("Room 1", first.LocationDescription);
            Assert.Equal(5, first.SlaveIDOrMACAddress);
            Assert.Equal(3, first.ValveType);
            Assert.Equal(450.5, first.DesignFlowRate);
            Assert.Equal(NovoConUnit.c06_l_h, first.UnitsDesignFlow);
            Assert.Equal(NovoConUnit.c06_deg_f, first.UnitsTemp);
            Assert.Equal(2, first.ApplicationMode);
            Assert.Equal(1, first.EnergyCounter);
            Assert.Equal(0.25, first.AlphaValue);
            Assert.False(first.Assigned);
            Assert.Null(read.Configurations[1].ValveType);
        }

        [Fact]
        public void RowsWithBadValuesAreReported()
        {
            var file = new NovoConConfigurationFile
            {
                Configurations = new List<INovoConConfiguration>
                {
                    new NovoConConfiguration { DeviceID = 1, ValveType = 3, DesignFlowRate = 450 },
                },
            };
            _source.SaveNovoConsConfiguration(_csvFile, file);
            string saved = File.ReadAllText(_csvFile);

            // A choice that is not "id:" text is read as missing, which the import reports per register.
            File.WriteAllText(_csvFile, saved.Replace(";3:;", ";three;"));
            var configuration = _source.LoadNovoConsConfiguration(_csvFile, AssignKey.DeviceID).Configurations.Single();
            Assert.Null(configuration.ValveType);
            Assert.Equal(450, configuration.DesignFlowRate);

            // A number column that holds no number fails the whole file, which is logged.
            File.WriteAllText(_csvFile, saved.Replace(";450;", ";a lot;"));
            Assert.Null(_source.LoadNovoConsConfiguration(_csvFile, AssignKey.DeviceID));
        }
    }
}
