using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Core.Utilities.Cryptography;
using Cynevex.Framework.Core.Utilities.Logging;
using Cynevex.Framework.Core.Utilities.Resources;
using Cynevex.Framework.Resources;
using Xunit;

namespace Cynevex.Framework.Core.Tests
{
    public class FrameworkCoreTests
    {
        [Fact]
        public void Des3DecodesWhatItEncodedAndMd5HashesToTheKnownDigest()
        {
            var encoded = Des3.Encode("Valve password");

            Assert.NotEqual("Valve password", encoded);
            Assert.Equal("Valve password", Des3.Decode(encoded));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5.HashString("abc", Encoding.UTF8));
        }

        [Fact]
        public void ResourcesManagerTranslatesFromTheResourceFile()
        {
            Assert.Equal("Hello", "Greeting".Translate("fallback"));
            Assert.Equal("Ahoj", "Greeting".Translate("cs-CZ", "fallback"));
            Assert.Equal("fallback", "Missing".Translate("fallback"));
        }

        [Fact]
        public void UnknownLanguageGivesTheFallbackAndMissingKeyDoesNotExist()
        {
            Assert.Equal("fallback", "Greeting".Translate("de-DE", "fallback"));

            using (var resources = new ResourceManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources.xml")))
            {
                Assert.False(resources.StringExists("Missing"));
                Assert.False(resources.StringExists("Greeting", "de-DE"));
            }
        }

        [Fact]
        public void CacheReturnsTheStoredItemUntilRemoved()
        {
            Caching.AddItem("FrameworkCoreTests.Item", 42);
            Assert.Equal(42, Caching.GetItem<int>("FrameworkCoreTests.Item"));

            Caching.RemoveItem("FrameworkCoreTests.Item");
            Assert.Equal(0, Caching.GetItem<int>("FrameworkCoreTests.Item"));
        }

        [Fact]
        public void LoggedEntryIsWrittenToTheConfiguredLogFile()
        {
            var message = "Logged by the test " + Guid.NewGuid();

            message.ToLog(TraceEventType.Warning, this);

            var log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Cynevex.Framework.Core.Tests.log"));
            Assert.Contains("Message: " + message, log);
            Assert.Contains("TypeName: " + typeof(FrameworkCoreTests).FullName, log);
        }
    }
}
