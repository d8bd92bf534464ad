using System;
using System.Collections.Generic;
using System.Windows;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportValvesConfigurationSettings.xaml: picks one of the saved
    /// settings names.
    /// </summary>
    public partial class ImportValvesConfigurationSettings : Window
    {
        public ImportValvesConfigurationSettings(IList<string> settings)
        {
            this.InitializeComponent();
            this.txtSettings.ItemsSource = settings;
        }

        /// <summary>
        /// Accepts only when a name is picked.
        /// </summary>
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtSettings.Value != null)
            {
                this.DialogResult = true;
            }
        }

        public String SettingName
        {
            get { return this.txtSettings.Value.ToString(); }
        }
    }
}
