using System.Threading.Tasks;
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Xunit;

namespace Dorrevia.MiniScada.BusinessLogic.Tests
{
    public class UserSettings2Tests
    {
        [Fact]
        public async Task SavedUserSettingsAreReadBack()
        {
            var settings = new UserSettingsEntity();
            settings.ApplicationOptions.ProgramLanguageId = 1033;
            settings.ApplicationOptions.Protocol = CommunicationProtocol.BACnet;
            settings.ApplicationOptions.Gates = 99;
            settings.ApplicationOptions.HideConnectionDialog = true;
            settings.WindowSettings.Width = 800;
            settings.WindowSettings.Height = 600;
            settings.RibonOptions.QatItems = "buttonOpen";

            using (var userSettings = new UserSettings2())
            {
                userSettings.SaveUserSettings(settings);
                UserSettingsEntity read = await userSettings.GetUserSettingsAsync();

                Assert.False(read.IsNewSettingsFile);
                Assert.Equal(1033, read.ApplicationOptions.ProgramLanguageId);
                Assert.Equal(CommunicationProtocol.BACnet, read.ApplicationOptions.Protocol);
                Assert.Equal(99, read.ApplicationOptions.Gates);
                Assert.True(read.ApplicationOptions.HideConnectionDialog);
                Assert.Equal(800, read.WindowSettings.Width);
                Assert.Equal(600, read.WindowSettings.Height);
                Assert.False(read.WindowSettings.IsMaximized);
                Assert.Equal("buttonOpen", read.RibonOptions.QatItems);
            }
        }

        [Fact]
        public async Task MissingWindowSizeAndToolbarItemsGetDefaults()
        {
            using (var userSettings = new UserSettings2())
            {
                userSettings.SaveUserSettings(new UserSettingsEntity());
                UserSettingsEntity read = await userSettings.GetUserSettingsAsync();

                Assert.True(read.WindowSettings.IsMaximized);
                Assert.Equal(1024, read.WindowSettings.Width);
                Assert.Equal(786, read.WindowSettings.Height);
                Assert.Equal("buttonNew,buttonOpen,buttonSave,buttonSaveAs,buttonOptions", read.RibonOptions.QatItems);
            }
        }
    }
}
