// Stand-in for Unity 2/3 (Microsoft.Practices.Unity), which no registry here serves: a container
// in which call handler configuration registers named handlers, each built by its factory on every
// resolve. Only the members that MiniScada and the policy injection stand-in call.
namespace Microsoft.Practices.Unity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A container of named registrations.
    /// </summary>
    public interface IUnityContainer : IDisposable
    {
        /// <summary>
        /// Registers <typeparamref name="TTo"/> for <typeparamref name="TFrom"/> under a name.
        /// </summary>
        IUnityContainer RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom;

        /// <summary>
        /// Builds the object registered for <typeparamref name="T"/> under a name.
        /// </summary>
        T Resolve<T>(string name);
    }

    /// <summary>
    /// Decides how long a built object lives.
    /// </summary>
    public abstract class LifetimeManager
    {
    }

    /// <summary>
    /// Every resolve builds a new object.
    /// </summary>
    public class TransientLifetimeManager : LifetimeManager
    {
    }

    /// <summary>
    /// Changes how a registered type is built.
    /// </summary>
    public abstract class InjectionMember
    {
    }

    /// <summary>
    /// Builds the registered object with a factory method.
    /// </summary>
    public class InjectionFactory : InjectionMember
    {
        public InjectionFactory(Func<IUnityContainer, object> factoryFunc)
        {
            if (factoryFunc == null)
            {
                throw new ArgumentNullException("factoryFunc");
            }

            FactoryFunc = factoryFunc;
        }

        internal Func<IUnityContainer, object> FactoryFunc { get; private set; }
    }

    /// <summary>
    /// The container: each registration is built by its injection factory.
    /// </summary>
    public class UnityContainer : IUnityContainer
    {
        private readonly Dictionary<Tuple<Type, string>, Func<IUnityContainer, object>> _registrations =
            new Dictionary<Tuple<Type, string>, Func<IUnityContainer, object>>();

        public IUnityContainer RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            var factory = injectionMembers.OfType<InjectionFactory>().Last().FactoryFunc;

            // A later registration under the same name replaces the earlier one.
            _registrations[Tuple.Create(typeof(TFrom), name)] = factory;
            return this;
        }

        public T Resolve<T>(string name)
        {
            Func<IUnityContainer, object> factory;
            if (!_registrations.TryGetValue(Tuple.Create(typeof(T), name), out factory))
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "No registration of {0} under the name '{1}'.", typeof(T).FullName, name));
            }

            return (T)factory(this);
        }

        public void Dispose()
        {
            _registrations.Clear();
        }
    }
}
