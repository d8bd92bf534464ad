#region Using Directives

using System;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// View model of the status bar: the description and result of the last operation and the
    /// number of found devices out of the searched address range.
    /// </summary>
    public class StatusBarViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private IDeviceService _deviceService;

        #endregion

        #region Constructors

        public StatusBarViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        #endregion

        #region Properties

        public string Description
        {
            get { return _deviceService == null ? null : _deviceService.Description; }
        }

        public string LastOperationStatus
        {
            get { return _deviceService == null ? null : (_deviceService.LastOperationStatus ? "OK" : "Failed"); }
        }

        public string DeviceCount
        {
            get { return _deviceService == null ? null : string.Format("{0} / {1}", _deviceService.CurrentDevicesCount, _deviceService.DeviceCountRange); }
        }

        #endregion

        #region Methods

        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null) throw new ArgumentNullException("serviceLocator");

            base.SetupDependencies(serviceLocator);

            _deviceService = serviceLocator.GetService<IDeviceService>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _deviceService.LastOperationStatusChanged.Register(this, x => x.Refresh());
            _deviceService.DataTransferModbusChanged.Register(this, (x, count) => x.Refresh());
            Refresh();
        }

        private void Refresh()
        {
            InvokePropertyChanged(() => Description);
            InvokePropertyChanged(() => LastOperationStatus);
            InvokePropertyChanged(() => DeviceCount);
        }

        #endregion
    }
}
