#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.MiniScada.WinUI.Common.Models.Device;
using Dorrevia.NovoCon.Bootloader.Firmware;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// View model of the firmware update tab: a firmware file is read and checked, the checked
    /// and selected valves are offered for it, and the upgrade runs on those allowed.
    /// </summary>
    public class BootloaderViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private IDeviceService _deviceService;
        private IDialogService _dialogService;
        private string _firmwareFileName;
        private double _progress;
        private string _status;

        #endregion

        #region Constructors

        public BootloaderViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            LoadFirmwareCommand = new ViewModelCommand { Action = LoadFirmware };
            UpgradeCommand = new AwaitableDelegateCommand(UpgradeAsync);
        }

        #endregion

        #region Properties

        public BootloaderModel Bootloader
        {
            get { return _deviceService == null ? null : _deviceService.Valves.Bootloader; }
        }

        public ObservableCollection<IBootloaderDevice> Devices
        {
            get { return Bootloader == null ? null : Bootloader.Devices; }
        }

        public string FirmwareFileName
        {
            get { return _firmwareFileName; }
            private set
            {
                _firmwareFileName = value;
                InvokePropertyChanged(() => FirmwareFileName);
            }
        }

        public double Progress
        {
            get { return _progress; }
            private set
            {
                _progress = value;
                InvokePropertyChanged(() => Progress);
            }
        }

        public string Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                InvokePropertyChanged(() => Status);
            }
        }

        public ICommand LoadFirmwareCommand { get; private set; }

        public ICommand UpgradeCommand { get; private set; }

        #endregion

        #region Methods

        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null) throw new ArgumentNullException("serviceLocator");

            base.SetupDependencies(serviceLocator);

            _deviceService = serviceLocator.GetService<IDeviceService>();
            _dialogService = serviceLocator.GetService<IDialogService>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _deviceService.FirmwareUpgradeProgressChanged.Register(this, (vm, progress) => vm.Progress = progress);
            _deviceService.FirmwareUpgradeBusyContentChanged.Register(this, (vm, content) => vm.Status = content);
            InvokePropertyChanged(() => Bootloader);
            InvokePropertyChanged(() => Devices);
        }

        /// <summary>
        /// A file that cannot be read leaves the firmware unset.
        /// </summary>
        private void LoadFirmware()
        {
            string fileName = _dialogService.ShowBrowseFileDialog("Firmware", null, "All files (*.*)|*.*");
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            NovoconFirmware firmware = NovoConFirmwareFile.ReadFile(fileName);
            FirmwareFileName = fileName;
            Status = firmware == null ? "The firmware file could not be read." : string.Format("Firmware version {0}, created {1}, {2} bytes", firmware.Version, firmware.CreationDate, firmware.FirmwareSize);

            ValveModel valves = _deviceService.Valves;
            Bootloader.Firmware = firmware;
            Bootloader.SelectedAndCheckedValvesChange(valves.CheckedValves.Select(i => i.Valve), valves.SelectedValve == null ? null : valves.SelectedValve.Valve);
        }

        private async Task UpgradeAsync()
        {
            if (Bootloader.Firmware == null || Devices.Count == 0)
            {
                _dialogService.ShowMessage("Load a firmware file and select or check the valves to upgrade.");
                return;
            }

            Progress = 0;
            bool result = await _deviceService.UpgradeFirmwareAsync(Bootloader.Firmware, Devices, Bootloader.Broadcast);

            if (result) _dialogService.ShowMessage("Firmware upgrade was finished successfully!");
            else        _dialogService.ShowMessage("Firmware upgrade was not successfully finished. Please check log file.");
        }

        #endregion
    }
}
