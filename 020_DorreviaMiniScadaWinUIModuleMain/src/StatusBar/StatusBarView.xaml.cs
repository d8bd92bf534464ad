using System.Windows.Controls.Primitives;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml: the status bar at the bottom of the shell.
    /// </summary>
    public partial class StatusBarView : StatusBar, IStatusBar
    {
        public StatusBarView()
        {
            this.InitializeComponent();
        }

        internal StatusBarViewModel ViewModel
        {
            get { return this.DataContext as StatusBarViewModel; }
            set { this.DataContext = value; }
        }

        #region IStatusBar Members

        public StatusBar GetStatusBar
        {
            get { return this; }
        }

        #endregion
    }
}
