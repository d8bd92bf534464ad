/*
 * WPF user control that offers itself as main content through IMainContent and stores its view
 * model in DataContext, so XAML bindings and the ViewModel property share one object.
 */
using Dorrevia.MiniScada.WinUI.Common.Interfaces;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Events;
using Infragistics.Windows.DataPresenter;
using System.Timers;
using System.Windows.Threading;
using Dorrevia.MiniScada.WinUI.Common;
using Infragistics.Windows.Themes;
using System.Reflection;
using Infragistics.Controls.Charts;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// Interaction logic for EnergyView.xaml
    /// </summary>
    public partial class EnergyView : UserControl, IMainContent
    {
        #region IMainContent Members

        System.Windows.UIElement IMainContent.Content {
            // The interface content is this control itself, not a child element.
            get { return this; }
        }

        #endregion
        /// <summary>
        /// Get or set view model
        /// </summary>
        internal EnergyViewModel ViewModel {
            // Yields null when DataContext is unset or holds another type.
            get { return this.DataContext as EnergyViewModel; }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// Default view
        /// </summary>
        public EnergyView ()
        {
            // Loads the XAML-defined layout; needed before named elements exist.
            InitializeComponent ();
        }
    }
}
