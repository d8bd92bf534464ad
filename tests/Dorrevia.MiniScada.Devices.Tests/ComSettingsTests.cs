using System.IO.Ports;
using Dorrevia.MiniScada.Utilities;
using Xunit;

namespace Dorrevia.MiniScada.Devices.Tests
{
    public class ComSettingsTests
    {
        [Fact]
        public void GateSpeedAndCoding_AreParsedFromTheStoredIds()
        {
            // The virtual gates of the Energy, Medium and Large devices are always offered.
            Assert.Equal("Virtual port", ComGatesSettings.ParseGates(0, 99).Value);
            Assert.Equal(100, ComGatesSettings.ParseGates(100).Id);
            Assert.Equal(101, ComGatesSettings.ParseGates(101).Id);
            Assert.Same(ComGatesSettings.Settings[0], ComGatesSettings.ParseGates(12345));

            Assert.Equal(57600u, ComSpeedSettings.ParseSpeed(0).Value);
            Assert.Equal(115200u, ComSpeedSettings.ParseSpeed(32).Value);
            Assert.Null(ComSpeedSettings.ParseSpeed(5));

            ComPortSettings odd = ComPortSettings.ParsePort(8);
            Assert.Equal(Parity.Odd, odd.ComParity);
            Assert.Equal(StopBits.One, odd.ComStopBits);
            Assert.Equal("1-8-None-One", ComPortSettings.ParsePort(0).ToString());
            Assert.Null(ComPortSettings.ParsePort(5));
        }
    }
}
