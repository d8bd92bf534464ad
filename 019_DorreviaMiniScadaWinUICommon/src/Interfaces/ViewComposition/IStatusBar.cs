namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition
{
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// The status bar that a module puts at the bottom of the shell.
    /// </summary>
    public interface IStatusBar
    {
        StatusBar GetStatusBar { get; }
    }
}
