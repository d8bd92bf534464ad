namespace Dorrevia.MiniScada.WinUI
{
    #region Using Directives


    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using WinUI.Common;

    #endregion

    /// <summary>
    /// Registry keyed by service type and optional name. Registering the same key again replaces
    /// the earlier instance.
    /// </summary>
    internal class _serviceLocator : IServiceLocator, IDisposable
    {
        private Dictionary<ServiceKey, IService> _services = new Dictionary<ServiceKey, IService>();

        /// <summary>
        /// Initializes all registered services except the device services
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.EndsWith(System.String)")]
        internal void InitializeServices()
        {
            // Every service receives the locator before any Initialize runs, so Initialize can use
            // services whose dependencies are already set.
            foreach (IService service in this._services.Values)
            {
                service.SetDependencies(this);
            }

            foreach (IService service in this._services.Values)
            {
                // Device services are matched by ToString, which defaults to the full type name,
                // e.g. "X.DeviceService". They are skipped here and started by name instead.
                if (!service.ToString().EndsWith(".DeviceService"))
                    service.Initialize();
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.EndsWith(System.String)")]
        public void InitializeServices(string serviceName)
        {
            // A null name, or a name not ending in ".DeviceService", does nothing. The filter
            // below matches the same services skipped by the general call, and each call
            // initializes them again.
            if (serviceName != null && serviceName.EndsWith(".DeviceService"))
            {
                foreach (IService service in this._services.Values.Where(x => x.ToString().EndsWith(".DeviceService")))
                {
                    service.SetDependencies(this);
                    service.Initialize();
                }
            }
        }

        /// <summary>
        /// Shutdowns all services registered for _serviceLocator
        /// </summary>
        internal void ShutdownServices()
        {
            // Shutdown follows dictionary enumeration order, which is not guaranteed to be
            // registration order.
            foreach (IService service in this._services.Values)
            {
                service.Shutdown();
            }
        }

        /// <summary>
        /// Registers a service
        /// </summary>
        /// <typeparam name="T">The type of service to register</typeparam>
        /// <param name="service">An instance of the service</param>
        public void RegisterService<T>(T service) where T : IService
        {
            this.RegisterService(service, null);
        }

        /// <summary>
        /// Registers a service
        /// </summary>
        /// <typeparam name="T">The type of service to register</typeparam>
        /// <param name="service">An instance of the service</param>
        /// <param name="name">Identifies the service instance name.</param>
        public void RegisterService<T>(T service, string name) where T : IService
        {
            // The key uses the generic type T, not the runtime type. A service registered as IFoo
            // is found only through GetService<IFoo>.
            this._services[new ServiceKey(typeof(T), name)] = service;
        }

        /// <summary>
        /// Returns an instance of a registered service
        /// </summary>
        /// <typeparam name="T">The type of service sought</typeparam>
        /// <returns>An instance of the type requested</returns>
        public T GetService<T>() where T : IService
        {
            return this.GetService<T>(null);
        }

        /// <summary>
        /// Returns an instance of a registered service
        /// </summary>
        /// <typeparam name="T">The type of service sought</typeparam>
        /// <param name="name">Identifies the service instance name.</param>
        /// <returns>An instance of the type requested</returns>
        public T GetService<T>(string name) where T : IService
        {
            IService service;
            if (!this._services.TryGetValue(new ServiceKey(typeof(T), name), out service))
            {
                // An unknown type or name throws instead of returning null.
                throw new ArgumentException("Service not registered");
            }

            return (T)service;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Snapshot taken first, so the collection can be cleared before any service is
                // disposed.
                IService[] services = this._services.Values.ToArray();

                // Clear the collection so that services won't be touched accidentally.
                this._services.Clear();

                // Dispose any disposable service.
                foreach (IService service in services)
                {
                    IDisposable disposable = service as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Equal when both Type and Name match. Names compare case-sensitively, and a null name is
    /// distinct from "".
    /// </summary>
    class ServiceKey
    {
        public Type Type { get; private set; }

        public string Name { get; private set; }

        public ServiceKey(Type type, string name)
        {
            this.Type = type;
            this.Name = name;
        }

        public override int GetHashCode()
        {
            // A null name contributes 0, so the unnamed key hashes to the type's hash alone.
            return this.Type.GetHashCode() ^ ((this.Name != null) ? this.Name.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            ServiceKey other = obj as ServiceKey;
            if (other != null)
            {
                return this.Type == other.Type && this.Name == other.Name;
            }

            return false;
        }

        public override string ToString()
        {
            if (this.Name != null)
            {
                // For example "Ns.IFoo, primary".
                return string.Format(CultureInfo.CurrentCulture, "{0}, {1}", this.Type.ToString(), this.Name);
            }
            else
            {
                return this.Type.ToString();
            }
        }
    }
}
