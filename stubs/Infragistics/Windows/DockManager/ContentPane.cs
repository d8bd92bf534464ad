// Stand-in for the Infragistics WPF dock manager, written from its callers in MiniScada
// (Shell.xaml.cs); not the vendor's library. A plain HeaderedContentControl.
namespace Infragistics.Windows.DockManager
{
    using System.Windows.Controls;

    /// <summary>
    /// A pane with a header and content.
    /// </summary>
    public class ContentPane : HeaderedContentControl
    {
    }
}
