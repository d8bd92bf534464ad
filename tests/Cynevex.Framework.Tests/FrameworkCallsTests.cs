using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;
using Cynevex.Framework.Base.BusinessLogic;
using Cynevex.Framework.Base.Communication;
using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Core.Utilities.Resources;
using Cynevex.Framework.Entities;
using Cynevex.Framework.Resources;
using Cynevex.Framework.Settings;
using Xunit;

namespace Cynevex.Framework.Tests
{
    /// <summary>
    /// What the framework's public calls give their callers: settings under another culture, the
    /// resources, the security handler, a save inside a TransactionScope and the database check.
    /// The resources, the security handler and the save run in a new application domain, so that
    /// each starts with the framework's static state fresh; besides, under Mono the first use of
    /// the cache (System.Web's) in a domain other than the process's first leaves that domain
    /// without its configuration.
    /// </summary>
    public class FrameworkCallsTests
    {
        private const string Result = "Result";

        [Fact]
        public void DecimalSettingIsStoredInvariantlyAndReadsBackTheSameUnderAnotherCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            using (var settings = new BaseSettings("<Settings />"))
            {
                try
                {
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    settings.SetSetting("Valve", "Flow", 12.5m);

                    Assert.Contains("<key name=\"Flow\">12.5</key>", settings.ToString());
                    Assert.Equal(12.5m, settings.GetSetting("Valve", "Flow", 0m));
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public void MissingResourcesFileGivesTheDefaultAndTheLanguageCanBeSetFirst()
        {
            var resources = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources.xml");
            Assert.Equal("fallback", InNewDomain(null, TranslateIntoCzech));

            File.WriteAllText(resources, "<resources><language name=\"en-US\" default=\"true\" /><language name=\"cs-CZ\"><key name=\"Greeting\">Ahoj</key></language></resources>");
            try
            {
                Assert.Equal("Ahoj", InNewDomain(null, SetCzechThenTranslate));
            }
            finally
            {
                File.Delete(resources);
            }
        }

        [Fact]
        public void SessionGrantedTheMethodByItsAccessListPassesTheSecurityHandler()
        {
            Assert.Equal("passed", InNewDomain(DatabaseConfiguration(), CallAsGrantedSession));
        }

        [Fact]
        public void SaveInsideATransactionScopeReachesTheDatabaseAndLogsItsFailure()
        {
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Database.log");
            File.Delete(log);

            InNewDomain(DatabaseConfiguration(), SaveInTransactionScope);

            var logged = File.ReadAllText(log);
            Assert.Contains("Title: Failied to set application settings to database.", logged);
            Assert.Contains("Exception: System.Data.SqlClient.SqlException", logged);
        }

        [Fact]
        public void UnreachableDatabaseIsNotConnected()
        {
            Assert.False(new UnreachableDataAccess().IsConnected);
        }

        /// <summary>
        /// The test configuration with the application settings kept in the database (which this
        /// machine lacks), logged to their own file, and without the activity handler, whose
        /// record of a call's start needs the database too.
        /// </summary>
        private static string DatabaseConfiguration()
        {
            var configuration = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            configuration.Descendants("add").Single(add => (string)add.Attribute("key") == "Dorrevia.ISFramework.ApplicationSettingsLocation").SetAttributeValue("value", "Database");
            configuration.Descendants("add").Single(add => (string)add.Attribute("name") == "Log File").SetAttributeValue("fileName", "Logs/Database.log");
            configuration.Descendants("add").Single(add => (string)add.Attribute("name") == "Activity").Remove();
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database.config");
            configuration.Save(path);
            return path;
        }

        private static object InNewDomain(string configurationFile, CrossAppDomainDelegate call)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = configurationFile ?? setup.ConfigurationFile;
            var domain = AppDomain.CreateDomain("Fresh", null, setup);
            try
            {
                domain.DoCallBack(call);
                return domain.GetData(Result);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void TranslateIntoCzech()
        {
            AppDomain.CurrentDomain.SetData(Result, "Greeting".Translate("cs-CZ", "fallback"));
        }

        private static void SetCzechThenTranslate()
        {
            Manager.SetResourceLanguage("cs-CZ");
            AppDomain.CurrentDomain.SetData(Result, "Greeting".Translate("fallback"));
        }

        private static void CallAsGrantedSession()
        {
            var session = new Session(Guid.NewGuid(), Guid.NewGuid(), DateTime.Now, "hash", new User(Guid.NewGuid(), "Jan", "Novak", "jan", string.Empty, string.Empty, 0), "machine", "account");
            using (var client = new LocalClient())
            {
                var secured = client.GetObject<ISecured>(typeof(Secured).FullName);

                // The access list that the server loaded for the session grants the method.
                Caching.AddItem(session.SessionId + "SecurityObjects", new SessionAcl(session.Hash, new Hashtable { { typeof(Secured).FullName + ".Call", new SOPermission(Guid.NewGuid(), 1, 0) } }));
                AppDomain.CurrentDomain.SetData(Result, secured.Call(session));
            }
        }

        private static void SaveInTransactionScope()
        {
            using (new TransactionScope())
            using (var settings = new ApplicationSettings())
            {
                settings.SetXml(null);
                settings.SetSetting("Connection", "Port", 7);
                settings.Save(null);
            }
        }

        /// <summary>
        /// A business object whose method the security handler guards.
        /// </summary>
        public interface ISecured : IBusinessLogicObject
        {
            string Call(Session session);
        }

        public class Secured : BusinessLogicObject, ISecured
        {
            public string Call(Session session)
            {
                return "passed";
            }
        }

        /// <summary>
        /// A data access object on the framework database, which this machine lacks.
        /// </summary>
        private class UnreachableDataAccess : Base.DataAccess.DataAccessObject
        {
            private readonly SqlConnection _connection = new SqlConnection(FrameworkSettings.ConnectionString);

            protected override IDbConnection Connection
            {
                get { return _connection; }
            }
        }

        /// <summary>
        /// Creates the business object in this process, wrapped in the configured handlers.
        /// </summary>
        private class LocalClient : Client
        {
            protected override void RegisterLocalTypes()
            {
                RegisterLocalType(typeof(Secured));
            }
        }
    }
}
