namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    using System.Collections.Generic;

    using Dorrevia.MiniScada.WinUI.Common.Interfaces.ViewComposition;

    /// <summary>
    /// The slots of the shell that modules fill with their views.
    /// </summary>
    public interface IViewPartsManager
    {
        ICollection<IRibbonTab> RibbonTabs { get; }

        IMainContent ValveView { get; set; }

        IMainContent ValvePropertiesGridView { get; set; }

        IMainContent MeasurementView { get; set; }

        IMainContent EnergyView { get; set; }

        IMainContent ConfigurationView { get; set; }

        IMainContent BootloaderView { get; set; }

        IMainContent ImportExportConfigurationView { get; set; }

        IStatusBar StatusBar { get; set; }
    }
}
