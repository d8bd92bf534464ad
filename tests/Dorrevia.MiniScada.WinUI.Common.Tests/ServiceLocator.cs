using System;
using System.Collections.Generic;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    /// <summary>
    /// The services a test hands to the service under test, by the type they are asked for.
    /// </summary>
    internal class ServiceLocator : IServiceLocator
    {
        private readonly Dictionary<Type, IService> _services = new Dictionary<Type, IService>();

        public void RegisterService<T>(T service) where T : IService
        {
            _services[typeof(T)] = service;
        }

        public void RegisterService<T>(T service, string name) where T : IService
        {
            RegisterService(service);
        }

        public T GetService<T>() where T : IService
        {
            return (T)_services[typeof(T)];
        }

        public T GetService<T>(string name) where T : IService
        {
            return GetService<T>();
        }

        public void InitializeServices(string serviceName)
        {
        }
    }
}
