#region Using Directives

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// View model of the configuration tab. Each setting is written to the selected valve; the
    /// flows and alpha value are also written to the checked valves. The values are read again
    /// whenever the configuration model or the selection changes.
    /// </summary>
    public class ConfigurationViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private IDeviceService _deviceService;
        private IDialogService _dialogService;
        private ValveModel _valveModel;
        private readonly MeasurementViewModel _measurement;

        #endregion

        #region Constructors

        /// <summary>
        /// The application mode is written through the operation tab's view model, so that both
        /// tabs store the same number for a mode.
        /// </summary>
        internal ConfigurationViewModel(IServiceLocator serviceLocator, MeasurementViewModel measurement)
            : base(serviceLocator)
        {
            _measurement = measurement;
            WarmResetCommand = new AwaitableDelegateCommand(() => Reset(false));
            ColdResetCommand = new AwaitableDelegateCommand(() => Reset(true));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The configuration of the selected valve, which the view reads and writes.
        /// </summary>
        public ConfigurationModel Configuration
        {
            get { return _valveModel == null ? null : _valveModel.ValveConfiguration; }
        }

        public ICommand WarmResetCommand { get; private set; }

        public ICommand ColdResetCommand { get; private set; }

        public double DesignFlow
        {
            get { return Configuration.DesignFlow; }
            set
            {
                Configuration.DesignFlow = value;
                _deviceService.SetDesignFlowForCheckedDevices(value);
                InvokePropertyChanged(() => DesignFlow);
            }
        }

        public double HeatingDesignFlow
        {
            get { return Configuration.HeatingDesignFlow; }
            set
            {
                Configuration.HeatingDesignFlow = value;
                _deviceService.SetHeatingDesignFlowForCheckedDevices(value);
                InvokePropertyChanged(() => HeatingDesignFlow);
            }
        }

        public double CoolingDesignFlow
        {
            get { return Configuration.CoolingDesignFlow; }
            set
            {
                Configuration.CoolingDesignFlow = value;
                _deviceService.SetCoolingDesignFlowForCheckedDevices(value);
                InvokePropertyChanged(() => CoolingDesignFlow);
            }
        }

        public double AlphaValue
        {
            get { return Configuration.AlphaValue; }
            set
            {
                Configuration.AlphaValue = value;
                _deviceService.SetAlphaValueForCheckedDevices(value);
                InvokePropertyChanged(() => AlphaValue);
            }
        }

        #region Application mode

        public bool ApplicationModeAnalog
        {
            get { return _measurement.ApplicationModeAnalog; }
            set { _measurement.ApplicationModeAnalog = value; Refresh(); }
        }

        public bool ApplicationModeDigital
        {
            get { return _measurement.ApplicationModeDigital; }
            set { _measurement.ApplicationModeDigital = value; Refresh(); }
        }

        public bool ApplicationModeCO6
        {
            get { return _measurement.ApplicationModeCO6; }
            set { _measurement.ApplicationModeCO6 = value; Refresh(); }
        }

        public bool ApplicationModeInvertedCO6
        {
            get { return _measurement.ApplicationModeInvertedCO6; }
            set { _measurement.ApplicationModeInvertedCO6 = value; Refresh(); }
        }

        public bool ApplicationModeAnalogCO6
        {
            get { return _measurement.ApplicationModeAnalogCO6; }
            set { _measurement.ApplicationModeAnalogCO6 = value; Refresh(); }
        }

        public bool ApplicationModeInvertedAnalogCO6
        {
            get { return _measurement.ApplicationModeInvertedAnalogCO6; }
            set { _measurement.ApplicationModeInvertedAnalogCO6 = value; Refresh(); }
        }

        #endregion

        #region CO6 mode (1 heating, 2 cooling, 3 shut-off, 4 exercising)

        public bool CO6ModeHeating
        {
            get { return Configuration.CO6Mode == 1; }
            set { SetCO6Mode(1, value); }
        }

        public bool CO6ModeCooling
        {
            get { return Configuration.CO6Mode == 2; }
            set { SetCO6Mode(2, value); }
        }

        public bool CO6ModeShutOff
        {
            get { return Configuration.CO6Mode == 3; }
            set { SetCO6Mode(3, value); }
        }

        public bool CO6ModeExercising
        {
            get { return Configuration.CO6Mode == 4; }
            set { SetCO6Mode(4, value); }
        }

        #endregion

        #region LED control (1 normal, 2 alarms only, 3 off, 4 blink)

        /// <summary>
        /// Identifies the selected valve: it blinks and the other valves' LEDs go off.
        /// </summary>
        public bool LEDControlBlink
        {
            get { return Configuration.LEDControl == 4; }
            set
            {
                if (value) _deviceService.LEDControlBlinkSelectedDevice(Refresh);
            }
        }

        /// <summary>
        /// Sets every valve's LED back to normal.
        /// </summary>
        public bool LEDControlNormal
        {
            get { return Configuration.LEDControl == 1; }
            set
            {
                if (value) _deviceService.LEDControlSetAllDevicesNormal(Refresh);
            }
        }

        public bool LEDControlAlarmsOnly
        {
            get { return Configuration.LEDControl == 2; }
            set { SetLEDControl(2, value); }
        }

        public bool LEDControlOff
        {
            get { return Configuration.LEDControl == 3; }
            set { SetLEDControl(3, value); }
        }

        #endregion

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

            _valveModel = _deviceService.Valves;
            _valveModel.ValveConfiguration.DataChanged += Configuration_DataChanged;
            _valveModel.SelectedValveItemChanged.Register(this, x => x.Refresh());
            Refresh();
        }

        private void Configuration_DataChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Makes the view read every value again.
        /// </summary>
        private void Refresh()
        {
            InvokePropertyChanged(() => Configuration);
            InvokePropertyChanged(() => DesignFlow);
            InvokePropertyChanged(() => HeatingDesignFlow);
            InvokePropertyChanged(() => CoolingDesignFlow);
            InvokePropertyChanged(() => AlphaValue);
            InvokePropertyChanged(() => ApplicationModeAnalog);
            InvokePropertyChanged(() => ApplicationModeDigital);
            InvokePropertyChanged(() => ApplicationModeCO6);
            InvokePropertyChanged(() => ApplicationModeInvertedCO6);
            InvokePropertyChanged(() => ApplicationModeAnalogCO6);
            InvokePropertyChanged(() => ApplicationModeInvertedAnalogCO6);
            InvokePropertyChanged(() => CO6ModeHeating);
            InvokePropertyChanged(() => CO6ModeCooling);
            InvokePropertyChanged(() => CO6ModeShutOff);
            InvokePropertyChanged(() => CO6ModeExercising);
            InvokePropertyChanged(() => LEDControlBlink);
            InvokePropertyChanged(() => LEDControlNormal);
            InvokePropertyChanged(() => LEDControlAlarmsOnly);
            InvokePropertyChanged(() => LEDControlOff);
        }

        private void SetCO6Mode(int mode, bool value)
        {
            if (value) Configuration.CO6Mode = mode;
            Refresh();
        }

        private void SetLEDControl(int ledControl, bool value)
        {
            if (value) Configuration.LEDControl = ledControl;
            Refresh();
        }

        private async Task Reset(bool cold)
        {
            if (_valveModel.SelectedValve == null) return;

            bool result = cold ? await _deviceService.ColdReset() : await _deviceService.WarmReset();
            _dialogService.ShowMessage(result ? "Reset was finished successfully!" : "Reset was not successfully finished. Please check log file.");
        }

        #endregion
    }
}
