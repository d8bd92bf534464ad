// Stand-in for Enterprise Library's Common.Configuration (not served by any registry here):
// hands out the application's own configuration file as the configuration source.
namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Creates configuration sources.
    /// </summary>
    public static class ConfigurationSourceFactory
    {
        /// <summary>
        /// Returns the source over the application's configuration file (app.config / web.config).
        /// </summary>
        public static IConfigurationSource Create()
        {
            return new SystemConfigurationSource();
        }
    }

    /// <summary>
    /// Reads sections from the application's configuration file.
    /// </summary>
    public class SystemConfigurationSource : IConfigurationSource
    {
        public object GetSection(string sectionName)
        {
            return ConfigurationManager.GetSection(sectionName);
        }

        public void Dispose()
        {
        }
    }
}
