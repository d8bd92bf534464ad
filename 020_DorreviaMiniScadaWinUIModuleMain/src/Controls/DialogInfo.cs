/*
 * Dependency object that carries a dialog's title as a bindable property; Dialog binds its window
 * Title one way to DialogTitle, so title changes reach the title bar.
 */
using System.Windows;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Controls
{
    public class DialogInfo : DependencyObject
    {
        public static readonly DependencyProperty DialogTitleProperty =
            DependencyProperty.Register("DialogTitle", typeof(string), typeof(DialogInfo), new PropertyMetadata(null));

        public string DialogTitle
        {
            get { return (string)this.GetValue(DialogTitleProperty); }
            set { this.SetValue(DialogTitleProperty, value); }
        }
    }
}
