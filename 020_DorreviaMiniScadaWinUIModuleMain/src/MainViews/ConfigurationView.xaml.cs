using System.Windows.Controls;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : UserControl, IMainContent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationView"/> class.
        /// </summary>
        public ConfigurationView()
        {
            this.InitializeComponent();
        }

        internal ConfigurationViewModel ViewModel
        {
            // Yields null when the DataContext is unset or holds another type, so callers must
            // check before use.
            get { return this.DataContext as ConfigurationViewModel; }
            set { this.DataContext = value; }
        }

#region IMainContent Members

        public System.Windows.UIElement Content
        {
            // The control itself is the content handed to the IMainContent host.
            get { return this; }
        }

#endregion
    }
}
