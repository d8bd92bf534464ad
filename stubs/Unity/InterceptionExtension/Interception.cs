// Stand-in for Unity 2/3 interception (Microsoft.Practices.Unity.InterceptionExtension), which no
// registry here serves: the contracts of call handlers, of the intercepted call and of matching
// rules. The policy injection stand-in in stubs/EnterpriseLibrary/PolicyInjection implements and
// runs them. Only the members that MiniScada calls.
namespace Microsoft.Practices.Unity.InterceptionExtension
{
    using System;
    using System.Collections;
    using System.Reflection;

    /// <summary>
    /// Gives the next handler of the pipeline (the target itself after the last handler).
    /// </summary>
    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    /// <summary>
    /// Runs one step of the pipeline.
    /// </summary>
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    /// <summary>
    /// A step run around an intercepted call.
    /// </summary>
    public interface ICallHandler
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);

        /// <summary>
        /// Position in the pipeline: lower runs first (outside); 0 runs after every ordered handler.
        /// </summary>
        int Order { get; }
    }

    /// <summary>
    /// Decides whether a policy applies to a member.
    /// </summary>
    public interface IMatchingRule
    {
        bool Matches(MethodBase member);
    }

    /// <summary>
    /// The intercepted call.
    /// </summary>
    public interface IMethodInvocation
    {
        /// <summary>
        /// All arguments of the call, in parameter order.
        /// </summary>
        IParameterCollection Arguments { get; }

        /// <summary>
        /// The object the call goes to.
        /// </summary>
        object Target { get; }

        /// <summary>
        /// The called method, as declared by the intercepted type.
        /// </summary>
        MethodBase MethodBase { get; }

        /// <summary>
        /// A return that hands the exception to the caller instead of a value.
        /// </summary>
        IMethodReturn CreateExceptionMethodReturn(Exception ex);
    }

    /// <summary>
    /// The outcome of an intercepted call.
    /// </summary>
    public interface IMethodReturn
    {
        object ReturnValue { get; }

        /// <summary>
        /// The exception the call ends with; null when it returns normally.
        /// </summary>
        Exception Exception { get; set; }
    }

    /// <summary>
    /// The arguments of a call.
    /// </summary>
    public interface IParameterCollection : IEnumerable
    {
        int Count { get; }

        object this[int index] { get; }

        ParameterInfo GetParameterInfo(int index);
    }
}
