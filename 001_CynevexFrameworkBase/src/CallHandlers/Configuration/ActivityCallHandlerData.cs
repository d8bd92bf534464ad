/*
 * Registers ActivityCallHandler in Unity under the configured name, building a new instance on
 * each resolve with the Order set in configuration.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.CallHandlers.Configuration
{
    public class ActivityCallHandlerData : CallHandlerData
    {
        protected override void DoConfigureContainer(IUnityContainer container, string registrationName)
        {
            container.RegisterType<ICallHandler, ActivityCallHandler>(registrationName, new TransientLifetimeManager(), new InjectionFactory(_ =>
            {
                return new ActivityCallHandler(Order);
            }));
        }
    }
}
