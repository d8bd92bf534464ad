// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml.cs
// and EnergyView.xaml.cs name this namespace); not the vendor's library.
namespace Infragistics.Windows.Ribbon.Events
{
    using System;

    /// <summary>
    /// Data of XamRibbon.RibbonTabItemSelected.
    /// </summary>
    public class RibbonTabItemSelectedEventArgs : EventArgs
    {
        public RibbonTabItemSelectedEventArgs(RibbonTabItem newSelectedRibbonTabItem)
        {
            this.NewSelectedRibbonTabItem = newSelectedRibbonTabItem;
        }

        public RibbonTabItem NewSelectedRibbonTabItem { get; private set; }
    }
}
