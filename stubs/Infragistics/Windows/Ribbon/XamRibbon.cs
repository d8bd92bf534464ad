// Stand-in for the Infragistics WPF ribbon, written from its callers in MiniScada (Shell.xaml,
// Shell.xaml.cs, ShellViewModel, RibbonOptionsModel); not the vendor's library. A TabControl whose
// tabs are the RibbonTabItems of Tabs; its template (Themes/Generic.xaml) adds the application
// menu and the quick access toolbar, above or below the ribbon, and hides the tab content while
// the ribbon is minimized.
namespace Infragistics.Windows.Ribbon
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    using Infragistics.Windows.Ribbon.Events;

    /// <summary>
    /// The ribbon: tabs of groups of tools, an application menu and a quick access toolbar.
    /// </summary>
    [ContentProperty("Tabs")]
    public class XamRibbon : TabControl
    {
        public static readonly DependencyProperty ApplicationMenuProperty =
            DependencyProperty.Register("ApplicationMenu", typeof(ApplicationMenu), typeof(XamRibbon), new PropertyMetadata(null));

        public static readonly DependencyProperty QuickAccessToolbarProperty =
            DependencyProperty.Register("QuickAccessToolbar", typeof(QuickAccessToolbar), typeof(XamRibbon), new PropertyMetadata(null, OnQuickAccessToolbarChanged));

        public static readonly DependencyProperty IsMinimizedProperty =
            DependencyProperty.Register("IsMinimized", typeof(bool), typeof(XamRibbon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty QuickAccessToolbarLocationProperty =
            DependencyProperty.Register("QuickAccessToolbarLocation", typeof(QuickAccessToolbarLocation), typeof(XamRibbon), new FrameworkPropertyMetadata(QuickAccessToolbarLocation.AboveRibbon, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static XamRibbon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamRibbon), new FrameworkPropertyMetadata(typeof(XamRibbon)));
        }

        public XamRibbon()
        {
            this.Tabs = new ObservableCollection<RibbonTabItem>();
            this.ItemsSource = this.Tabs;
        }

        /// <summary>
        /// Raised when another tab becomes the selected one.
        /// </summary>
        public event EventHandler<RibbonTabItemSelectedEventArgs> RibbonTabItemSelected;

        public ObservableCollection<RibbonTabItem> Tabs { get; private set; }

        public ApplicationMenu ApplicationMenu
        {
            get { return (ApplicationMenu)this.GetValue(ApplicationMenuProperty); }
            set { this.SetValue(ApplicationMenuProperty, value); }
        }

        public QuickAccessToolbar QuickAccessToolbar
        {
            get { return (QuickAccessToolbar)this.GetValue(QuickAccessToolbarProperty); }
            set { this.SetValue(QuickAccessToolbarProperty, value); }
        }

        public bool IsMinimized
        {
            get { return (bool)this.GetValue(IsMinimizedProperty); }
            set { this.SetValue(IsMinimizedProperty, value); }
        }

        public QuickAccessToolbarLocation QuickAccessToolbarLocation
        {
            get { return (QuickAccessToolbarLocation)this.GetValue(QuickAccessToolbarLocationProperty); }
            set { this.SetValue(QuickAccessToolbarLocationProperty, value); }
        }

        /// <summary>
        /// Finds the tool with the given id in the application menu and in the groups of every
        /// tab, at any depth; null when there is none.
        /// </summary>
        public object GetToolById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            object tool = this.ApplicationMenu == null ? null : FindTool(this.ApplicationMenu.Items, id);
            foreach (RibbonTabItem tab in this.Tabs)
            {
                if (tool != null)
                {
                    break;
                }

                tool = FindTool(tab.RibbonGroups, id);
            }

            return tool;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            EventHandler<RibbonTabItemSelectedEventArgs> handler = this.RibbonTabItemSelected;
            if (handler != null)
            {
                handler(this, new RibbonTabItemSelectedEventArgs(this.SelectedItem as RibbonTabItem));
            }
        }

        private static object FindTool(IEnumerable items, string id)
        {
            foreach (object item in items)
            {
                ButtonTool buttonTool = item as ButtonTool;
                if (buttonTool != null && buttonTool.Id == id)
                {
                    return buttonTool;
                }

                ItemsControl itemsControl = item as ItemsControl;
                object found = itemsControl == null ? null : FindTool(itemsControl.Items, id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private static void OnQuickAccessToolbarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((QuickAccessToolbar)e.NewValue).Ribbon = (XamRibbon)d;
            }
        }
    }
}
