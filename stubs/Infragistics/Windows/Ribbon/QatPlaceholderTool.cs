// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (ShellViewModel,
// Shell.xaml.cs, RibbonOptionsModel); not the vendor's library. A Button on the quick access
// toolbar that stands for a ribbon tool by its id and clicks that tool when it is clicked.
namespace Infragistics.Windows.Ribbon
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A quick access toolbar item standing for a tool or group of the ribbon.
    /// </summary>
    public class QatPlaceholderTool : Button
    {
        public QatPlaceholderTool(string targetId, QatPlaceholderToolType targetType)
        {
            this.TargetId = targetId;
            this.TargetType = targetType;
            this.Loaded += this.QatPlaceholderTool_Loaded;
        }

        public string TargetId { get; private set; }

        public QatPlaceholderToolType TargetType { get; private set; }

        protected override void OnClick()
        {
            base.OnClick();

            ButtonTool target = this.FindTarget();
            if (target != null)
            {
                target.PerformClick();
            }
        }

        private ButtonTool FindTarget()
        {
            QuickAccessToolbar toolbar = ItemsControl.ItemsControlFromItemContainer(this) as QuickAccessToolbar;
            return toolbar == null || toolbar.Ribbon == null ? null : toolbar.Ribbon.GetToolById(this.TargetId) as ButtonTool;
        }

        private void QatPlaceholderTool_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the target's text, or else its id.
            if (this.Content == null)
            {
                ButtonTool target = this.FindTarget();
                this.Content = target != null && target.Content is string ? target.Content : this.TargetId;
            }
        }
    }

    /// <summary>
    /// What a QatPlaceholderTool stands for; stored in the user settings by name.
    /// </summary>
    public enum QatPlaceholderToolType
    {
        Tool,
        RibbonGroup
    }
}
