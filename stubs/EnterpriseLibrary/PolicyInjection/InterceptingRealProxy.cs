// Stand-in for Enterprise Library's Policy Injection (not served by any registry here): the
// transparent proxy that runs the handler pipeline around each call, and the intercepted call
// handed to the handlers.
namespace Microsoft.Practices.EnterpriseLibrary.PolicyInjection
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using Microsoft.Practices.Unity.InterceptionExtension;

    /// <summary>
    /// Runs the handlers that match each called method, then the call itself on the target.
    /// </summary>
    internal sealed class InterceptingRealProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly object _target;
        private readonly IList<Policy> _policies;
        private readonly Dictionary<MethodBase, IList<ICallHandler>> _handlers = new Dictionary<MethodBase, IList<ICallHandler>>();

        public InterceptingRealProxy(object target, Type typeToProxy, IList<Policy> policies)
            : base(typeToProxy)
        {
            _target = target;
            _policies = policies;
            TypeName = typeToProxy.FullName;
        }

        public string TypeName { get; set; }

        /// <summary>
        /// The proxy can be cast to every type that the target is.
        /// </summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(_target);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            IList<ICallHandler> handlers;
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(call.MethodBase, out handlers))
                {
                    handlers = Policy.HandlersFor(_policies, call.MethodBase);
                    _handlers.Add(call.MethodBase, handlers);
                }
            }

            var arguments = (object[])call.Args.Clone();
            var invocation = new MethodInvocation(_target, call.MethodBase, arguments);
            IMethodReturn result = Step(handlers, 0)(invocation, null);

            if (result.Exception != null)
            {
                return new ReturnMessage(result.Exception, call);
            }

            // The arguments carry the values of out and ref parameters back to the caller.
            return new ReturnMessage(result.ReturnValue, arguments, arguments.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// The pipeline step at <paramref name="index"/>: a handler, or the target after the last.
        /// </summary>
        private static InvokeHandlerDelegate Step(IList<ICallHandler> handlers, int index)
        {
            if (index < handlers.Count)
            {
                return (input, getNext) => handlers[index].Invoke(input, () => Step(handlers, index + 1));
            }

            return (input, getNext) => ((MethodInvocation)input).InvokeTarget();
        }
    }

    /// <summary>
    /// The intercepted call.
    /// </summary>
    internal sealed class MethodInvocation : IMethodInvocation
    {
        private readonly object[] _arguments;

        public MethodInvocation(object target, MethodBase methodBase, object[] arguments)
        {
            Target = target;
            MethodBase = methodBase;
            _arguments = arguments;
            Arguments = new ParameterCollection(methodBase.GetParameters(), arguments);
        }

        public IParameterCollection Arguments { get; private set; }

        public object Target { get; private set; }

        public MethodBase MethodBase { get; private set; }

        public IMethodReturn CreateExceptionMethodReturn(Exception ex)
        {
            return new MethodReturn { Exception = ex };
        }

        /// <summary>
        /// Calls the target; an exception it throws becomes the exception of the return.
        /// </summary>
        public IMethodReturn InvokeTarget()
        {
            try
            {
                return new MethodReturn { ReturnValue = MethodBase.Invoke(Target, _arguments) };
            }
            catch (TargetInvocationException ex)
            {
                return CreateExceptionMethodReturn(ex.InnerException);
            }
        }
    }

    /// <summary>
    /// The outcome of an intercepted call.
    /// </summary>
    internal sealed class MethodReturn : IMethodReturn
    {
        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>
    /// The arguments of a call, over the array the target is called with.
    /// </summary>
    internal sealed class ParameterCollection : IParameterCollection
    {
        private readonly ParameterInfo[] _parameters;
        private readonly object[] _values;

        public ParameterCollection(ParameterInfo[] parameters, object[] values)
        {
            _parameters = parameters;
            _values = values;
        }

        public int Count
        {
            get { return _values.Length; }
        }

        public object this[int index]
        {
            get { return _values[index]; }
        }

        public ParameterInfo GetParameterInfo(int index)
        {
            return _parameters[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _values.GetEnumerator();
        }
    }
}
