/*
 * Shows a valve's property list and, while running, refreshes the valve periodically off the UI
 * thread. SetDevice swaps the device and rebuilds the property items. StartRefreshing starts a
 * 10-second DispatcherTimer and triggers one refresh at once, and StopRefreshing halts the timer.
 * A tick skips its refresh while the limiter reports one still running. Dispose stops the timer,
 * detaches the handler and disposes the property items.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    public class ValvePropertiesModel : DeviceModelBase, IDisposable
    {
        #region Fields

        protected IDevice _valve;

        protected DispatcherTimer _timer;

        private ObservableCollection<ValvePropertiesModelItem> _valveProperties;

        private RefreshLimiter _limiter;

        private TimeSpan _lastRefreshDuration = new TimeSpan(0);

        #endregion Fields

        #region Constructor

        public ValvePropertiesModel()
        {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(10000);
            _timer.Tick += OnTimerTick;

            // The limiter is given 20000 ms: the 10000 ms timer interval plus 10000.
            _limiter = new RefreshLimiter(_timer.Interval.TotalMilliseconds + 10000);
        }

        #endregion Constructor

        #region Properties

        public ObservableCollection<ValvePropertiesModelItem> ValveProperties
        {
            get
            {
                if (_valveProperties == null)
                {
                    _valveProperties = new ObservableCollection<ValvePropertiesModelItem>();
                }

                return _valveProperties;
            }
        }

        protected IDevice Valve
        {
            get
            {
                return _valve;
            }

            set
            {
                _valve = value;
            }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// A device with null Properties leaves the list untouched. The list isn't cleared here, so
        /// callers clear it first, as SetDevice does.
        /// </summary>
        private void ReadFromInternal(IDevice valve)
        {
            if (valve.Properties == null)
                return;

            foreach (var device in valve.Properties)
            {
                // properties are added to observer list
                var item = new ValvePropertiesModelItem(device);
                ValveProperties.Add(item);
            }
        }

        /// <summary>
        /// Clear properties observer collection
        /// </summary>
        private void ClearProperties()
        {
            foreach (var property in ValveProperties)
            {
                property.Dispose();
            }

            ValveProperties.Clear();
        }

        /// <summary>
        /// Runs on the dispatcher thread and hands Valve.Refresh to the thread pool, so a slow
        /// device doesn't block the UI. The limiter's start and stop bracket the refresh, and
        /// _lastRefreshDuration records how long it took.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (Valve != null && !_limiter.IsRefreshing)
            {
                Task.Run(() =>
                {
                    var start = DateTime.Now;
                    lock (_limiter)
                    {
                        _limiter.StartRefresh();
                    }
                    Valve.Refresh();
                    lock (_limiter)
                    {
                        _limiter.StopRefresh();
                    }

                    _lastRefreshDuration = DateTime.Now - start;
                });
            }
            if (_limiter.OverdueCounter > 0)
            {
                string logData = String.Format("Duration: {0}", this._lastRefreshDuration);
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Old items are disposed before the device changes, so none from the previous valve
        /// remain. A null valve throws when ReadFromInternal reads Properties.
        /// </summary>
        public void SetDevice(IDevice valve)
        {
            ClearProperties();
            Valve = valve;
            ReadFromInternal(valve);
        }

        public void StartRefreshing()
        {
            if (Valve == null)
                return;

            _timer.Start();
            // Refreshes at once so data appears without waiting a full interval; this call doesn't
            // go through the limiter.
            Task.Run(() => Valve.Refresh());
        }

        public void StopRefreshing()
        {
            _timer.Stop();
        }

        #endregion Public Methods

        #region IDisposable Support

        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The timer is stopped before the handler is detached, so no further tick
                    // reaches OnTimerTick.
                    StopRefreshing();

                    _timer.Tick -= OnTimerTick;
                    _timer = null;

                    _limiter = null;

                    if (_valveProperties != null)
                    {
                        foreach (var property in _valveProperties)
                        {
                            property.Dispose();
                        }

                        _valveProperties.Clear();
                        _valveProperties = null;
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
