using System.Windows;
using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// Interaction logic for ValveGrid.xaml: the list of the found valves, in which valves are
    /// selected and checked.
    /// </summary>
    public partial class ValveGrid : UserControl, IMainContent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValveGrid"/> class, which becomes the
        /// Instance.
        /// </summary>
        public ValveGrid()
        {
            this.InitializeComponent();
            Instance = this;
        }

        public static ValveGrid Instance { get; private set; }

        internal ValveGridViewModel ViewModel
        {
            get { return this.DataContext as ValveGridViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Whether valves can be selected and checked; kept by the view model, so it can be set
        /// from any thread.
        /// </summary>
        public bool IsValvesGridEnabled
        {
            get { return this.ViewModel != null && this.ViewModel.IsValvesGridEnabled; }
            set
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.IsValvesGridEnabled = value;
                }
            }
        }

        #region IMainContent Members

        UIElement IMainContent.Content
        {
            get { return this; }
        }

        #endregion
    }
}
