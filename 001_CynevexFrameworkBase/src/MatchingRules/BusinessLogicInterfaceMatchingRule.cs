/*
 * Picks methods for policy-injection interception: a method matches only when its declaring type
 * is an interface assignable to IBusinessLogicObject, and the config object given to the
 * constructor is never read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Cynevex.Framework.Core.Interfaces;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.PolicyInjection.Configuration;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.MatchingRules
{
    [ConfigurationElementType(typeof (CustomMatchingRuleData))]
    public class BusinessLogicInterfaceMatchingRule : IMatchingRule
    {
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "config",
            Justification =
                "Configuration parameters are passed to the constructor but the matching rue doesnt need configuration.")
        ]
        public BusinessLogicInterfaceMatchingRule(object config)
        {
        }

        #region IMatchingRule Members

        /// <summary>
        /// The test uses the member's DeclaringType, so a method reached through a class that
        /// implements a business-logic interface gives false, while the same method taken from that
        /// interface gives true.
        /// </summary>
        public bool Matches(MethodBase member)
        {
            // A null member throws instead of returning false.
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            // intercept only methods that are declared by interfaces (signatures)
            return member.DeclaringType.IsInterface &&
                   // interface inherits from IBusinessLogicObject
                   typeof (IBusinessLogicObject).IsAssignableFrom(member.DeclaringType);
        }

        #endregion
    }
}
