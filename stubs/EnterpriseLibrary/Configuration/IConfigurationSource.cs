// Stand-in for Enterprise Library's Common.Configuration (not served by any registry here):
// a source of configuration sections. Only the members MiniScada calls, and what the logging
// stand-in reads through it.
namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    using System;

    /// <summary>
    /// A source that configuration sections are read from.
    /// </summary>
    public interface IConfigurationSource : IDisposable
    {
        /// <summary>
        /// Returns the named section, or null when the source has none.
        /// </summary>
        object GetSection(string sectionName);
    }
}
