/*
 * Hosts a set of WCF services that a derived class names by calling RegisterService from its
 * RegisterServiceTypes override, which the constructor runs once after setting up the Enterprise
 * Library logger from configuration. StartServices builds one ServiceHost per distinct registered
 * type, passes each through OnServiceCreated (by default attaching the shared
 * PolicyInjectionBehavior to every endpoint contract), then opens them in order. StopServices and
 * AbortServices close or abort every host and drop the host list only when all succeed. Failures
 * are caught and added to Errors rather than thrown, and State records whether the last start,
 * stop or abort succeeded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities.Logging;
using Cynevex.Framework.Core.WcfExtensions;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Cynevex.Framework.Base.Communication
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Name cannot be changed. Changing it would couse confusion in what the object implements.")]
    public abstract class Server : IDisposable
    {
        #region Fields

        /// <summary>
        /// Collects exceptions caught by create, start, stop and abort; after Dispose it is null,
        /// and those methods then send the exception to ToLog instead.
        /// </summary>
        private List<Exception> _errors;

        private List<Type> _serviceTypes;

        /// <summary>
        /// Hosts in registration order, at most one per service type.
        /// </summary>
        private List<ServiceHost> _serviceHosts;

        /// <summary>
        /// Created on first read of the property, and that single instance is added to every
        /// endpoint contract of every host.
        /// </summary>
        private PolicyInjectionBehavior _policyInjectionBehavior;

        private ServerState _state;

        private bool _disposed;

        #endregion Fields

        #region Properties

        protected PolicyInjectionBehavior PolicyInjectionBehavior
        {
            get { return _policyInjectionBehavior ?? (_policyInjectionBehavior = new PolicyInjectionBehavior()); }
            set
            {
                // A host list exists only after a start or after a failed stop or abort, so a
                // change is refused while any listed host is not yet Closed.
                if (_serviceHosts != null && _serviceHosts.Any(host => host.State != CommunicationState.Closed))
                {
                    throw new InvalidOperationException("Cannot change policy injector if service hosts are started");
                }

                _policyInjectionBehavior = value;
            }
        }

        public ReadOnlyCollection<Exception> Errors
        {
            // Wraps the live list, so errors added later still show through this collection until
            // ClearErrors empties it.
            get { return _errors.AsReadOnly(); }
        }

        public ServerState State
        {
            get { return _state; }
        }

        #endregion Properties

        #region Methods

        #region Policy Injection

        private ServiceHost ApplyInjectorPolicy(ServiceHost serviceHost)
        {
            foreach (var serviceEndpoint in serviceHost.Description.Endpoints)
            {
                // Endpoints can share one contract description, and the check keeps the same
                // behavior from being added to its collection a second time.
                if (!serviceEndpoint.Contract.Behaviors.Contains(PolicyInjectionBehavior))
                {
                    serviceEndpoint.Contract.Behaviors.Add(PolicyInjectionBehavior);
                }
            }
            return serviceHost;
        }

        #endregion Policy Injection

        protected abstract void RegisterServiceTypes();

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "It remains an open issue, however calling a constructor form the above method is simply unneeded and considerd a bug.")]
        protected Server()
        {
            _serviceTypes = new List<Type>();
            _errors = new List<Exception>();

            // The configuration source is disposed once the writer is built; passing false to
            // SetLogWriter lets another Server replace an already installed writer instead of
            // throwing.
            using (IConfigurationSource source = ConfigurationSourceFactory.Create())
            {
                var factory = new LogWriterFactory(source);

                // Create Singleton
                Logger.SetLogWriter(factory.Create(), false);
            }

            // Runs after both lists exist so overrides can call RegisterService, but before any
            // derived constructor body, so fields a derived constructor sets are still unassigned
            // here.
            RegisterServiceTypes();
        }

        private bool CreateServices()
        {
            // All stops at the first type that fails, so later types get no host while hosts
            // already created stay in the list.
            return _serviceTypes.All(CreateService);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is disposed in the Dispose method of the class.")]
        protected virtual bool CreateService(Type serviceType)
        {
            try
            {
                ServiceHost serviceHost = null;
                // A type registered twice yields one host; the second call adds nothing and still
                // reports success.
                if (!_serviceHosts.Exists(service => service.Description.ServiceType == serviceType))
                {
                    serviceHost = new ServiceHost(serviceType);
                    // The host returned by OnServiceCreated, possibly a different instance, is the
                    // one stored and later opened.
                    serviceHost = OnServiceCreated(serviceHost);

                    _serviceHosts.Add(serviceHost);
                }
            }
            catch (Exception ex)
            {
                if (_errors != null)
                {
                    _errors.Add(ex);
                }
                else
                {
                    ex.ToLog();
                }
                return false;
            }

            return true;
        }

        protected virtual ServiceHost OnServiceCreated(ServiceHost serviceHost)
        {
            return ApplyInjectorPolicy(serviceHost);
        }

        protected virtual void RegisterService(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            else if (type.IsClass)
            {
                _serviceTypes.Add(type);
            }
            else
            {
                throw new InvalidOperationException("Registered local types cannot be value types or interfaces.");
            }
        }

        protected virtual bool AbortService(ServiceHost serviceHost)
        {
            if (serviceHost == null)
            {
                throw new ArgumentNullException("serviceHost");
            }

            try
            {
                // Abort tears the host down at once without waiting for pending work, which is why
                // it serves as the fallback when Close fails.
                serviceHost.Abort();
            }
            catch (Exception ex)
            {
                if (_errors != null)
                {
                    _errors.Add(ex);
                }
                else
                {
                    ex.ToLog();
                }
                return false;
            }
            return true;
        }

        protected virtual bool StartService(ServiceHost service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            try
            {
                service.Open();
            }
            catch (Exception ex)
            {
                if (_errors != null)
                {
                    _errors.Add(ex);
                }
                else
                {
                    ex.ToLog();
                }
                return false;
            }
            return true;
        }

        public bool AbortServices()
        {
            // Stops at the first host that throws; the list is then kept, including hosts not yet
            // aborted, and State becomes Error.
            var success = _serviceHosts.All(AbortService);

            if (success)
            {
                _serviceHosts.Clear();
                _serviceHosts = null;
            }

            _state = success ? ServerState.Stopped : ServerState.Error;

            return success;
        }

        protected virtual bool StopService(ServiceHost service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            
            try
            {
                service.Close();
            }
            catch (Exception ex)
            {
                if (_errors != null)
                {
                    _errors.Add(ex);
                }
                else
                {
                    ex.ToLog();
                }
                return false;
            }

            return true;
        }

        public void ClearErrors()
        {
            _errors.Clear();
        }

        public bool StopServices()
        {
            // Same pattern as AbortServices: a failed Close leaves the list in place so
            // StartServices can fall back to aborting it.
            var success = _serviceHosts.All(StopService);

            if (success)
            {
                _serviceHosts.Clear();
                _serviceHosts = null;
            }

            _state = success ? ServerState.Stopped : ServerState.Error;

            return success;
        }

        public bool StartServices()
        {
            // Each start builds a fresh host list. The list is null until the first start and
            // again after a successful stop or abort.
            // Hosts left from an earlier start are closed, or aborted if closing fails, first.
            if (_serviceHosts != null && !StopServices() && !AbortServices())
            {
                // State is left unchanged here, and the old hosts remain in the list.
                return false;
            }

            // Capacity matches the registered count, since each type gets at most one host.
            _serviceHosts = new List<ServiceHost>(_serviceTypes.Count);

            // Every host is created before any is opened; if one fails to open, later hosts stay
            // unopened while earlier ones remain open, and State is Error.
            var success = CreateServices() && _serviceHosts.All(StartService);

            _state = success ? ServerState.Started : ServerState.Error;

            return success;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false only the flag is set; hosts and lists are left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose of managed resources

                    // Clean up the list of service containers
                    if (_serviceHosts != null)
                    {
                        // The result is not checked; a failed close leaves State as Error and the
                        // hosts listed.
                        StopServices();
                    }

                    if (_errors != null)
                    {
                        _errors.Clear();
                        _errors = null;
                    }


                    if (_serviceTypes != null)
                    {
                        _serviceTypes.Clear();
                        _serviceTypes = null;
                    }
                }
            }

            // Set outside the check, so repeated calls are harmless no-ops.
            _disposed = true;
        }

        #endregion IDisposable

        #endregion Methods
    }
}
