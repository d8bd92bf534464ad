namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    /// <summary>
    /// A UI module: it registers its services and puts its views into the shell's view parts.
    /// </summary>
    public interface IModule
    {
        IViewPartsManager ViewPartsManager { get; set; }

        IServiceLocator ServiceLocator { get; set; }

        void Initialize();

        void RegisterServices(IServiceLocator serviceLocator);
    }
}
