/*
 * Authorizes business-logic calls before they reach the next handler by checking the method's full
 * name against an access list tied to the call's Session. The list is looked up in a cache keyed
 * by session id. On a miss it is loaded through the server Session logic and cached for later
 * calls. Denials come back as UnauthorizedAccessException results, the type ActivityCallHandler
 * logs as Denied, and lookup failures are also returned rather than thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cynevex.Framework.Base.CallHandlers.Configuration;
using Cynevex.Framework.Base.MatchingRules;
using Cynevex.Framework.Base.Security;
using Cynevex.Framework.Core;
using Cynevex.Framework.Core.Attributes;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Entities;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.CallHandlers
{
    [ConfigurationElementType(typeof(SecurityCallHandlerData))]
    public class SecurityCallHandler : ICallHandler
    {
        private int _order;

        public SecurityCallHandler(int order)
        {
            Order = order;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (getNext == null)
            {
                throw new ArgumentNullException("getNext");
            }

            if (!new BusinessLogicInterfaceMatchingRule(null).Matches(input.MethodBase))
            {
                return getNext().Invoke(input, getNext);
            }

            // Methods marked with OverrideSecurityAttribute, declared directly rather than
            // inherited, skip every check and go straight to the next handler.
            if (input.MethodBase.GetCustomAttributes(typeof(OverrideSecurityAttribute), false).FirstOrDefault() == null)
            {
                var method = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", input.Target.GetType().FullName, input.MethodBase.Name);

                var session = input.Arguments.OfType<Session>().FirstOrDefault();
                // A call without a Session argument is refused outright, before any cache or
                // database lookup.
                if (session == null)
                {
                    return input.CreateExceptionMethodReturn(new UnauthorizedAccessException("Method call doesn't have session context."));
                }

                try
                {
                    // The cache key is the session id followed by "SecurityObjects", so a session
                    // id of 42 gives "42SecurityObjects".
                    var sessionAcl = Caching.GetItem<SessionAcl>(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId));

                    if (sessionAcl == null)
                    {
                        using (var sessionLogic = new Cynevex.Framework.BusinessLogic.Server.Session())
                        {
                            sessionAcl = sessionLogic.GetActiveSessionAcl(session);

                            // A null result is not cached, so the next call for that session tries
                            // the load again.
                            if (sessionAcl != null)
                            {
                                Caching.AddItem(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId), sessionAcl);
                            }
                        }
                    }

                    // Access is decided by the access list loaded above; a session without one is
                    // denied.
                    if (sessionAcl == null || !sessionAcl.CanAccess(method))
                    {
                        return input.CreateExceptionMethodReturn(new UnauthorizedAccessException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Access denied to {0} for user {1}.", method, session.User.UserName)));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the lookup or check, including one raised while building
                    // the denial message, becomes the returned result, and the target is not
                    // called.
                    return input.CreateExceptionMethodReturn(ex);
                }
            }

            return getNext().Invoke(input, getNext);
        }

        public int Order
        {
            get
            {
                return _order;
            }

            set
            {
                _order = value;
            }
        }
    }
}
