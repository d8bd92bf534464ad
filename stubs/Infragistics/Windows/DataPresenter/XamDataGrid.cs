// Stand-in for the Infragistics WPF data presenter, written from its callers in MiniScada
// (EnergyView.xaml.cs names this namespace); not the vendor's library. A plain DataGrid.
namespace Infragistics.Windows.DataPresenter
{
    using System.Windows.Controls;

    /// <summary>
    /// A grid of records.
    /// </summary>
    public class XamDataGrid : DataGrid
    {
    }
}
