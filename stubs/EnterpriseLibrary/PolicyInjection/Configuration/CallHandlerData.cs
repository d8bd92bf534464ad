// Stand-in for Enterprise Library's Policy Injection configuration (not served by any registry
// here): the configuration elements of call handlers. They stand in the Common.Configuration
// namespace, where MiniScada's handler configuration classes look for CallHandlerData.
namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    using System;
    using System.Configuration;
    using System.Xml;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// A configuration element with a name and the type it configures.
    /// </summary>
    public abstract class PolicyElementData : ConfigurationElement
    {
        private const string NamePropertyName = "name";
        private const string TypePropertyName = "type";

        protected PolicyElementData()
        {
        }

        protected PolicyElementData(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        [ConfigurationProperty(NamePropertyName, IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this[NamePropertyName]; }
            set { this[NamePropertyName] = value; }
        }

        [ConfigurationProperty(TypePropertyName, IsRequired = true)]
        public string TypeName
        {
            get { return (string)this[TypePropertyName]; }
            set { this[TypePropertyName] = value; }
        }

        public Type Type
        {
            get { return Type.GetType(TypeName, true); }
            set { TypeName = value.AssemblyQualifiedName; }
        }

        /// <summary>
        /// Reads the attributes of <paramref name="element"/>.
        /// </summary>
        internal void Load(XmlElement element)
        {
            using (var reader = new XmlNodeReader(element))
            {
                reader.MoveToContent();
                DeserializeElement(reader, false);
            }
        }
    }

    /// <summary>
    /// Configures a call handler: a derived class registers the handler in the container.
    /// </summary>
    public abstract class CallHandlerData : PolicyElementData
    {
        private const string OrderPropertyName = "order";

        protected CallHandlerData()
        {
        }

        protected CallHandlerData(string handlerName, Type handlerType)
            : base(handlerName, handlerType)
        {
        }

        /// <summary>
        /// Position of the handler in the pipeline; see ICallHandler.Order.
        /// </summary>
        [ConfigurationProperty(OrderPropertyName, DefaultValue = 0)]
        public int Order
        {
            get { return (int)this[OrderPropertyName]; }
            set { this[OrderPropertyName] = value; }
        }

        /// <summary>
        /// Registers the handler as ICallHandler under <paramref name="registrationName"/>.
        /// </summary>
        public void ConfigureContainer(IUnityContainer container, string registrationName)
        {
            DoConfigureContainer(container, registrationName);
        }

        protected abstract void DoConfigureContainer(IUnityContainer container, string registrationName);
    }
}
