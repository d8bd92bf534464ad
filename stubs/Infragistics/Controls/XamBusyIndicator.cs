// Stand-in for the Infragistics WPF busy indicator, written from its callers in MiniScada
// (Shell.xaml, ShellViewModel's IsInProgress and BusyContent); not the vendor's library. A
// ContentControl that, while IsBusy, covers its content with BusyContent (Themes/Generic.xaml).
namespace Infragistics.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows that the content is busy.
    /// </summary>
    public class XamBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(XamBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(XamBusyIndicator), new PropertyMetadata(null));

        static XamBusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamBusyIndicator), new FrameworkPropertyMetadata(typeof(XamBusyIndicator)));
        }

        public bool IsBusy
        {
            get { return (bool)this.GetValue(IsBusyProperty); }
            set { this.SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return this.GetValue(BusyContentProperty); }
            set { this.SetValue(BusyContentProperty, value); }
        }
    }
}
