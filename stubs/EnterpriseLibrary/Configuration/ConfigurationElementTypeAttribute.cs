// Stand-in for Enterprise Library's Common.Configuration (not served by any registry here):
// names the configuration element type that describes a configurable class. Only the members
// MiniScada calls.
namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    using System;

    /// <summary>
    /// Marks a class with the type of the configuration element that describes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }
}
