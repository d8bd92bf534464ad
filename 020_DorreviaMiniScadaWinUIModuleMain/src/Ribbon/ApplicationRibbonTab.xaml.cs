using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;
using Infragistics.Windows.Ribbon;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Ribbon
{
    /// <summary>
    /// Interaction logic for ApplicationRibbonTab.xaml: the ribbon tab of the device actions,
    /// bound to ApplicationRibbonTabViewModel.
    /// </summary>
    public partial class ApplicationRibbonTab : RibbonTabItem, IRibbonTab
    {
        public ApplicationRibbonTab()
        {
            this.InitializeComponent();
        }

        internal ApplicationRibbonTabViewModel ViewModel
        {
            get { return this.DataContext as ApplicationRibbonTabViewModel; }
            set { this.DataContext = value; }
        }

        #region IRibbonTab Members

        public RibbonTabItem TabItem
        {
            get { return this; }
        }

        public RibbonTabType RibbonTabType
        {
            get { return RibbonTabType.Applications; }
        }

        #endregion
    }
}
