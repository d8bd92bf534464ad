// Stand-in for the Infragistics WPF editors, written from their callers in MiniScada
// (ConnectionSettingsDialog.xaml, SaveValvesConfigurationSettings, EnergyView.xaml); not the
// vendor's library. A ComboBox whose Value is the selected item, or, when it is editable and no
// item matches, the typed text; setting Value selects the equal item (or shows it as the text).
namespace Infragistics.Windows.Editors
{
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A combo box editor with a Value.
    /// </summary>
    public class XamComboEditor : ComboBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(XamComboEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool _syncing;

        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            this.TakeValue();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // The items may come after the value: select it once they are there.
            if (this.SelectedItem == null && this.Value != null)
            {
                this.ShowValue();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == TextProperty && this.IsEditable)
            {
                this.TakeValue();
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamComboEditor)d).ShowValue();
        }

        private void ShowValue()
        {
            if (this._syncing)
            {
                return;
            }

            this._syncing = true;
            try
            {
                object match = this.Items.Cast<object>().FirstOrDefault(item => Equals(item, this.Value));
                this.SelectedItem = match;
                if (match == null && this.IsEditable)
                {
                    this.Text = this.Value == null ? string.Empty : this.Value.ToString();
                }
            }
            finally
            {
                this._syncing = false;
            }
        }

        /// <summary>
        /// A selection that is cleared because its item left the list leaves Value as it is.
        /// </summary>
        private void TakeValue()
        {
            if (this._syncing || (this.SelectedItem == null && !this.IsEditable))
            {
                return;
            }

            this._syncing = true;
            try
            {
                this.Value = this.SelectedItem ?? this.Text;
            }
            finally
            {
                this._syncing = false;
            }
        }
    }
}
