// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml,
// Shell.xaml.cs); not the vendor's library. Its template (Themes/Generic.xaml) puts the ribbon at
// the top, the status bar at the bottom and the content between them.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The content of a XamRibbonWindow: ribbon, content and status bar.
    /// </summary>
    public class RibbonWindowContentHost : ContentControl
    {
        public static readonly DependencyProperty RibbonProperty =
            DependencyProperty.Register("Ribbon", typeof(XamRibbon), typeof(RibbonWindowContentHost), new PropertyMetadata(null));

        public static readonly DependencyProperty StatusBarProperty =
            DependencyProperty.Register("StatusBar", typeof(object), typeof(RibbonWindowContentHost), new PropertyMetadata(null));

        static RibbonWindowContentHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonWindowContentHost), new FrameworkPropertyMetadata(typeof(RibbonWindowContentHost)));
        }

        public XamRibbon Ribbon
        {
            get { return (XamRibbon)this.GetValue(RibbonProperty); }
            set { this.SetValue(RibbonProperty, value); }
        }

        public object StatusBar
        {
            get { return this.GetValue(StatusBarProperty); }
            set { this.SetValue(StatusBarProperty, value); }
        }
    }
}
