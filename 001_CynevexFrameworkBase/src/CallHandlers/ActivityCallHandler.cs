/*
 * Wraps business-logic calls with activity-log entries: one before the call and one describing its
 * outcome, both tied to the Session found among the call's arguments. Calls the rule does not
 * match, and calls with no Session argument, get no entries. In those cases the next handler's
 * result passes back unchanged, apart from exceptions thrown in the try block, which come back as
 * exception returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cynevex.Framework.Base.CallHandlers.Configuration;
using Cynevex.Framework.Base.MatchingRules;
using Cynevex.Framework.BusinessLogic.Server;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Entities;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity.InterceptionExtension;
using Session = Cynevex.Framework.Entities.Session;

namespace Cynevex.Framework.Base.CallHandlers
{
    /// <summary>
    /// The attribute ties this handler to ActivityCallHandlerData, which builds it from
    /// configuration with its Order.
    /// </summary>
    [ConfigurationElementType(typeof(ActivityCallHandlerData))]
    public class ActivityCallHandler : ICallHandler
    {
        private int _order;

        public ActivityCallHandler(int order)
        {
            Order = order;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is returned in IMethodReturn.")]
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

            // Methods the business-logic rule rejects go straight to the next handler, and no log
            // is opened.
            if (!new BusinessLogicInterfaceMatchingRule(null).Matches(input.MethodBase))
            {
                return getNext().Invoke(input, getNext);
            }

            using (var log = new ActivityLog())
            {
                // Only the first Session argument is used, and OfType skips null arguments, so a
                // null Session means nothing is logged.
                var session = input.Arguments.OfType<Session>().FirstOrDefault();

                IMethodReturn result = null;
                // The name is the target's runtime type plus the method name, for example
                // "Ns.OrderLogic.Save". It is built the same way as the name SecurityCallHandler
                // checks.
                var method = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", input.Target.GetType().FullName, input.MethodBase.Name);

                var hasSession = session != null;

                if (hasSession)
                {
                    log.WriteActivity(session, SecurityObjectFlags.Function, ActivityLogType.StartProcess, method);
                }

                try
                {
                    result = getNext().Invoke(input, getNext);

                    if (!hasSession)
                    {
                        return result;
                    }

                    // Failures usually arrive in result.Exception rather than being thrown.
                    // UnauthorizedAccessException, which SecurityCallHandler returns on denial, is
                    // logged as Denied, and anything else as LocalError.
                    if (result.Exception != null)
                    {
                        if (result.Exception is UnauthorizedAccessException)
                        {
                            log.WriteActivity(session, SecurityObjectFlags.Function, ActivityLogType.Denied, method);
                        }
                        else
                        {
                            log.WriteActivity(session, SecurityObjectFlags.Function, ActivityLogType.LocalError, method);
                        }
                    }
                    else
                    {
                        log.WriteActivity(session, SecurityObjectFlags.Function, ActivityLogType.EndProcess, method);
                    }
                }
                catch (Exception ex)
                {
                    if (hasSession)
                    {
                        log.WriteActivity(session, SecurityObjectFlags.Function, ActivityLogType.LocalError, method);
                    }

                    // Anything thrown by the next handler or by a log write becomes an exception
                    // return, so this block never throws to the caller. If the EndProcess write
                    // throws, a LocalError entry is attempted as well.
                    result = input.CreateExceptionMethodReturn(ex);
                }

                return result;
            }
        }

        /// <summary>
        /// Order positions this handler among the other call handlers in the pipeline.
        /// </summary>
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
