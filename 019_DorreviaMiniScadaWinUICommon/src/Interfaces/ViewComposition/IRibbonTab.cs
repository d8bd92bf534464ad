namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition
{
    using Dorrevia.MiniScada.Utilities;
    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// A tab that a module adds to the shell's ribbon.
    /// </summary>
    public interface IRibbonTab
    {
        RibbonTabItem TabItem { get; }

        RibbonTabType RibbonTabType { get; }
    }
}
