// Stand-in for Enterprise Library's Logging (not served by any registry here): builds a log
// writer from the "loggingConfiguration" section of a configuration source.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
    using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

    public class LogWriterFactory
    {
        private readonly IConfigurationSource _configurationSource;

        /// <summary>
        /// Reads the application's configuration file.
        /// </summary>
        public LogWriterFactory()
            : this(ConfigurationSourceFactory.Create())
        {
        }

        public LogWriterFactory(IConfigurationSource configurationSource)
        {
            _configurationSource = configurationSource;
        }

        /// <summary>
        /// Reads the settings now, so the source may be disposed afterwards. Without a
        /// loggingConfiguration section the writer has no listeners.
        /// </summary>
        public LogWriter Create()
        {
            return new LogWriter(_configurationSource.GetSection(LoggingSettings.SectionName) as LoggingSettings ?? new LoggingSettings());
        }
    }
}
