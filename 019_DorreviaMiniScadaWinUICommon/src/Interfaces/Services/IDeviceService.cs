namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.WinUI.Common.Models;
    using Dorrevia.NovoCon.Bootloader.Firmware;

    /// <summary>
    /// The valves on the bus: searching them, reading and writing their settings, quick actions,
    /// settings and CSV import/export and firmware upgrade, with the notifications of each.
    /// </summary>
    public interface IDeviceService : IService
    {
        #region Properties

        string Description { get; }

        bool LastOperationStatus { get; }

        int DeviceCountRange { get; }

        int CurrentDevicesCount { get; }

        ValveModel Valves { get; }

        #endregion

        #region Search, settings and configuration files

        Task SearchDevices(Action EnableGetDevices);

        Task<bool> ExportSettingsAsync(string settingsName, bool exportChecked);

        Task<bool> ImportSettingsAsync(string settingsName, bool importChecked);

        IList<string> GetSettings();

        INovoConConfigurationFile LoadNovoConConfigurationFile(string fileName, AssignKey assignKey);

        int SaveNovoConConfigurationFile(string fileName, INovoConConfigurationFile configurationFile);

        Task<string> ImportCSVConfigurationAsync(ObservableCollection<INovoConConfiguration> configurations);

        Task<ICollection<INovoConConfiguration>> ExportCSVConfigurationAsync(string fileName);

        Task<bool> UpgradeFirmwareAsync(NovoconFirmware firmware, ObservableCollection<IBootloaderDevice> devices, bool broadcast);

        #endregion

        #region Device commands

        void SetAlphaValueForCheckedDevices(double alphaValue);

        void SetDesignFlowForCheckedDevices(double designFlow);

        void SetHeatingDesignFlowForCheckedDevices(double heatingDesignFlow);

        void SetCoolingDesignFlowForCheckedDevices(double coolingDesignFlow);

        void FlushDevices(Action EnableFlushAll);

        void FlushCheckedDevices(Action EnableFlushAll);

        void CalibrateCheckedDevices(Action EnableCalibrateAll);

        void DeAirCheckedDevices(Action EnableCalibrateAll);

        void CalibrateAllDevices(Action EnableCalibrateAll);

        void NormalAllDevices(Action EnableNormalAll);

        void LEDControlBlinkSelectedDevice(Action EnableLEDControl);

        void LEDControlSetAllDevicesNormal(Action EnableLEDControl);

        Task<bool> ColdReset();

        Task<bool> WarmReset();

        #endregion

        #region Notifications

        INotification<double> ImportCSVConfigurationProgressChanged { get; }

        INotification<string> ImportCSVConfigurationContentChanged { get; }

        INotification<double> FirmwareUpgradeProgressChanged { get; }

        INotification<string> FirmwareUpgradeBusyContentChanged { get; }

        INotification<DataTransferArgumetnsEventArgs> SearchDevicesStarted { get; }

        INotification<DataTransferArgumetnsEventArgs> SearchDevicesEnded { get; }

        INotification<double> SearchDevicesProgressChanged { get; }

        INotification<string> SearchDevicesBusyContentChanged { get; }

        INotification<DataTransferArgumetnsEventArgs> DataTransferStarted { get; }

        INotification<int> DataTransferModbusChanged { get; }

        INotification<DataTransferArgumetnsEventArgs> DataTransferEnded { get; }

        INotification LastOperationStatusChanged { get; }

        /// <summary>
        /// Raised by the shell when the user switches tabs; the valve model starts and stops the
        /// refresh of its models accordingly.
        /// </summary>
        INotification<SelectedTabContent> SelectedTabChanged { get; }

        #endregion
    }
}
