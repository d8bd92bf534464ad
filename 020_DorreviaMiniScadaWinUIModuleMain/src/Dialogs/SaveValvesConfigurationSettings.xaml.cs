/*
 * Window that shows the given names in txtSettings and exposes its current Value as SettingName.
 * The OK handler sets DialogResult to true, which closes the window when it was shown with
 * ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// Interaction logic for SaveValvesConfigurationSettings.xaml
    /// </summary>
    public partial class SaveValvesConfigurationSettings : Window
    {
        public SaveValvesConfigurationSettings(IList<string> settings)
        {
            this.InitializeComponent();
            // The caller's list is used directly as the item source.
            this.txtSettings.ItemsSource = settings;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        public String SettingName
        {
            get
            {
                // Returns the text form of whatever txtSettings currently holds.
                return this.txtSettings.Value.ToString();
            }
            set
            {
                this.txtSettings.Value = value;
            }
        }
    }
}
