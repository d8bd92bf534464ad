/*
 * Code-behind for the connection settings dialog, a Dialog subclass that loads its XAML and
 * exposes its data context as a typed view model.
 */
using System.Diagnostics.CodeAnalysis;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Module.Main.Controls;
using Dorrevia.MiniScada.Utilities;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs.ConnectionSettings
{
    /// <summary>
    /// Interaction logic for ConnectionSettingsDialog.xaml
    /// </summary>
    public partial class ConnectionSettingsDialog : Dialog
    {
        public ConnectionSettingsDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// ViewModel.
        /// </summary>
        public ConnectionSettingsDialogViewModel ViewModel
        {
            // Returns null when the data context is some other type; the setter replaces
            // DataContext, which the base Dialog's DialogResult binding follows.
            get { return this.DataContext as ConnectionSettingsDialogViewModel; }
            set { this.DataContext = value; }
        }
    }
}
