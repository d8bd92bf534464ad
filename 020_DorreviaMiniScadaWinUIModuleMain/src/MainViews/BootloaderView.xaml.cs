using System.Windows;
using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for BootloaderView.xaml: the firmware update tab.
    /// </summary>
    public partial class BootloaderView : UserControl, IMainContent
    {
        public BootloaderView()
        {
            this.InitializeComponent();
        }

        internal BootloaderViewModel ViewModel
        {
            get { return this.DataContext as BootloaderViewModel; }
            set { this.DataContext = value; }
        }

        #region IMainContent Members

        UIElement IMainContent.Content
        {
            get { return this; }
        }

        #endregion
    }
}
