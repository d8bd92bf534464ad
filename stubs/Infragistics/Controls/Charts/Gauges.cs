// Stand-in for the Infragistics WPF gauges and sparkline, written from their callers in MiniScada
// (EnergyView.xaml, EnergyView.xaml.cs names this namespace); not the vendor's library. The gauges
// are ProgressBars (a value in a range, with the Orientation that the XAML sets); the sparkline
// is a plain ItemsControl.
namespace Infragistics.Controls.Charts
{
    using System.Windows.Controls;

    /// <summary>
    /// A straight gauge.
    /// </summary>
    public class XamLinearGauge : ProgressBar
    {
    }

    /// <summary>
    /// A round gauge, shown here as a bar.
    /// </summary>
    public class XamRadialGauge : ProgressBar
    {
    }

    /// <summary>
    /// A small chart of a series of values.
    /// </summary>
    public class XamSparkline : ItemsControl
    {
    }
}
