// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada
// (XamRibbon.GetToolById in Shell.xaml.cs, the quick access toolbar items); not the vendor's
// library. A Button with the id by which the ribbon finds it.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows.Controls;

    /// <summary>
    /// A button on the ribbon or in the application menu.
    /// </summary>
    public class ButtonTool : Button
    {
        public string Id { get; set; }

        /// <summary>
        /// Clicks the tool, as a quick access toolbar item that stands for it does.
        /// </summary>
        internal void PerformClick()
        {
            this.OnClick();
        }
    }
}
