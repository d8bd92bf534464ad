/*
 * Central model for the valve screen. It keeps every known valve item, the checked and selected
 * ones, and the sub-models for the selected valve's measurements, properties, configuration and
 * bootloader list. Setting SelectedValve or CheckedValves pushes the device into those sub-models
 * and rebuilds the bootloader list. OnSelectedTabChanged decides which sub-models poll the device.
 * Adding and clearing are bracketed by BeginUpdate/EndUpdate, a nesting counter that raises
 * DataChanged once the outermost bracket closes. Sub-models are created lazily on first access.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common.Models.Device;
using Dorrevia.Framework.Wpf;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    public class ValveModel : DeviceModelBase
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; DataChanged fires only when EndUpdate brings it back
        /// to zero.
        /// </summary>
        private int _updateCounter;

        /// <summary>
        /// Reflect what device and type of data are displayed
        /// </summary>
        private SelectedTabContent _selectedTab;

        // device collection
        private ConcurrentBag<ValveModelItem> _valves;

        private readonly Notification _dataChanged = new Notification();

        private Notification _selectedValveItemChanged = new Notification();
        private Notification _checkedValveItemChanged = new Notification();

        private IList<ValveModelItem> _checkedValves;
        private ValveModelItem _selectedValve;
        private BootloaderModel _bootloader;
        private ImportExportConfigurationModel _importExportConfigurationModel;
        private ConfigurationModel _valveConfiguration;
        private MeasurementModel _valveMeasurements;
        private ValvePropertiesModel _valveProperties;

        /// <summary>
        /// The setter only stores the value and starts or stops nothing; OnSelectedTabChanged does
        /// both.
        /// </summary>
        public SelectedTabContent SelectedTab
        {
            get { return _selectedTab; }
            set { _selectedTab = value; }
        }

        /// <summary>
        /// ConcurrentBag accepts adds from several threads and returns items in no fixed order.
        /// </summary>
        public ConcurrentBag<ValveModelItem> Valves
        {
            get
            {
                if (_valves == null)
                {
                    _valves = new ConcurrentBag<ValveModelItem>();
                }

                return _valves;
            }
        }

        public IList<ValveModelItem> CheckedValves {
            get
            {
                if (_checkedValves == null)
                {
                    _checkedValves = new List<ValveModelItem>();
                }

                return _checkedValves;
            }
            // A non-null list rebuilds the bootloader list from it plus the current selection.
            // Assigning null leaves the bootloader list as it was, and the getter then hands out a
            // fresh empty list.
            set
            {
                _checkedValves = value;
                if (_checkedValves != null)
                {
                    Bootloader.SelectedAndCheckedValvesChange(
                        _checkedValves.Select(i => i.Valve), 
                        _selectedValve == null ? null : _selectedValve.Valve);
                }
            }
        }

        /// <summary>
        /// Acts only when the reference changes, so reassigning the same item neither reloads
        /// sub-models nor notifies.
        /// </summary>
        public ValveModelItem SelectedValve {
            get { return _selectedValve; }
            set
            {
                if (value != _selectedValve)
                {
                    _selectedValve = value;
                    if (_selectedValve != null)
                    {
                        ValveMeasurements.SetDevice(_selectedValve.Valve);
                        ValveProperties.SetDevice(_selectedValve.Valve);
                        ValveConfiguration.SetDevice(_selectedValve.Valve);

                        // Reapplies the current tab so the right sub-models poll the newly
                        // assigned device.
                        OnSelectedTabChanged(SelectedTab);

                        Bootloader.SelectedAndCheckedValvesChange(
                            CheckedValves.Select(i => i.Valve),
                            _selectedValve == null ? null : _selectedValve.Valve);
                    }
                    else
                    {
                        // On deselection only the properties list is emptied; measurements and
                        // configuration keep the previous device.
                        ValveProperties.ValveProperties.Clear();

                        Bootloader.SelectedAndCheckedValvesChange(
                            CheckedValves.Select(i => i.Valve),
                            null);
                    }

                    // Raised both for a new selection and for a cleared one.
                    _selectedValveItemChanged.NotifyObservers();
                }
            }
        }

        public BootloaderModel Bootloader
        {
            get
            {
                if (_bootloader == null)
                {
                    _bootloader = new BootloaderModel();
                }

                return _bootloader;
            }
        }

        public ImportExportConfigurationModel ImportExportConfiguration
        {
            get
            {
                if (_importExportConfigurationModel == null)
                {
                    _importExportConfigurationModel = new ImportExportConfigurationModel();
                }

                return _importExportConfigurationModel;
            }
        }

        public ConfigurationModel ValveConfiguration
        {
            get
            {
                if (_valveConfiguration == null)
                {
                    _valveConfiguration = new ConfigurationModel();
                }

                return _valveConfiguration;
            }
        }

        public MeasurementModel ValveMeasurements
        {
            get {
                if (_valveMeasurements == null)
                {
                    _valveMeasurements = new MeasurementModel();
                }

                return _valveMeasurements;
            }
        }

        public ValvePropertiesModel ValveProperties
        {
            get
            {
                if (_valveProperties == null)
                {
                    _valveProperties = new ValvePropertiesModel();
                }

                return _valveProperties;
            }
        }

        /// <summary>
        /// Add to list without updating
        /// </summary>
        /// <param name="valve"></param>
        private void AddVelveInternal(IDevice valve)
        {
            var valveModel = new ValveModelItem(valve);
            Valves.Add(valveModel);
        }

        /// <summary>
        /// Add new device
        /// </summary>
        /// <param name="device"></param>
        public void AddVelve(IDevice device)
        {
            // try/finally keeps the counter balanced if the add throws, so later EndUpdate calls
            // can still reach zero.
            BeginUpdate();
            try
            {
                AddVelveInternal(device);
            }
            finally
            {
                EndUpdate();
            }
        }

        public void BeginUpdate()
        {
            _updateCounter++;
        }

        /// <summary>
        /// Example: two BeginUpdate calls give 2. The first EndUpdate leaves 1 and stays silent;
        /// the second reaches 0 and raises DataChanged.
        /// </summary>
        public virtual void EndUpdate()
        {
            _updateCounter--;
            if (_updateCounter == 0)
            {
                NotifyDataChanged();
            }
        }

        /// <summary>
        /// Disposes and removes every valve item, clears the checked list and cleans configuration
        /// and measurements. With no valves only the update bracket runs, which still raises
        /// DataChanged when no outer update is open.
        /// </summary>
        public void ClearData()
        {
            BeginUpdate();
            if (_valves != null && _valves.Count > 0)
            {
                _checkedValves?.Clear();

                // TryTake removes items one at a time until the bag is empty, and each is disposed
                // as it leaves.
                lock (_valves)
                {
                    ValveModelItem valve;
                    while (_valves.TryTake(out valve))
                    {
                        valve.Dispose();
                    }
                }

                _valveConfiguration?.Clean();
                _valveMeasurements?.Clean();
            }

            EndUpdate();
        }

        protected void NotifyDataChanged()
        {
            _dataChanged.NotifyObservers();
        }

        public INotification DataChanged
        {
            get
            {
                return _dataChanged;
            }
        }

        public INotification SelectedValveItemChanged
        {
            get { return _selectedValveItemChanged; }
        }

        public INotification CheckedValveItemChanged
        {
            get { return _checkedValveItemChanged; }
        }

        /// <summary>
        /// Stores the tab, then stops the sub-models that tab doesn't show before starting the ones
        /// it does. Energy polls configuration and measurements together, and any other value stops
        /// all three.
        /// </summary>
        public void OnSelectedTabChanged(SelectedTabContent selectedTabContent)
        {
            SelectedTab = selectedTabContent;

            switch (selectedTabContent)
            {
                case SelectedTabContent.Configuration:
                    ValveMeasurements.StopRefreshing();
                    ValveProperties.StopRefreshing();
                    ValveConfiguration.StartRefreshing();
                    break;
                case SelectedTabContent.Operation:
                    ValveProperties.StopRefreshing();
                    ValveConfiguration.StopRefreshing();
                    ValveMeasurements.StartRefreshing();
                    break;
                case SelectedTabContent.Browser:
                    ValveConfiguration.StopRefreshing();
                    ValveMeasurements.StopRefreshing();
                    ValveProperties.StartRefreshing();
                    break;
                case SelectedTabContent.Energy:
                    ValveProperties.StopRefreshing();
                    ValveConfiguration.StartRefreshing();
                    ValveMeasurements.StartRefreshing();
                    break;
                default:
                    ValveConfiguration.StopRefreshing();
                    ValveMeasurements.StopRefreshing();
                    ValveProperties.StopRefreshing();
                    break;
            }
        }

        /// <summary>
        /// Stops all polling but keeps SelectedTab, so StartRefreshing resumes the same tab.
        /// </summary>
        public void StopRefreshing()
        {
            ValveConfiguration.StopRefreshing();
            ValveMeasurements.StopRefreshing();
            ValveProperties.StopRefreshing();
        }

        public void StartRefreshing()
        {
            OnSelectedTabChanged(SelectedTab);
        }
    }
}
