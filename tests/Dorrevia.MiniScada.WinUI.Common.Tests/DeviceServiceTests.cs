using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.MiniScada.WinUI.Common.Services;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    public class DeviceServiceTests
    {
        [Fact]
        public void SelectedTabChanged_TellsTheValveModelWhichTabIsShown()
        {
            var service = new DeviceService(null);

            // The shell sends the index of the selected tab.
            service.SelectedTabChanged.NotifyObservers((SelectedTabContent)2);

            Assert.Equal(SelectedTabContent.Browser, service.Valves.SelectedTab);
        }
    }
}
