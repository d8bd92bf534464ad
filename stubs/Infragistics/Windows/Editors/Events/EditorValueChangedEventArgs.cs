// Stand-in for the Infragistics WPF editors, written from their callers in MiniScada
// (EnergyView.xaml.cs names this namespace); not the vendor's library.
namespace Infragistics.Windows.Editors.Events
{
    using System;

    /// <summary>
    /// Data of XamComboEditor.ValueChanged.
    /// </summary>
    public class EditorValueChangedEventArgs : EventArgs
    {
        public EditorValueChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
