// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml.cs);
// not the vendor's library. A HeaderedItemsControl: its tools in a row, its header (the caption)
// below them (Themes/Generic.xaml).
namespace Infragistics.Windows.Ribbon
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A group of tools on a ribbon tab.
    /// </summary>
    public class RibbonGroup : HeaderedItemsControl
    {
        static RibbonGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonGroup), new FrameworkPropertyMetadata(typeof(RibbonGroup)));
        }

        /// <summary>
        /// The id by which the quick access toolbar refers to the group.
        /// </summary>
        public string Id { get; set; }
    }
}
