/*
 * Logs exceptions from matched business-logic calls without changing the flow of a successful
 * call. The next handler runs first, and a log entry is written only when its return carries an
 * exception. The entry takes its event id, priority, severity and the two include flags from the
 * properties set by the constructor, which ExceptionLogCallHandlerData fills from configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cynevex.Framework.Base.CallHandlers.Configuration;
using Cynevex.Framework.Base.MatchingRules;
using Cynevex.Framework.Core.Utilities.Logging;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Cynevex.Framework.Base.CallHandlers
{
    [ConfigurationElementType(typeof(ExceptionLogCallHandlerData))]
    public class ExceptionLogCallHandler : ICallHandler
    {
        private int _order;
        /// <summary>
        /// The field initializers hold the defaults, but the only constructor overwrites every one
        /// of them.
        /// </summary>
        private int _eventId = ExceptionLogCallHandlerDefaults.EventId;
        private bool _includeParameters = ExceptionLogCallHandlerDefaults.IncludeParameters;
        private bool _includeCallStack = ExceptionLogCallHandlerDefaults.IncludeCallStack;
        private int _priority = ExceptionLogCallHandlerDefaults.Priority;
        private TraceEventType _severity = ExceptionLogCallHandlerDefaults.Severity;

        public ExceptionLogCallHandler(int order, int eventId, bool includeCallStack, bool includeParameterValues, int priority, TraceEventType severity)
        {
            Order = order;
            EventId = eventId;
            IncludeCallStack = includeCallStack;
            IncludeParameters = includeParameterValues;
            Priority = priority;
            Severity = severity;
        }

        public int EventId
        {
            get
            {
                return _eventId;
            }

            set
            {
                _eventId = value;
            }
        }

        public bool IncludeParameters
        {
            get
            {
                return _includeParameters;
            }

            set
            {
                _includeParameters = value;
            }
        }

        public bool IncludeCallStack
        {
            get
            {
                return _includeCallStack;
            }

            set
            {
                _includeCallStack = value;
            }
        }

        public int Priority
        {
            get
            {
                return _priority;
            }

            set
            {
                _priority = value;
            }
        }

        public TraceEventType Severity
        {
            get
            {
                return _severity;
            }

            set
            {
                _severity = value;
            }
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

        /// <summary>
        /// Builds the log inputs: a message list starting with a fixed line and, when
        /// IncludeParameters is set, a map from each parameter name to the argument passed.
        /// </summary>
        private void WriteToLog(IMethodInvocation input, IMethodReturn result)
        {
            var message = new List<string>
            {
                "Server Log Entry"
            };

            var additional = new Dictionary<string, object>();

            if (IncludeParameters)
            {
                // For a call Save(Session session, int id) with id 5, the map holds "session" and
                // "id" → 5. Parameter names in one signature are distinct, so Add meets no
                // duplicate key.
                for (var index = 0; index < input.Arguments.Count; index++)
                {
                    additional.Add(input.Arguments.GetParameterInfo(index).Name, input.Arguments[index]);
                }
            }

            // Title comes from the defaults class and cannot be configured, while the other
            // settings come from this instance's properties.
            result.Exception.ToLog(message, EventId, Priority, ExceptionLogCallHandlerDefaults.Title, Severity, additional, IncludeCallStack, true);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exception must be passed higher up to the call stack.")]
        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            // Null arguments are thrown, not returned, unlike failures of the wrapped call.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (getNext == null)
            {
                throw new ArgumentNullException("getNext");
            }

            // Methods the rule does not match skip logging entirely.
            if (!new BusinessLogicInterfaceMatchingRule(null).Matches(input.MethodBase))
            {
                return getNext().Invoke(input, getNext);
            }

            var result = getNext().Invoke(input, getNext);

            if (result.Exception != null)
            {
                try
                {
                    WriteToLog(input, result);
                }
                catch (Exception ex)
                {
                    // If writing the log fails, the logging exception replaces the original one in
                    // the returned result, so the caller receives that exception instead.
                    result.Exception = ex;
                }
            }

            return result;
        }
    }
}
