namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition
{
    using System.Windows;

    /// <summary>
    /// A view shown in one of the shell's content slots.
    /// </summary>
    public interface IMainContent
    {
        UIElement Content { get; }
    }
}
