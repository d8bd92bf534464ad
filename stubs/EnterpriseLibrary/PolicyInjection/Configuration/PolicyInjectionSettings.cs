// Stand-in for Enterprise Library's Policy Injection configuration (not served by any registry
// here): reads the "policyInjection" section of the application's configuration file. Each rule
// and handler element names its class in "type"; the class's [ConfigurationElementType] names the
// configuration element that reads the element's other attributes.
//   <section name="policyInjection"
//            type="Microsoft.Practices.EnterpriseLibrary.PolicyInjection.Configuration.PolicyInjectionSettings, Microsoft.Practices.EnterpriseLibrary" />
//   <policyInjection>
//     <policies>
//       <add name="Business logic">
//         <matchingRules>
//           <add name="Interfaces" type="Cynevex.Framework.Base.MatchingRules.BusinessLogicInterfaceMatchingRule, Cynevex.Framework.Base" />
//         </matchingRules>
//         <handlers>
//           <add name="Activity" order="1" type="Cynevex.Framework.Base.CallHandlers.ActivityCallHandler, Cynevex.Framework.Base" />
//           <add name="Security" order="2" type="Cynevex.Framework.Base.CallHandlers.SecurityCallHandler, Cynevex.Framework.Base" />
//         </handlers>
//       </add>
//     </policies>
//   </policyInjection>
namespace Microsoft.Practices.EnterpriseLibrary.PolicyInjection.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
    using Microsoft.Practices.Unity.InterceptionExtension;

    /// <summary>
    /// The configured policies.
    /// </summary>
    public class PolicyInjectionSettings : IConfigurationSectionHandler
    {
        public const string SectionName = "policyInjection";

        public PolicyInjectionSettings()
        {
            Policies = new List<PolicyData>();
        }

        public IList<PolicyData> Policies { get; private set; }

        public object Create(object parent, object configContext, XmlNode section)
        {
            var settings = new PolicyInjectionSettings();
            foreach (XmlElement policy in Elements(section, "policies"))
            {
                var data = new PolicyData(policy.GetAttribute("name"));
                foreach (XmlElement rule in Elements(policy, "matchingRules"))
                {
                    data.MatchingRules.Add(Read<CustomMatchingRuleData>(rule));
                }

                foreach (XmlElement handler in Elements(policy, "handlers"))
                {
                    data.Handlers.Add(Read<CallHandlerData>(handler));
                }

                settings.Policies.Add(data);
            }

            return settings;
        }

        /// <summary>
        /// The "add" elements of the named child collection.
        /// </summary>
        private static IEnumerable<XmlElement> Elements(XmlNode parent, string collectionName)
        {
            var collection = parent[collectionName];
            return collection == null ? Enumerable.Empty<XmlElement>() : collection.ChildNodes.OfType<XmlElement>().Where(element => element.Name == "add");
        }

        /// <summary>
        /// Reads an element with the configuration element type that its "type" names.
        /// </summary>
        private static TData Read<TData>(XmlElement element) where TData : PolicyElementData
        {
            var type = Type.GetType(element.GetAttribute("type"), true);
            var attribute = (ConfigurationElementTypeAttribute)Attribute.GetCustomAttribute(type, typeof(ConfigurationElementTypeAttribute));
            if (attribute == null || !typeof(TData).IsAssignableFrom(attribute.ConfigurationType))
            {
                throw new ConfigurationErrorsException(string.Format(CultureInfo.InvariantCulture, "The type '{0}' names no {1} configuration element.", type.FullName, typeof(TData).Name), element);
            }

            var data = (TData)Activator.CreateInstance(attribute.ConfigurationType);
            data.Load(element);
            return data;
        }
    }

    /// <summary>
    /// A policy: its matching rules and its handlers.
    /// </summary>
    public class PolicyData
    {
        public PolicyData(string name)
        {
            Name = name;
            MatchingRules = new List<CustomMatchingRuleData>();
            Handlers = new List<CallHandlerData>();
        }

        public string Name { get; private set; }

        public IList<CustomMatchingRuleData> MatchingRules { get; private set; }

        public IList<CallHandlerData> Handlers { get; private set; }
    }

    /// <summary>
    /// Configures a matching rule of any type: the rule is built with its constructor that takes
    /// the element's other attributes (a NameValueCollection).
    /// </summary>
    public class CustomMatchingRuleData : PolicyElementData
    {
        private readonly NameValueCollection _attributes = new NameValueCollection();

        public IMatchingRule CreateMatchingRule()
        {
            return (IMatchingRule)Activator.CreateInstance(Type, _attributes);
        }

        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            _attributes.Add(name, value);
            return true;
        }
    }
}
