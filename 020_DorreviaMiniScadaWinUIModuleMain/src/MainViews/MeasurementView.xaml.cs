using System.Windows;
using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for MeasurementView.xaml: the operation tab of the selected valve.
    /// </summary>
    public partial class MeasurementView : UserControl, IMainContent
    {
        public MeasurementView()
        {
            this.InitializeComponent();
        }

        internal MeasurementViewModel ViewModel
        {
            get { return this.DataContext as MeasurementViewModel; }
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
