using System.Windows.Controls;

namespace Dorrevia.MiniScada.WinUI.Common.Controls
{
    /// <summary>
    /// Interaction logic for RedBar.xaml
    /// </summary>
    public partial class RedBar : UserControl
    {
        public RedBar()
        {
            // Loads the bar's visuals from RedBar.xaml; without it nothing renders.
            InitializeComponent();
        }
    }
}
