/*
 * Configuration element for ExceptionLogCallHandler. Each setting is stored in the underlying
 * element under a fixed attribute name and falls back to the ExceptionLogCallHandlerDefaults value
 * when absent. DoConfigureContainer registers a transient factory that reads the current settings
 * and passes them to the handler constructor. Every resolved handler therefore carries the
 * configured event id, include flags, priority and severity.
 */
using System.Configuration;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.CallHandlers.Configuration
{
    public class ExceptionLogCallHandlerData : CallHandlerData
    {
        /// <summary>
        /// These strings are the attribute names in the configuration file. The
        /// ConfigurationProperty attributes and the indexer accessors must use the same string for
        /// each setting.
        /// </summary>
        private const string EventIdPropertyName = "eventId";
        private const string IncludeParameterValuesPropertyName = "includeParameterValues";
        private const string IncludeCallStackPropertyName = "includeCallStack";
        private const string PriorityPropertyName = "priority";
        private const string SeverityPropertyName = "severity";

        /// <summary>
        /// The configuration system needs this parameterless constructor to create the element
        /// while reading a file.
        /// </summary>
        public ExceptionLogCallHandlerData()
        {
        }

        /// <summary>
        /// Binds the element to ExceptionLogCallHandler as its handler type, while Order keeps the
        /// base-class value.
        /// </summary>
        public ExceptionLogCallHandlerData(string handlerName)
            : base(handlerName, typeof(ExceptionLogCallHandler))
        {
        }

        public ExceptionLogCallHandlerData(string handlerName, int handlerOrder)
            : base(handlerName, typeof(ExceptionLogCallHandler))
        {
            Order = handlerOrder;
        }

        [ConfigurationProperty(EventIdPropertyName, DefaultValue = ExceptionLogCallHandlerDefaults.EventId)]
        public int EventId
        {
            get
            {
                // The stored value has the property's declared type, int, and is 500 when the
                // attribute is absent.
                return (int)this[EventIdPropertyName];
            }
            set
            {
                this[EventIdPropertyName] = value;
            }
        }

        [ConfigurationProperty(IncludeParameterValuesPropertyName, DefaultValue = ExceptionLogCallHandlerDefaults.IncludeParameters)]
        public bool IncludeParameterValues
        {
            get
            {
                return (bool)this[IncludeParameterValuesPropertyName];
            }
            set
            {
                this[IncludeParameterValuesPropertyName] = value;
            }
        }

        [ConfigurationProperty(IncludeCallStackPropertyName, DefaultValue = ExceptionLogCallHandlerDefaults.IncludeCallStack)]
        public bool IncludeCallStack
        {
            get
            {
                return (bool)this[IncludeCallStackPropertyName];
            }
            set
            {
                this[IncludeCallStackPropertyName] = value;
            }
        }

        [ConfigurationProperty(PriorityPropertyName, DefaultValue = ExceptionLogCallHandlerDefaults.Priority)]
        public int Priority
        {
            get
            {
                return (int)this[PriorityPropertyName];
            }
            set
            {
                this[PriorityPropertyName] = value;
            }
        }

        /// <summary>
        /// Severity is read as a TraceEventType and is Error when omitted.
        /// </summary>
        [ConfigurationProperty(SeverityPropertyName, DefaultValue = ExceptionLogCallHandlerDefaults.Severity, IsRequired = false)]
        public TraceEventType Severity
        {
            get
            {
                return (TraceEventType)this[SeverityPropertyName];
            }
            set
            {
                this[SeverityPropertyName] = value;
            }
        }

        protected override void DoConfigureContainer(IUnityContainer container, string registrationName)
        {
            container.RegisterType<ICallHandler, ExceptionLogCallHandler>(registrationName, new TransientLifetimeManager(), new InjectionFactory(_ =>
            {
                // Arguments follow the constructor's order, with IncludeCallStack before
                // IncludeParameterValues, unlike the property order above. The values are read
                // each time the factory runs.
                return new ExceptionLogCallHandler(Order, EventId, IncludeCallStack, IncludeParameterValues, Priority, Severity);
            }));
        }
    }
}
