namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    using System.Windows;

    /// <summary>
    /// A window that can own dialogs.
    /// </summary>
    public interface IWindow
    {
        Window Window { get; }

        void Close();
    }
}
