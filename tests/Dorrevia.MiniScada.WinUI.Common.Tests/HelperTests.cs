using System;
using System.Collections.Generic;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common.Models.Device;
using Dorrevia.MiniScada.WinUI.Common.Services;
using Dorrevia.NovoCon.Bootloader.Firmware;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    public class HelperTests
    {
        private static ValveConfigurationSettings Setting(int address, string model, double version, string location)
        {
            return new ValveConfigurationSettings { Address = address, Model = model, Version = version, LocationDescription = location };
        }

        [Fact]
        public void GetSettingsFor_PrefersTheSettingSavedForTheSameAddress()
        {
            IList<ValveConfigurationSettings> saved = new List<ValveConfigurationSettings>
            {
                Setting(1, "S", 2.5, "other valve"),
                Setting(7, "S", 2.5, "this valve"),
            };

            Assert.Equal("this valve", saved.GetSettingsFor("S", 2.5, 7).LocationDescription);
        }

        [Fact]
        public void GetSettingsFor_FallsBackToTheFirstOfTheSameModelAndVersion_ElseNull()
        {
            IList<ValveConfigurationSettings> saved = new List<ValveConfigurationSettings>
            {
                Setting(1, "S", 2.4, "older firmware"),
                Setting(2, "S", 2.5, "first"),
                Setting(3, "S", 2.5, "second"),
            };

            Assert.Equal("first", saved.GetSettingsFor("S", 2.5, 9).LocationDescription);
            Assert.Null(saved.GetSettingsFor("M", 2.5, 2));
            Assert.Null(saved.GetSettingsFor("S", 3.0, 2));
        }

        [Fact]
        public void GetSettingsFor_ThrowsWhenNothingIsSaved()
        {
            Assert.Throws<ArgumentNullException>(() => new List<ValveConfigurationSettings>().GetSettingsFor("S", 2.5, 1));
        }

        [Fact]
        public void IsVersionCompatible2_RefusesOnlyAForbiddenVersion()
        {
            IBootloaderDevice device = new BootloaderDeviceModel { FirmwareVersion = "SW3.05" };

            Assert.False(device.IsVersionCompatible2(new List<INovoconFirmwareVersion> { new NovoconFirmwareVersion(3, 1), new NovoconFirmwareVersion(3, 5) }));
            Assert.True(device.IsVersionCompatible2(new List<INovoconFirmwareVersion> { new NovoconFirmwareVersion(3, 1) }));
        }
    }
}
