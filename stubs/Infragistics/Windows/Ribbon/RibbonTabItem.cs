// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml.cs,
// IRibbonTab); not the vendor's library. A TabItem whose content shows its RibbonGroups side by
// side.
namespace Infragistics.Windows.Ribbon
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// A tab of the ribbon.
    /// </summary>
    [ContentProperty("RibbonGroups")]
    public class RibbonTabItem : TabItem
    {
        public RibbonTabItem()
        {
            this.RibbonGroups = new ObservableCollection<RibbonGroup>();

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.Content = new ItemsControl { ItemsSource = this.RibbonGroups, ItemsPanel = new ItemsPanelTemplate(panel) };
        }

        public ObservableCollection<RibbonGroup> RibbonGroups { get; private set; }
    }
}
