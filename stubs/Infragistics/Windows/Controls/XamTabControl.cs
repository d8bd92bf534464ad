// Stand-in for the Infragistics WPF tab control, written from its callers in MiniScada
// (Shell.xaml); not the vendor's library. A plain TabControl and TabItem.
namespace Infragistics.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The tab control of the shell's main area.
    /// </summary>
    public class XamTabControl : TabControl
    {
    }

    /// <summary>
    /// A tab of a XamTabControl.
    /// </summary>
    public class TabItemEx : TabItem
    {
    }
}
