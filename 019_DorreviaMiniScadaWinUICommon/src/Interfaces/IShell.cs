namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    /// <summary>
    /// The main window, which hands out the manager of its view parts.
    /// </summary>
    public interface IShell
    {
        IViewPartsManager ViewPartsManager { get; }
    }
}
