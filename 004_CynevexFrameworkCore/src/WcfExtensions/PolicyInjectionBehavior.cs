namespace Cynevex.Framework.Core.WcfExtensions
{
    #region Using Directives

    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;

    #endregion Using Directives

    /// <summary>
    /// Contract behavior that applies the configured policy injection policies to a service: its
    /// instance provider hands WCF each new service object wrapped by PolicyInjection.Wrap for the
    /// contract, so the configured call handlers run around every operation.
    /// </summary>
    public class PolicyInjectionBehavior : IContractBehavior
    {
        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            if (contractDescription == null)
            {
                throw new ArgumentNullException("contractDescription");
            }

            if (dispatchRuntime == null)
            {
                throw new ArgumentNullException("dispatchRuntime");
            }

            dispatchRuntime.InstanceProvider = new PolicyInjectionInstanceProvider(dispatchRuntime.ChannelDispatcher.Host.Description.ServiceType, contractDescription.ContractType);
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        /// <summary>
        /// Creates each service object with its parameterless constructor and wraps it.
        /// </summary>
        private sealed class PolicyInjectionInstanceProvider : IInstanceProvider
        {
            private readonly Type _serviceType;
            private readonly Type _contractType;

            public PolicyInjectionInstanceProvider(Type serviceType, Type contractType)
            {
                _serviceType = serviceType;
                _contractType = contractType;
            }

            public object GetInstance(InstanceContext instanceContext)
            {
                return GetInstance(instanceContext, null);
            }

            public object GetInstance(InstanceContext instanceContext, Message message)
            {
                return PolicyInjection.Wrap(_contractType, Activator.CreateInstance(_serviceType));
            }

            public void ReleaseInstance(InstanceContext instanceContext, object instance)
            {
                var disposable = instance as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
