namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition
{
    /// <summary>
    /// The content and header of a docked pane.
    /// </summary>
    public interface IPane
    {
        object PaneContent { get; }

        string PaneHeader { get; }
    }
}
