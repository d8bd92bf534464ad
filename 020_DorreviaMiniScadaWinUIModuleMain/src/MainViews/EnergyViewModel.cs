#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// View model of the energy tab: flow, temperatures and power of the selected valve, its
    /// heating and cooling limits, energy counting and energy management, and the recent history
    /// of flow, T1 and T2. The values are read again whenever a model or the selection changes.
    /// </summary>
    public class EnergyViewModel : MainUIViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Seconds between two points of the histories, and the number of points kept.
        /// </summary>
        private const int HistoryPeriod = 5;
        private const int HistoryLength = 20;

        private IDeviceService _deviceService;
        private ValveModel _valveModel;

        #endregion

        #region Constructors

        public EnergyViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            FlowRateHistory = new DataMeasurementHistory(HistoryLength, HistoryPeriod, false);
            T1History = new DataMeasurementHistory(HistoryLength, HistoryPeriod, false);
            T2History = new DataMeasurementHistory(HistoryLength, HistoryPeriod, false);
            FlowRateUnits = new ObservableCollection<UnitViewModel>
            {
                new UnitViewModel(serviceLocator, NovoConUnit.LitrePerHour),
                new UnitViewModel(serviceLocator, NovoConUnit.LitrePerMin),
                new UnitViewModel(serviceLocator, NovoConUnit.Percent)
            };
            PowerUnits = new ObservableCollection<UnitViewModel>
            {
                new UnitViewModel(serviceLocator, NovoConUnit.Watt),
                new UnitViewModel(serviceLocator, NovoConUnit.ThousandWatts)
            };
        }

        #endregion

        #region Properties

        public MeasurementModel Measurement
        {
            get { return _valveModel == null ? null : _valveModel.ValveMeasurements; }
        }

        public ConfigurationModel Configuration
        {
            get { return _valveModel == null ? null : _valveModel.ValveConfiguration; }
        }

        public DataMeasurementHistory FlowRateHistory { get; private set; }

        public DataMeasurementHistory T1History { get; private set; }

        public DataMeasurementHistory T2History { get; private set; }

        public ObservableCollection<UnitViewModel> FlowRateUnits { get; private set; }

        public ObservableCollection<UnitViewModel> PowerUnits { get; private set; }

        public UnitViewModel SelectedFlowRateUnit
        {
            get { return FlowRateUnits.FirstOrDefault(i => i.UnitId == (int)Measurement.ActualFlowRateUnit); }
            set
            {
                if (value != null)
                {
                    Measurement.ActualFlowRateUnit = (NovoConUnit)value.UnitId;
                    InvokePropertyChanged(() => SelectedFlowRateUnit);
                }
            }
        }

        public UnitViewModel SelectedPowerUnit
        {
            get { return PowerUnits.FirstOrDefault(i => i.UnitId == (int)Measurement.PowerUnit); }
            set
            {
                if (value != null)
                {
                    Measurement.PowerUnit = (NovoConUnit)value.UnitId;
                    InvokePropertyChanged(() => SelectedPowerUnit);
                }
            }
        }

        #region Energy management (1 not used to 8 set temperature control)

        public bool EnergyManagementNotUsed
        {
            get { return Configuration.EnergyManagement == 1; }
            set { SetEnergyManagement(1, value); }
        }

        public bool EnergyManagementPowerLimitation
        {
            get { return Configuration.EnergyManagement == 2; }
            set { SetEnergyManagement(2, value); }
        }

        public bool EnergyManagementPowerControl
        {
            get { return Configuration.EnergyManagement == 3; }
            set { SetEnergyManagement(3, value); }
        }

        public bool EnergyManagementMinDeltaTLimitation
        {
            get { return Configuration.EnergyManagement == 4; }
            set { SetEnergyManagement(4, value); }
        }

        public bool EnergyManagementSetDeltaTControl
        {
            get { return Configuration.EnergyManagement == 5; }
            set { SetEnergyManagement(5, value); }
        }

        public bool EnergyManagementReturnTLimitation
        {
            get { return Configuration.EnergyManagement == 6; }
            set { SetEnergyManagement(6, value); }
        }

        public bool EnergyManagementSetReturnTControl
        {
            get { return Configuration.EnergyManagement == 7; }
            set { SetEnergyManagement(7, value); }
        }

        public bool EnergyManagementSetTemperatureControl
        {
            get { return Configuration.EnergyManagement == 8; }
            set { SetEnergyManagement(8, value); }
        }

        #endregion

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

            _valveModel = _deviceService.Valves;
            _valveModel.ValveMeasurements.DataChanged += Model_DataChanged;
            _valveModel.ValveConfiguration.DataChanged += Model_DataChanged;
            _valveModel.SelectedValveItemChanged.Register(this, x => x.OnSelectedValveChanged());
            Refresh();
        }

        private void Model_DataChanged(object sender, EventArgs e)
        {
            if (sender == Measurement && _valveModel.SelectedValve != null)
            {
                DateTime now = DateTime.Now;
                FlowRateHistory.Add(now, Measurement.FlowRateFeedback, HistoryLength);
                T1History.Add(now, Measurement.T1, HistoryLength);
                T2History.Add(now, Measurement.T2, HistoryLength);
            }

            Refresh();
        }

        /// <summary>
        /// The histories start again for another valve.
        /// </summary>
        private void OnSelectedValveChanged()
        {
            FlowRateHistory.ResetCollection();
            T1History.ResetCollection();
            T2History.ResetCollection();
            Refresh();
        }

        /// <summary>
        /// Makes the view read every value again.
        /// </summary>
        private void Refresh()
        {
            InvokePropertyChanged(() => Measurement);
            InvokePropertyChanged(() => Configuration);
            InvokePropertyChanged(() => SelectedFlowRateUnit);
            InvokePropertyChanged(() => SelectedPowerUnit);
            InvokePropertyChanged(() => EnergyManagementNotUsed);
            InvokePropertyChanged(() => EnergyManagementPowerLimitation);
            InvokePropertyChanged(() => EnergyManagementPowerControl);
            InvokePropertyChanged(() => EnergyManagementMinDeltaTLimitation);
            InvokePropertyChanged(() => EnergyManagementSetDeltaTControl);
            InvokePropertyChanged(() => EnergyManagementReturnTLimitation);
            InvokePropertyChanged(() => EnergyManagementSetReturnTControl);
            InvokePropertyChanged(() => EnergyManagementSetTemperatureControl);
        }

        private void SetEnergyManagement(int energyManagement, bool value)
        {
            if (value) Configuration.EnergyManagement = energyManagement;
            Refresh();
        }

        #endregion
    }
}
