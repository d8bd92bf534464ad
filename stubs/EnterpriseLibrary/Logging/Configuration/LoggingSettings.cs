// Stand-in for Enterprise Library's Logging configuration (not served by any registry here):
// reads the "loggingConfiguration" section of the application's configuration file:
//   <section name="loggingConfiguration"
//            type="Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.LoggingSettings, Microsoft.Practices.EnterpriseLibrary" />
//   <loggingConfiguration defaultCategory="General">
//     <listeners>
//       <add name="Log File" type="FlatFile" fileName="MiniScada.log" />
//       <add name="Trace" type="Trace" />
//     </listeners>
//     <categories>
//       <add name="General" listeners="Log File, Trace" />
//     </categories>
//   </loggingConfiguration>
namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// The listeners and the categories that name them.
    /// </summary>
    public class LoggingSettings : IConfigurationSectionHandler
    {
        public const string SectionName = "loggingConfiguration";

        public LoggingSettings()
        {
            Listeners = new Dictionary<string, ListenerData>(StringComparer.OrdinalIgnoreCase);
            Categories = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        }

        public string DefaultCategory { get; set; }

        public IDictionary<string, ListenerData> Listeners { get; private set; }

        /// <summary>
        /// Category name to the names of its listeners.
        /// </summary>
        public IDictionary<string, string[]> Categories { get; private set; }

        public object Create(object parent, object configContext, XmlNode section)
        {
            var settings = new LoggingSettings();
            settings.DefaultCategory = Attribute(section, "defaultCategory");
            foreach (XmlNode add in section.SelectNodes("listeners/add"))
            {
                settings.Listeners.Add(Attribute(add, "name"), new ListenerData { Type = Attribute(add, "type"), FileName = Attribute(add, "fileName") });
            }

            foreach (XmlNode add in section.SelectNodes("categories/add"))
            {
                settings.Categories.Add(Attribute(add, "name"), (Attribute(add, "listeners") ?? string.Empty).Split(',').Select(name => name.Trim()).Where(name => name.Length > 0).ToArray());
            }

            return settings;
        }

        private static string Attribute(XmlNode node, string name)
        {
            var attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }

    /// <summary>
    /// A listener: its type (FlatFile or Trace) and, for FlatFile, the file name.
    /// </summary>
    public class ListenerData
    {
        public string Type { get; set; }

        public string FileName { get; set; }
    }
}
