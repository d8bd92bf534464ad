// Stand-in for Enterprise Library's Policy Injection (not served by any registry here): wraps an
// object in a transparent proxy that runs the call handlers of every configured policy whose
// matching rules all match the called method, ordered by their Order, around the call. The
// policies come from the "policyInjection" section (see Configuration/PolicyInjectionSettings.cs).
// Only the members that MiniScada calls.
namespace Microsoft.Practices.EnterpriseLibrary.PolicyInjection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
    using Microsoft.Practices.EnterpriseLibrary.PolicyInjection.Configuration;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Unity.InterceptionExtension;

    /// <summary>
    /// Adds the configured policies to existing objects.
    /// </summary>
    public static class PolicyInjection
    {
        /// <summary>
        /// Returns a proxy of <paramref name="instance"/>, seen as <typeparamref name="TInterface"/>,
        /// whose calls run through the configured handlers.
        /// </summary>
        public static TInterface Wrap<TInterface>(object instance)
        {
            return (TInterface)Wrap(typeof(TInterface), instance);
        }

        /// <summary>
        /// Returns a proxy of <paramref name="instance"/>, seen as <paramref name="typeToReturn"/>
        /// (an interface or a MarshalByRefObject), whose calls run through the configured handlers.
        /// </summary>
        public static object Wrap(Type typeToReturn, object instance)
        {
            if (typeToReturn == null)
            {
                throw new ArgumentNullException("typeToReturn");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            return new InterceptingRealProxy(instance, typeToReturn, ReadPolicies()).GetTransparentProxy();
        }

        /// <summary>
        /// Builds the rules and the handlers of every configured policy.
        /// </summary>
        private static IList<Policy> ReadPolicies()
        {
            PolicyInjectionSettings settings;
            using (IConfigurationSource source = ConfigurationSourceFactory.Create())
            {
                settings = source.GetSection(PolicyInjectionSettings.SectionName) as PolicyInjectionSettings;
            }

            var policies = new List<Policy>();
            if (settings == null)
            {
                return policies;
            }

            using (IUnityContainer container = new UnityContainer())
            {
                foreach (PolicyData policyData in settings.Policies)
                {
                    var handlers = new List<ICallHandler>();
                    foreach (CallHandlerData handlerData in policyData.Handlers)
                    {
                        // Each handler is registered under its policy and name, then built.
                        string registrationName = policyData.Name + "-" + handlerData.Name;
                        handlerData.ConfigureContainer(container, registrationName);
                        handlers.Add(container.Resolve<ICallHandler>(registrationName));
                    }

                    policies.Add(new Policy(policyData.MatchingRules.Select(rule => rule.CreateMatchingRule()).ToList(), handlers));
                }
            }

            return policies;
        }
    }

    /// <summary>
    /// A configured policy: its handlers apply to a member that all its rules match.
    /// </summary>
    internal sealed class Policy
    {
        private readonly IList<IMatchingRule> _rules;

        public Policy(IList<IMatchingRule> rules, IList<ICallHandler> handlers)
        {
            _rules = rules;
            Handlers = handlers;
        }

        public IList<ICallHandler> Handlers { get; private set; }

        public bool Matches(MethodBase member)
        {
            return _rules.All(rule => rule.Matches(member));
        }

        /// <summary>
        /// The handlers of all matching policies: ordered ones by ascending Order first, then those
        /// with Order 0, each group in configuration order.
        /// </summary>
        public static IList<ICallHandler> HandlersFor(IEnumerable<Policy> policies, MethodBase member)
        {
            var handlers = policies.Where(policy => policy.Matches(member)).SelectMany(policy => policy.Handlers).ToList();
            return handlers.Where(handler => handler.Order != 0).OrderBy(handler => handler.Order)
                .Concat(handlers.Where(handler => handler.Order == 0)).ToList();
        }
    }
}
