using System;
using System.IO;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cynevex.Framework.Tests
{
    /// <summary>
    /// Application and user settings kept at the file location (job 21).
    /// </summary>
    public class SettingsTests
    {
        private readonly Guid _userId = Guid.NewGuid();

        public SettingsTests()
        {
            File.Delete(FrameworkSettings.ApplicationSettingsPath);
            File.Delete(FrameworkSettings.UserSettingsPath);
        }

        [Fact]
        public void ApplicationAndUserSettingsAreStoredInTheFileAndReadBack()
        {
            using (var application = new ApplicationSettings())
            using (var user = new UserSettings(_userId, null))
            {
                application.Load();
                application.SetSetting("Connection", "Port", 7);
                application.Save(null);
                user.SetSetting("Options", "Language", "cs-CZ");
                user.Save(null);
            }

            using (var application = new ApplicationSettings())
            using (var user = new UserSettings(_userId, null))
            {
                application.Load();
                Assert.Equal(7, application.GetSetting("Connection", "Port", 0));
                Assert.Equal("cs-CZ", user.GetSetting("Options", "Language", "en-US"));
            }
        }

        [Fact]
        public void SavedApplicationSettingsKeepKeysStoredMeanwhileWhileUserSettingsReplaceThem()
        {
            using (var first = new ApplicationSettings())
            using (var second = new ApplicationSettings())
            using (var firstUser = new UserSettings(_userId, null))
            using (var secondUser = new UserSettings(_userId, null))
            {
                first.Load();
                second.Load();
                first.SetSetting("Options", "Theme", "Dark");
                first.Save(null);
                second.SetSetting("Options", "Language", "cs-CZ");
                second.Save(null);

                firstUser.SetSetting("Options", "Theme", "Dark");
                firstUser.Save(null);
                secondUser.SetSetting("Options", "Language", "cs-CZ");
                secondUser.Save(null);
            }

            using (var application = new ApplicationSettings())
            using (var user = new UserSettings(_userId, null))
            {
                application.Load();
                Assert.Equal("Dark", application.GetSetting("Options", "Theme", "Light"));
                Assert.Equal("cs-CZ", application.GetSetting("Options", "Language", "en-US"));
                Assert.Equal("Light", user.GetSetting("Options", "Theme", "Light"));
                Assert.Equal("cs-CZ", user.GetSetting("Options", "Language", "en-US"));
            }
        }
    }
}
