using System.Windows;
using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for ImportExportConfigurationView.xaml: the CSV import/export tab.
    /// </summary>
    public partial class ImportExportConfigurationView : UserControl, IMainContent
    {
        public ImportExportConfigurationView()
        {
            this.InitializeComponent();
        }

        internal ImportExportConfigurationViewModel ViewModel
        {
            get { return this.DataContext as ImportExportConfigurationViewModel; }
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
