using System.Windows;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// Interaction logic for ApplicationOverview.xaml: the overview of the valves' applications,
    /// shown from the help group of the ribbon.
    /// </summary>
    public partial class ApplicationOverview : Window
    {
        public ApplicationOverview()
        {
            this.InitializeComponent();
        }
    }
}
