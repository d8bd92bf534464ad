namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using Dorrevia.MiniScada.Interface;

    /// <summary>
    /// Position and size of the main window.
    /// </summary>
    public interface IBasicWindowSettingsModel
    {
        bool IsMaximized { get; set; }

        int Left { get; set; }

        int Top { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        INotification DataChanged { get; }
    }
}
