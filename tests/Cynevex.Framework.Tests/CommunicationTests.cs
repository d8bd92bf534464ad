using System;
using System.IO;
using System.ServiceModel;
using Cynevex.Framework.Base.Communication;
using Cynevex.Framework.BusinessLogic.Settings;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities;
using Xunit;

namespace Cynevex.Framework.Tests
{
    /// <summary>
    /// A business object hosted by Communication.Server on 127.0.0.1 and called through
    /// Communication.Client, with the configured call handlers around each call (job 23).
    /// </summary>
    public class CommunicationTests : IClassFixture<CommunicationTests.SettingsServer>
    {
        private const string Configuration = "Cynevex.Framework.BusinessLogic.Settings.ApplicationSettings";
        private const string Stored = "<Settings><section name=\"Connection\"><key name=\"Port\">7</key></section></Settings>";
        private const string Changed = "<Settings><section name=\"Connection\"><key name=\"Port\">8</key></section></Settings>";

        private readonly SettingsServer _server;

        public CommunicationTests(SettingsServer server)
        {
            _server = server;
            Directory.CreateDirectory(Path.GetDirectoryName(FrameworkSettings.ApplicationSettingsPath));
            File.WriteAllText(FrameworkSettings.ApplicationSettingsPath, Stored);
        }

        [Fact]
        public void HostedBusinessObjectAnswersTheClient()
        {
            Assert.True(_server.Started, string.Join(Environment.NewLine, _server.Errors));
            Assert.Equal(ServerState.Started, _server.State);

            using (var client = new RemoteClient())
            {
                Assert.Equal(Stored, client.GetObject<IApplicationSettings>(Configuration).GetApplicationSettings("MiniScada"));
            }
        }

        [Fact]
        public void SecuredCallWithoutSessionIsRefusedRemotelyAndLocally()
        {
            using (var client = new RemoteClient())
            using (var local = new LocalClient())
            {
                var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => client.GetObject<IApplicationSettings>(Configuration).UpdateApplicationSettings(Changed, "MiniScada", null));
                Assert.Equal(typeof(UnauthorizedAccessException).FullName, fault.Detail.Type);
                Assert.Throws<UnauthorizedAccessException>(() => local.GetObject<IApplicationSettings>(Configuration).UpdateApplicationSettings(Changed, "MiniScada", null));
            }

            Assert.Equal(Stored, File.ReadAllText(FrameworkSettings.ApplicationSettingsPath));
        }

        [Fact]
        public void StartedServerStartsAgain()
        {
            Assert.True(_server.StartServices(), string.Join(Environment.NewLine, _server.Errors));
        }

        [Fact]
        public void SecondServerCanBeBuilt()
        {
            new EmptyServer().Dispose();
        }

        /// <summary>
        /// Hosts the application settings business object.
        /// </summary>
        public class SettingsServer : Server
        {
            public SettingsServer()
            {
                Started = StartServices();
            }

            public bool Started { get; private set; }

            protected override void RegisterServiceTypes()
            {
                RegisterService(typeof(BusinessLogic.Settings.ApplicationSettings));
            }
        }

        /// <summary>
        /// Hosts nothing.
        /// </summary>
        private class EmptyServer : Server
        {
            protected override void RegisterServiceTypes()
            {
            }
        }

        /// <summary>
        /// Reaches the business objects through WCF.
        /// </summary>
        private class RemoteClient : Client
        {
            protected override void RegisterLocalTypes()
            {
            }
        }

        /// <summary>
        /// Creates the business objects in this process.
        /// </summary>
        private class LocalClient : Client
        {
            protected override void RegisterLocalTypes()
            {
                RegisterLocalType(typeof(BusinessLogic.Settings.ApplicationSettings));
            }
        }
    }
}
