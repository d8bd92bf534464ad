using Dorrevia.MiniScada.WinUI.Module.Main.Controls;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Dialog
    {
        public AboutDialog()
        {
            this.InitializeComponent();
        }

        public AboutDialogViewModel ViewModel
        {
            get { return this.DataContext as AboutDialogViewModel; }
            set { this.DataContext = value; }
        }
    }
}
