#region Using Directives

using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Module.Main.MainViews;
using Dorrevia.MiniScada.WinUI.Module.Main.Ribbon;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// The main UI module: creates the view models and views of the valve list, the tabs, the
    /// status bar and the ribbon tab, and puts each into its slot of the shell's view parts.
    /// </summary>
    public class MainUIModule : ModuleBase
    {
        /// <summary>
        /// ViewPartsManager and ServiceLocator must be set, and the services initialized. The valve
        /// list comes first: the ribbon tab's view model sets its enabled state.
        /// </summary>
        /// <param name="refreshInterval">Milliseconds between two refreshes of the valve list.</param>
        public void Initialize(int refreshInterval)
        {
            ValveGridViewModel valveGridViewModel = new ValveGridViewModel(ServiceLocator, refreshInterval);
            valveGridViewModel.Initialize();
            ViewPartsManager.ValveView = new ValveGrid { ViewModel = valveGridViewModel };

            ApplicationRibbonTabViewModel ribbonTabViewModel = new ApplicationRibbonTabViewModel(ServiceLocator);
            ribbonTabViewModel.Initialize();
            ViewPartsManager.RibbonTabs.Add(new ApplicationRibbonTab { ViewModel = ribbonTabViewModel });

            ValvePropertiesViewModel valvePropertiesViewModel = new ValvePropertiesViewModel(ServiceLocator);
            valvePropertiesViewModel.Initialize();
            ViewPartsManager.ValvePropertiesGridView = new ValvePropertiesView { ViewModel = valvePropertiesViewModel };

            MeasurementViewModel measurementViewModel = new MeasurementViewModel(ServiceLocator);
            measurementViewModel.Initialize();
            ViewPartsManager.MeasurementView = new MeasurementView { ViewModel = measurementViewModel };

            EnergyViewModel energyViewModel = new EnergyViewModel(ServiceLocator);
            energyViewModel.Initialize();
            ViewPartsManager.EnergyView = new EnergyView { ViewModel = energyViewModel };

            ConfigurationViewModel configurationViewModel = new ConfigurationViewModel(ServiceLocator, measurementViewModel);
            configurationViewModel.Initialize();
            ViewPartsManager.ConfigurationView = new ConfigurationView { ViewModel = configurationViewModel };

            BootloaderViewModel bootloaderViewModel = new BootloaderViewModel(ServiceLocator);
            bootloaderViewModel.Initialize();
            ViewPartsManager.BootloaderView = new BootloaderView { ViewModel = bootloaderViewModel };

            ImportExportConfigurationViewModel importExportViewModel = new ImportExportConfigurationViewModel(ServiceLocator);
            importExportViewModel.Initialize();
            ViewPartsManager.ImportExportConfigurationView = new ImportExportConfigurationView { ViewModel = importExportViewModel };

            StatusBarViewModel statusBarViewModel = new StatusBarViewModel(ServiceLocator);
            statusBarViewModel.Initialize();
            ViewPartsManager.StatusBar = new StatusBarView { ViewModel = statusBarViewModel };
        }
    }
}
