#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// View model of the valve list. Every refresh interval the rows follow the valves that the
    /// device service has found; the selected row becomes the selected valve and the checked rows
    /// the checked valves.
    /// </summary>
    public class ValveGridViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private IDeviceService _deviceService;
        private ValveItemViewModel _selectedValve;
        private bool _isValvesGridEnabled;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ValveGridViewModel"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        /// <param name="refreshInterval">Milliseconds between two refreshes of the rows.</param>
        public ValveGridViewModel(IServiceLocator serviceLocator, int refreshInterval)
            : base(serviceLocator)
        {
            Valves = new ObservableCollection<ValveItemViewModel>();
            _timer.Interval = TimeSpan.FromMilliseconds(refreshInterval);
            _timer.Tick += (sender, e) => Refresh();
        }

        #endregion

        #region Properties

        public ObservableCollection<ValveItemViewModel> Valves { get; private set; }

        public ValveItemViewModel SelectedValve
        {
            get { return _selectedValve; }
            set
            {
                if (_selectedValve != value)
                {
                    _selectedValve = value;
                    _deviceService.Valves.SelectedValve = value == null ? null : value.Item;
                    InvokePropertyChanged(() => SelectedValve);
                }
            }
        }

        public bool IsValvesGridEnabled
        {
            get { return _isValvesGridEnabled; }
            set
            {
                if (_isValvesGridEnabled != value)
                {
                    _isValvesGridEnabled = value;
                    InvokePropertyChanged(() => IsValvesGridEnabled);
                }
            }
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

            _timer.Start();
        }

        /// <summary>
        /// Adds the rows of new valves in the order of their ids, drops the rows of valves that
        /// are gone and re-reads the others. A dropped selection or check is passed on to the
        /// valve model.
        /// </summary>
        private void Refresh()
        {
            ValveModelItem[] items = _deviceService.Valves.Valves.ToArray();

            foreach (ValveItemViewModel row in Valves.Where(i => !items.Contains(i.Item)).ToList())
            {
                Valves.Remove(row);
                if (row == SelectedValve)
                {
                    SelectedValve = null;
                }
                if (row.IsChecked)
                {
                    OnCheckedChanged();
                }
            }

            foreach (ValveModelItem item in items.Where(i => !Valves.Any(row => row.Item == i)).OrderBy(i => i.ValveId))
            {
                int index = Valves.TakeWhile(row => row.Item.ValveId < item.ValveId).Count();
                Valves.Insert(index, new ValveItemViewModel(item, OnCheckedChanged));
            }

            foreach (ValveItemViewModel row in Valves)
            {
                row.Refresh();
            }
        }

        private void OnCheckedChanged()
        {
            _deviceService.Valves.CheckedValves = Valves.Where(i => i.IsChecked).Select(i => i.Item).ToList();
        }

        #endregion
    }

    /// <summary>
    /// A row of the valve list: the valve and whether it is checked.
    /// </summary>
    public class ValveItemViewModel : ViewModelBase
    {
        private readonly Action _checkedChanged;
        private bool _isChecked;

        public ValveItemViewModel(ValveModelItem item, Action checkedChanged)
        {
            Item = item;
            _checkedChanged = checkedChanged;
        }

        public ValveModelItem Item { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    InvokePropertyChanged(() => IsChecked);
                    _checkedChanged();
                }
            }
        }

        /// <summary>
        /// Makes the bound cells read the valve's values again.
        /// </summary>
        public void Refresh()
        {
            InvokePropertyChanged(() => Item);
        }
    }
}
