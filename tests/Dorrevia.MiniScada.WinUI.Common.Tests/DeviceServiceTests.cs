using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common.Interfaces;
using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.MiniScada.WinUI.Common.Services;
using Dorrevia.NovoCon.Bootloader.Firmware;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    /// <summary>
    /// The jobs of the shell's tabs and ribbon, through the device service and its valve model as
    /// the view models call them, on the searched virtual valves 1 to 3.
    /// </summary>
    public class DeviceServiceTests : IClassFixture<SearchedValves>
    {
        private readonly DeviceService _service;
        private readonly ValveModelItem[] _valves;

        public DeviceServiceTests(SearchedValves searched)
        {
            _service = searched.Service;
            _valves = searched.Valves;
        }

        /// <summary>
        /// Selects and checks rows as the valve list does.
        /// </summary>
        private ValveModel Select(int selected, params int[] checkedValves)
        {
            ValveModel model = _service.Valves;
            model.SelectedValve = _valves[selected - 1];
            model.CheckedValves = checkedValves.Select(i => _valves[i - 1]).ToList();
            return model;
        }

        private T[] Values<T>(NovoConProperty property)
        {
            return _valves.Select(v => v.Valve.GetProperty<T>(property)).ToArray();
        }

        [Fact]
        public void SelectedTabChanged_TellsTheValveModelWhichTabIsShown()
        {
            var service = new DeviceService(null);

            // The shell sends the index of the selected tab.
            service.SelectedTabChanged.NotifyObservers((SelectedTabContent)2);

            Assert.Equal(SelectedTabContent.Browser, service.Valves.SelectedTab);
        }

        [Fact]
        public void SearchFillsTheStatusBar()
        {
            Assert.Equal(new[] { 1, 2, 3 }, _valves.Select(v => v.ValveId));
            Assert.Equal("BACnet virtual protocol driver", _service.Description);
            Assert.True(_service.LastOperationStatus);
            // "3 / 3": the valves found out of the BACnet range, max master.
            Assert.Equal(3, _service.CurrentDevicesCount);
            Assert.Equal(3, _service.DeviceCountRange);
        }

        [Fact]
        public void SelectingAndCheckingValves_ShowsTheSelectedOneAndOffersBothForTheUpgrade()
        {
            _service.Valves.Bootloader.Firmware = new NovoconFirmware { Version = new NovoconFirmwareVersion(4, 11) };

            ValveModel model = Select(1, 1, 2);

            // The browser tab lists each point once, the device name too.
            Assert.Single(model.ValveProperties.ValveProperties, p => p.PropertyValue == "NovoCon-S-#00010010");
            Assert.Equal(new[] { 1, 2 }, model.Bootloader.Devices.Select(d => d.Id).OrderBy(i => i));
            Assert.All(model.Bootloader.Devices, d => Assert.True(d.AllowUpdate));

            // Firmware of another model's version range is refused for these Energy valves.
            model.Bootloader.Firmware = new NovoconFirmware { Version = new NovoconFirmwareVersion(2, 10) };
            model.Bootloader.SelectedAndCheckedValvesChange(new[] { _valves[1].Valve }, _valves[0].Valve);
            Assert.All(model.Bootloader.Devices, d => Assert.False(d.AllowUpdate));

            model.SelectedValve = null;
            Assert.Empty(model.ValveProperties.ValveProperties);
        }

        [Fact]
        public void DeselectingTheValve_TakesItOffTheUpgrade()
        {
            _service.Valves.Bootloader.Firmware = new NovoconFirmware { Version = new NovoconFirmwareVersion(4, 11) };

            ValveModel model = Select(3, 1);
            model.SelectedValve = null;

            // Only the checked valve is left to upgrade.
            Assert.Equal(new[] { 1 }, model.Bootloader.Devices.Select(d => d.Id));
        }

        [Fact]
        public void OperationTab_WritesSetpointModeAndOutputToTheSelectedValve_AndRelinquishes()
        {
            MeasurementModel measurements = Select(1).ValveMeasurements;

            measurements.FlowRateSetpoint = 42.5;
            measurements.ActuatorMode = (int)ActuatorMode.Flush;
            measurements.VoltageOrCurrentOutput = 5;

            IDevice valve = _valves[0].Valve;
            Assert.Equal(42.5, valve.GetProperty<double>(NovoConProperty.FlowRateSetpoint));
            Assert.Equal(3, valve.GetProperty<int>(NovoConProperty.ActuatorMode));
            Assert.Equal(5, valve.GetProperty<double>(NovoConProperty.VoltageOrCurrentOutput));
            // "-1 relinquishes": the operation tab hands the output back to the valve.
            Assert.True(_service.Valves.SelectedValve.Valve.Relinqish());
        }

        [Fact]
        public void QuickActions_DeAirOnlyTheCheckedValves_NormalOnAll()
        {
            // The ribbon sets the selected valve's mode, then asks to do the same on the checked ones.
            Select(1, 1, 2).ValveMeasurements.ActuatorMode = (int)ActuatorMode.DeAir;
            _service.DeAirCheckedDevices(null);

            Assert.Equal(4, _valves[0].Valve.GetProperty<int>(NovoConProperty.ActuatorMode));
            Assert.Equal(4, _valves[1].Valve.GetProperty<int>(NovoConProperty.ValveCommand));
            Assert.NotEqual(4, _valves[2].Valve.GetProperty<int>(NovoConProperty.ValveCommand));

            // With no valve selected, as right after a search, every checked valve is written.
            Select(1, 3).SelectedValve = null;
            _service.DeAirCheckedDevices(null);
            Assert.Equal(4, _valves[2].Valve.GetProperty<int>(NovoConProperty.ValveCommand));

            SearchedValves.ShellCallback(() => _service.NormalAllDevices(() => { }));
            Assert.Equal(new[] { 1, 1, 1 }, Values<int>(NovoConProperty.ValveCommand));
        }

        [Fact]
        public async Task ConfigurationTab_WritesToSelectedAndCheckedValves_IdentifiesAndResets()
        {
            // The design flow field writes the selected valve, then the checked ones.
            ConfigurationModel configuration = Select(3, 1, 3).ValveConfiguration;
            configuration.DesignFlow = 123;
            _service.SetDesignFlowForCheckedDevices(123);

            // The location shows in the valve list after the next refresh.
            configuration.LocationDescription = "Boiler room 3";
            _valves[2].Valve.RefreshAlarms();
            Assert.Equal("Boiler room 3", _valves[2].ValveLocation);

            double[] designFlows = Values<double>(NovoConProperty.DesignFlow);
            Assert.Equal(123, designFlows[0]);
            Assert.NotEqual(123, designFlows[1]);
            Assert.Equal(123, designFlows[2]);
            Assert.True(_service.SetValveTypeForSelectedDevice(3));

            // Identify: the selected valve blinks, the others go dark.
            SearchedValves.ShellCallback(() => _service.LEDControlBlinkSelectedDevice(() => { }));
            Assert.Equal(new[] { 3, 3, 4 }, Values<int>(NovoConProperty.LEDControl));

            Assert.True(await _service.WarmReset());
            Assert.True(await _service.ColdReset());
        }

        [Fact]
        public async Task CsvImport_WritesTheAssignedRows_AndReportsABadValue()
        {
            string file = Path.GetTempFileName();
            _service.SaveNovoConConfigurationFile(file, new NovoConConfigurationFile
            {
                Configurations = new List<INovoConConfiguration>
                {
                    new NovoConConfiguration { DeviceID = 10020, ValveType = 3, DesignFlowRate = 450, DeviceName = "Valve 2" },
                    new NovoConConfiguration { DeviceID = 10030, ValveType = 4, DesignFlowRate = 460 },
                },
            });
            File.WriteAllText(file, File.ReadAllText(file).Replace(";3:;", ";three;"));
            var configurations = new ObservableCollection<INovoConConfiguration>(_service.LoadNovoConConfigurationFile(file, AssignKey.DeviceID).Configurations);
            File.Delete(file);

            // Only the first row is ticked as assigned in the import grid.
            configurations[0].Assigned = true;
            await _service.ImportCSVConfigurationAsync(configurations);

            INovoConCSVImportStatus[] report = configurations[0].ImportStatus.ToArray();
            Assert.Equal(CSVImportStatus.Success, report.Single(s => s.RegisterName == "Design Flow Rate").Status);
            INovoConCSVImportStatus valveType = report.Single(s => s.RegisterName == "Valve Type");
            Assert.Equal(CSVImportStatus.Warning, valveType.Status);
            Assert.Equal("Value in CSV file is missing.", valveType.Message);
            Assert.Equal(CSVImportStatus.Warning, configurations[0].Status);
            Assert.Null(configurations[1].ImportStatus);

            Assert.Equal(450, _valves[1].Valve.GetProperty<double>(NovoConProperty.DesignFlow));
            Assert.NotEqual(460, _valves[2].Valve.GetProperty<double>(NovoConProperty.DesignFlow));

            // The name shows in the valve list after the next refresh.
            _valves[1].Valve.RefreshAlarms();
            Assert.Equal("Valve 2", _valves[1].ValveName);
        }

        [Fact]
        public void ValveList_ShowsModelAndVersionOfAModbusValve()
        {
            using (var searched = new SearchedValves(CommunicationProtocol.Modbus, 101, 1))
            {
                Assert.Equal("Large", searched.Valves[0].ValveModel);
                Assert.Equal("0.20", searched.Valves[0].ValveVersion);
            }
        }

        [Fact]
        public void EnergyTab_ReadsAndSetsEnergyManagementOfALargeValve()
        {
            using (var searched = new SearchedValves(CommunicationProtocol.BACnet, 101, 1))
            {
                IDevice valve = searched.Valves[0].Valve;
                // The tab's refresh reads the point; the tab shows it when the valve is selected.
                valve.RefreshProperty(NovoConProperty.EnergyManagement);
                ValveModel model = searched.Service.Valves;
                model.SelectedValve = searched.Valves[0];

                Assert.Equal(1, model.ValveConfiguration.EnergyManagement);
                model.ValveConfiguration.EnergyManagement = 3;
                Assert.Equal(3, valve.GetProperty<int>(NovoConProperty.EnergyManagement));
            }
        }
    }
}
