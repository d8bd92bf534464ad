namespace Dorrevia.MiniScada.WinUI.Common
{
    /// <summary>
    /// Registry of services keyed by the type they are registered under and an optional name.
    /// </summary>
    public interface IServiceLocator
    {
        void RegisterService<T>(T service) where T : IService;

        void RegisterService<T>(T service, string name) where T : IService;

        T GetService<T>() where T : IService;

        T GetService<T>(string name) where T : IService;

        /// <summary>
        /// Sets the dependencies of and initializes the services whose names end with the given
        /// name, such as ".DeviceService".
        /// </summary>
        void InitializeServices(string serviceName);
    }
}
