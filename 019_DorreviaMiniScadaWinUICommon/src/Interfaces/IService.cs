namespace Dorrevia.MiniScada.WinUI.Common
{
    /// <summary>
    /// A service held by the service locator. The locator hands itself to every service through
    /// SetDependencies before any Initialize runs, and calls Shutdown when the program ends.
    /// </summary>
    public interface IService
    {
        void SetDependencies(IServiceLocator serviceLocator);

        void Initialize();

        void Shutdown();
    }
}
