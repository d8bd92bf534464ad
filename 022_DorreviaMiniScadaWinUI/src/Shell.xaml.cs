/*
 * The main ribbon window restores its saved bounds and quick-access toolbar when it loads, then
 * writes the bounds back and asks the view model to persist settings when it closes. Bounds come
 * from a bound IBasicWindowSettingsModel: the first time the binding supplies a non-null value the
 * position is restored, and Window_Loaded restores it again after rebuilding the toolbar from the
 * view model's QatItems. A close attempt saves only while _settingsSaved is false, and the view
 * model's save callback sets it. A nested manager, created lazily through ViewPartsManager, puts
 * supplied views into named containers and inserts ribbon tabs as they are added to its observable
 * collection. It also tags each tab with a RibbonTabType, which is passed to the view model when
 * that tab is selected.
 */
namespace Dorrevia.MiniScada.WinUI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    using Infragistics.Windows.Controls;
    using Infragistics.Windows.Ribbon;
    using Infragistics.Windows.Ribbon.Events;

    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces;
    using WinUI.Common.Interfaces.Services;
    using WinUI.Common.Interfaces.ViewComposition;
    using Utilities;

    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : XamRibbonWindow, IShell
    {
        #region Constructors and Destructors

        public Shell()
        {
            this.InitializeComponent();
            // One-way binding to the "WindowSettings" path of the DataContext, so assigning the
            // view model supplies the settings object and fires OnWindowSettingsChanged.
            this.SetBinding(Shell.WindowSettingsProperty, new System.Windows.Data.Binding("WindowSettings") { Mode = System.Windows.Data.BindingMode.OneWay });
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Changes are routed to OnWindowSettingsChanged, which restores the position only on the
        /// first null-to-non-null transition.
        /// </summary>
        public static readonly DependencyProperty WindowSettingsProperty = DependencyProperty.Register(
            "WindowSettings",
            typeof(IBasicWindowSettingsModel),
            typeof(Shell),
            new PropertyMetadata(OnWindowSettingsChanged));

        /// <summary>
        /// Attached property that tags each ribbon tab with its type. AddRibbonTab sets it and
        /// Ribbon_RibbonTabItemSelected reads it; with empty metadata an untagged tab yields
        /// default(RibbonTabType).
        /// </summary>
        public static readonly DependencyProperty RibbonTabTypeProperty = DependencyProperty.RegisterAttached("RibbonTabType", typeof(RibbonTabType), typeof(Shell), new PropertyMetadata());

        #endregion

        #region Public Properties

        public IBasicWindowSettingsModel WindowSettings
        {
            get
            {
                return (IBasicWindowSettingsModel)this.GetValue(Shell.WindowSettingsProperty);
            }

            set
            {
                this.SetValue(Shell.WindowSettingsProperty, value);
            }
        }
        #endregion

        #region "Methods"

        #region Static Methods
        /// <summary>
        /// Clamps the rectangle to the primary screen's working area only, so bounds saved on
        /// another monitor are pulled onto the primary one. Example with a working area of
        /// 0,0,1920x1040: X=1800, W=400 has Right 2200, so X becomes 1920-400=1520. With W=2500, X
        /// becomes Max(0,-580)=0 and the later check cuts Width to 1920.
        /// </summary>
        private static void PlaceRectWithinScreen(ref Rectangle windowRectangle)
        {
            var workingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            // Make sure we're not off the bottom right corner or above or to the left of the main screen area
            if (windowRectangle.X < workingArea.X)
            {
                windowRectangle.X = workingArea.X;
            }

            if (windowRectangle.Y < workingArea.Y)
            {
                windowRectangle.Y = workingArea.Y;
            }

            if (windowRectangle.Right > workingArea.Right)
            {
                // Max(0, ...) keeps a window wider than the screen anchored at the left edge
                // instead of pushing it to a negative X; the size checks below then shrink it.
                windowRectangle.X = System.Math.Max(0, workingArea.Right - windowRectangle.Width);
            }

            if (windowRectangle.Bottom > workingArea.Bottom)
            {
                windowRectangle.Y = System.Math.Max(0, workingArea.Bottom - windowRectangle.Height);
            }

            // Make sure we're not completely outside the width or height of the display
            if (windowRectangle.Right > workingArea.Right)
            {
                windowRectangle.Width = workingArea.Right - windowRectangle.X;
            }

            if (windowRectangle.Bottom > workingArea.Bottom)
            {
                windowRectangle.Height = workingArea.Height - windowRectangle.Y;
            }
        }

        private static void OnWindowSettingsChanged(
            DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // There is probably a bug in the framework that set the window settings twice. We reset on the first call to
            // ensure that we will always have the correct size.
            if (e.OldValue == null && e.NewValue != null)
            {
                ((Shell)o).RestoreWindowPosition();
            }
        }

        #endregion

        /// <summary>
        /// Just the DataContext cast to ShellViewModel; it is null when the DataContext is missing
        /// or of another type, which is why every caller checks it.
        /// </summary>
        public ShellViewModel ViewModel
        {
            get
            {
                return this.DataContext as ShellViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Runs from OnWindowSettingsChanged and again from Window_Loaded; both runs apply the same
        /// stored values, so repeating it does not shift the window.
        /// </summary>
        private void RestoreWindowPosition()
        {
            // Validate input
            if (this.WindowSettings == null)
            {
                return;
            }

            // Convert settings to Drawing.Rectangle
            Rectangle windowRectangle = new Rectangle
                                            {
                                                X = this.WindowSettings.Left,
                                                Y = this.WindowSettings.Top,
                                                Height = this.WindowSettings.Height,
                                                Width = this.WindowSettings.Width
                                            };

            // Resize and/or move the rectangle to ensure that it appears within the screen boundaries
            PlaceRectWithinScreen(ref windowRectangle);

            // Grab this before we start changing things, we'll set it separately at the end of this method
            bool isMaximized = this.WindowSettings.IsMaximized;

            // Set location
            if (windowRectangle.Width > 0 && windowRectangle.Height > 0)
            {
                // If we're maximized, just set the window to maximized; there is no 'normal' state to remember here
                if (!isMaximized)
                {
                    // A maximized window is not forced back to Normal here; it is set to Maximized
                    // after the bounds are applied.
                    this.WindowState = System.Windows.WindowState.Normal;
                }

                // Manual placement is needed for Top and Left to take effect instead of the XAML
                // startup location.
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                this.Top = windowRectangle.Top;
                this.Left = windowRectangle.Left;
                this.Width = windowRectangle.Width;
                this.Height = windowRectangle.Height;
            }
            else
            {
                // A zero or negative stored width or height, for example from settings that were
                // never saved, falls back to centering at the window's default size.
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            // Set maximized position
            if (isMaximized)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        /// <summary>
        /// The Minimized case leaves the stored values alone, and the Maximized case only sets the
        /// flag so the last normal bounds are kept for the next restore. Casting to int truncates
        /// fractional device-independent sizes.
        /// </summary>
        private void SaveWindowPosition()
        {
            if (this.WindowSettings != null)
            {
                switch (this.WindowState)
                {
                    case System.Windows.WindowState.Minimized:
                        // Ignore
                        break;
                    case System.Windows.WindowState.Normal:
                        this.WindowSettings.Left = (int)this.Left;
                        this.WindowSettings.Top = (int)this.Top;
                        this.WindowSettings.Width = (int)this.Width;
                        this.WindowSettings.Height = (int)this.Height;
                        this.WindowSettings.IsMaximized = false;
                        break;
                    case System.Windows.WindowState.Maximized:
                        // Don't update normal position
                        this.WindowSettings.IsMaximized = true;
                        break;
                }
            }

            // Save the settings
            if (this.ViewModel != null)
            {
                // Hands the current toolbar items to the view model for saving; the callback sets
                // _settingsSaved so later Closing events skip saving.
                this.ViewModel.SaveSettings(e => { this._settingsSaved = true; }, this.quickAccessToolBar.Items);
            }
        }

        /// <summary>
        /// Rebuilds the quick-access toolbar from the view model's QatItems. An item whose TargetId
        /// resolves to a ribbon group or tool is added directly. An item whose TargetId starts with
        /// "linkBT" and has no ribbon target gets its Tag placed into a hidden tab so the tool
        /// exists on the ribbon; any other item is dropped.
        /// </summary>
        private void RestoreQatSettings()
        {
            this.quickAccessToolBar.Items.Clear();

            // !!!HACK: если добавление не на ленту вбыло отменено или вызвало ошибку, то пытаемся его туда вернуть
            if (this.ViewModel != null)
            {
                // The hidden tab is found by its header text and created once; SingleOrDefault
                // throws if two tabs share that header.
                RibbonTabItem tempTab = this.Ribbon.Tabs.Where(x => (x.Header as string) == "tempTab").SingleOrDefault();
                if (tempTab == null)
                {
                    tempTab = new RibbonTabItem() { Header = "tempTab", Visibility = Visibility.Collapsed };
                    tempTab.RibbonGroups.Add(new RibbonGroup() { Id = "grp" });
                    this.Ribbon.Tabs.Add(tempTab);
                }

                RibbonGroup tempGroup = tempTab.RibbonGroups.Where(x => x.Id == "grp").SingleOrDefault();
                // Emptying the hidden group first keeps repeated loads from adding the same Tag
                // objects twice.
                tempGroup.Items.Clear();

                foreach (object item in this.ViewModel.QatItems)
                {
                    var placeholderTool = item as QatPlaceholderTool;
                    string targetId = placeholderTool.TargetId;
                    object existing = this.GetRibbonItemById(targetId);
                    if (existing != null)
                        this.quickAccessToolBar.Items.Add(item);
                    // Проверяем, что это линк в меню.
                    else if (targetId != null && targetId.StartsWith("linkBT", StringComparison.Ordinal))
                        if (tempGroup != null)
                            if (this.Ribbon.Tabs.Contains(tempTab))
                            {
                                tempGroup.Items.Add(placeholderTool.Tag);
                                this.quickAccessToolBar.Items.Add(item);
                            }
                }
            }
        }

        /// <summary>
        /// Group ids are searched across every tab before tools, so a group and a tool that share
        /// an id resolve to the group. A null or empty id returns null.
        /// </summary>
        private object GetRibbonItemById(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            foreach (RibbonTabItem ribbonTab in this.Ribbon.Tabs)
            {
                foreach (RibbonGroup ribbonGroup in ribbonTab.RibbonGroups)
                {
                    if (ribbonGroup.Id == id)
                        return ribbonGroup;
                }
            }

            return this.Ribbon.GetToolById(id);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "By design.")]
        public static RibbonTabType GetRibbonTabType(DependencyObject obj)
        {
            return (RibbonTabType)obj.GetValue(Shell.RibbonTabTypeProperty);
        }

        /// <summary>
        /// A null target is ignored rather than throwing.
        /// </summary>
        public static void SetRibbonTabType(DependencyObject obj, RibbonTabType value)
        {
            if (obj != null)
                obj.SetValue(Shell.RibbonTabTypeProperty, value);
        }

        #region EventHandlers
        /// <summary>
        /// Skips saving when another handler has already cancelled the close or when the save
        /// callback has already run.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!this._settingsSaved && !e.Cancel)
            {
                this.SaveWindowPosition();
            }
        }

        /// <summary>
        /// The toolbar is restored before the position. The HwndSource exists once the window is
        /// loaded, and RenderMode.Default lets WPF use hardware rendering when it is available.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.RestoreQatSettings();
            this.RestoreWindowPosition();
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            HwndTarget hwndTarget = hwndSource.CompositionTarget;
            hwndTarget.RenderMode = RenderMode.Default;
        }

        /// <summary>
        /// Tells the view model the type of the selected ribbon tab, attached when the tab was added.
        /// </summary>
        private void Ribbon_RibbonTabItemSelected(object sender, RibbonTabItemSelectedEventArgs e)
        {
            // A tab without the attached type reports default(RibbonTabType).
            if (this.ViewModel != null && e.NewSelectedRibbonTabItem != null)
            {
                this.ViewModel.ActiveRibbonTabType = Shell.GetRibbonTabType(e.NewSelectedRibbonTabItem);
            }
        }
        #endregion
        #endregion

        #region IShell Members

        /// <summary>
        /// Set only by the view model's save callback in SaveWindowPosition and read by
        /// Window_Closing.
        /// </summary>
        private bool _settingsSaved;

        private IViewPartsManager _viewPartsManager;

        /// <summary>
        /// Created on first access and reused, so all callers share one manager and its RibbonTabs
        /// collection.
        /// </summary>
        public IViewPartsManager ViewPartsManager
        {
            get
            {
                if (this._viewPartsManager == null)
                {
                    this._viewPartsManager = new ShellViewPartsManager(this);
                }
                return this._viewPartsManager;
            }
        }


        /// <summary>
        /// Keeps the shell and pushes each assigned view into the shell's matching content host.
        /// </summary>
        class ShellViewPartsManager : IViewPartsManager
        {
            private Shell _shell;

            public ShellViewPartsManager(Shell shell)
            {
                this._shell = shell;
            }

            #region IViewPartsManager Members
            /// <summary>
            /// Binding the header to PaneHeader one-way lets later PaneHeader changes on the pane
            /// definition update the pane header without extra code.
            /// </summary>
            private static void SetPane(Infragistics.Windows.DockManager.ContentPane contentPane, IPane paneDefinition)
            {
                contentPane.Content = paneDefinition.PaneContent;
                contentPane.SetBinding(Infragistics.Windows.DockManager.ContentPane.HeaderProperty, new System.Windows.Data.Binding("PaneHeader") { Source = paneDefinition, Mode = System.Windows.Data.BindingMode.OneWay });
            }

            private void AddRibbonTab(int tabIndex, IRibbonTab ribbonTabDefinition)
            {
                // Clamps the index so a position past the end appends: with 3 tabs, index 7
                // becomes 3.
                tabIndex = Math.Min(tabIndex, _shell.Ribbon.Tabs.Count);
                // The type is attached before the tab is inserted, so a selection event raised by
                // the insertion can already read it.
                Shell.SetRibbonTabType(ribbonTabDefinition.TabItem, ribbonTabDefinition.RibbonTabType);
                _shell.Ribbon.Tabs.Insert(tabIndex, ribbonTabDefinition.TabItem);
            }

            private void RibbonTabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                // Only additions are mirrored onto the ribbon; the other actions leave its tabs
                // unchanged.
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // Each new item is inserted at its position in the source collection,
                        // offset from NewStartingIndex.
                        for (int index = 0; index < e.NewItems.Count; index++)
                        {
                            this.AddRibbonTab(e.NewStartingIndex + index, e.NewItems[0] as IRibbonTab);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        break;
                    default:
                        break;
                }

            }


            /// <summary>Gets the 'container' for the Ribbon Bar items.</summary>
            /// <value>The ribbon tabs collection.</value>
            ObservableCollection<IRibbonTab> _ribbonTabs;
            public ICollection<IRibbonTab> RibbonTabs
            {
                get
                {
                    // Created on first access so the CollectionChanged handler is attached exactly
                    // once.
                    if (this._ribbonTabs == null)
                    {
                        this._ribbonTabs = new ObservableCollection<IRibbonTab>();
                        this._ribbonTabs.CollectionChanged += RibbonTabs_CollectionChanged;
                    }
                    return this._ribbonTabs;
                }
            }

            IMainContent _valveView;
            public IMainContent ValveView
            {
                get
                {
                    return _valveView;
                }
                set
                {
                    // The container is only updated when a different instance is assigned;
                    // assigning null empties the container.
                    if (_valveView != value)
                    {
                        _valveView = value;
                        // This view is hosted in DevicePropertiesContainer.
                        _shell.DevicePropertiesContainer.Content = _valveView;
                    }
                }
            }

            IMainContent _valvePropertiesGridView;
            public IMainContent ValvePropertiesGridView
            {
                get
                {
                    return _valvePropertiesGridView;
                }
                set
                {
                    if (_valvePropertiesGridView != value)
                    {
                        _valvePropertiesGridView = value;
                        // This grid view is hosted in ValvePropertiesContainer.
                        _shell.ValvePropertiesContainer.Content = _valvePropertiesGridView;
                    }
                }
            }

            IMainContent _measurementView;
            public IMainContent MeasurementView
            {
                get
                {
                    return _measurementView;
                }
                set
                {
                    if (_measurementView != value)
                    {
                        _measurementView = value;
                        _shell.MeasurementContainer.Content = _measurementView;
                    }
                }
            }

            IMainContent _energView;
            public IMainContent EnergyView
            {
                get
                {
                    return _energView;
                }
                set
                {
                    if (_energView != value)
                    {
                        _energView = value;
                        // The energy view is hosted in EnergyTabContainer.
                        _shell.EnergyTabContainer.Content = _energView;
                    }
                }
            }

            IMainContent _configurationView;
            public IMainContent ConfigurationView
            {
                get
                {
                    return _configurationView;
                }
                set
                {
                    if (_configurationView != value)
                    {
                        _configurationView = value;
                        _shell.ConfigurationContainer.Content = _configurationView;
                    }
                }
            }

            IMainContent _bootloaderView;
            public IMainContent BootloaderView
            {
                get
                {
                    return _bootloaderView;
                }
                set
                {
                    if (_bootloaderView != value)
                    {
                        _bootloaderView = value;
                        _shell.BootloaderContainer.Content = _bootloaderView;
                    }
                }
            }

            IMainContent _importExportConfigurationView;
            public IMainContent ImportExportConfigurationView
            {
                get
                {
                    return _importExportConfigurationView;
                }
                set
                {
                    if (_importExportConfigurationView != value)
                    {
                        _importExportConfigurationView = value;
                        _shell.ImportExportConfigurationContainer.Content = _importExportConfigurationView;
                    }
                }
            }

            IStatusBar _statusBar;
            public IStatusBar StatusBar
            {
                get
                {
                    return _statusBar;
                }
                set
                {
                    if (_statusBar != value)
                    {
                        _statusBar = value;
                        // Assigning null clears the field but leaves the window's current status
                        // bar in place.
                        if (_statusBar != null)
                        {
                            // The status bar element comes from the supplied object's GetStatusBar
                            // member and is shown in the ribbon window's content host.
                            this._shell.RibbonWindowContentHost.StatusBar = _statusBar.GetStatusBar;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
