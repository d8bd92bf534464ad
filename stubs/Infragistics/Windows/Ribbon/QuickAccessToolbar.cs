// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml,
// Shell.xaml.cs, RibbonOptionsModel); not the vendor's library. A ToolBar of QatPlaceholderTools.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows.Controls;

    /// <summary>
    /// The quick access toolbar of the ribbon.
    /// </summary>
    public class QuickAccessToolbar : ToolBar
    {
        /// <summary>
        /// The ribbon that holds the toolbar; its tools are the ones that the items stand for.
        /// </summary>
        internal XamRibbon Ribbon { get; set; }
    }

    /// <summary>
    /// Where the quick access toolbar sits; stored in the user settings as its number.
    /// </summary>
    public enum QuickAccessToolbarLocation
    {
        AboveRibbon,
        BelowRibbon
    }
}
