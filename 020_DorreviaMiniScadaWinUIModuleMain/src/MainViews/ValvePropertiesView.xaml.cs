using System.Windows;
using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for ValvePropertiesView.xaml: the browser tab.
    /// </summary>
    public partial class ValvePropertiesView : UserControl, IMainContent
    {
        public ValvePropertiesView()
        {
            this.InitializeComponent();
        }

        internal ValvePropertiesViewModel ViewModel
        {
            get { return this.DataContext as ValvePropertiesViewModel; }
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
