/*
 * Registers SecurityCallHandler in Unity under the configured name, creating a new instance per
 * resolve with the configured Order.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.CallHandlers.Configuration
{
    public class SecurityCallHandlerData : CallHandlerData
    {
        protected override void DoConfigureContainer(IUnityContainer container, string registrationName)
        {
            container.RegisterType<ICallHandler, SecurityCallHandler>(registrationName, new TransientLifetimeManager(), new InjectionFactory(_ =>
            {
                return new SecurityCallHandler(Order);
            }));
        }
    }
}
