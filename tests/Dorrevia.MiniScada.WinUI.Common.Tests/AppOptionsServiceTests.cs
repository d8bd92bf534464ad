using System;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Services;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    public class AppOptionsServiceTests
    {
        [Fact]
        public async Task SaveUserSettings_StoresTheAcceptedConnectionAndWindowSettings()
        {
            var locator = new ServiceLocator();
            locator.RegisterService<ICodeListService>(new CodeListService(null));
            var service = new AppOptionsService(new UserSettingsEntity());
            service.SetDependencies(locator);

            // As the connection settings dialog and the closing shell leave them.
            service.GeneralOptions.Protocol = CommunicationProtocol.BACnet;
            service.GeneralOptions.Gates = 99;
            service.GeneralOptions.SourceAddress = 5;
            service.GeneralOptions.MaxMaster = 64;
            service.WindowSettings.Left = 40;
            service.WindowSettings.Width = 800;

            Exception error = new Exception("callback not called");
            service.SaveUserSettings(e => error = e);

            Assert.Null(error);
            UserSettingsEntity saved = await BusinessLogicHelper.GetUserSettingsAsync();
            Assert.Equal(CommunicationProtocol.BACnet, saved.ApplicationOptions.Protocol);
            Assert.Equal(99, saved.ApplicationOptions.Gates);
            Assert.Equal(5, saved.ApplicationOptions.SourceAddress);
            Assert.Equal(64, saved.ApplicationOptions.MaxMaster);
            Assert.Equal(40, saved.WindowSettings.Left);
            Assert.Equal(800, saved.WindowSettings.Width);
        }
    }
}
