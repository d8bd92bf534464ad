// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell, Dialog);
// not the vendor's library. A plain Window that holds a RibbonWindowContentHost as its content.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows;

    /// <summary>
    /// The window of the shell and of the dialogs.
    /// </summary>
    public class XamRibbonWindow : Window
    {
    }
}
