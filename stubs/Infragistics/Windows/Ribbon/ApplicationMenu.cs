// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml,
// XamRibbon.GetToolById); not the vendor's library. A MenuItem that opens the menu's items.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows.Controls;

    /// <summary>
    /// The application menu of the ribbon.
    /// </summary>
    public class ApplicationMenu : MenuItem
    {
    }
}
