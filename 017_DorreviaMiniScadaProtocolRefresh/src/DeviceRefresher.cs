/*
 * Keeps a queue of devices and refreshes them one at a time, in turn, on a background task. On
 * each pass the device at the head is taken off, OnDeviceRefresh is raised with its id, the device
 * is asked to refresh its alarms, and it is put back at the tail. With three devices and the
 * default 1000 ms pause, each device comes round about every three seconds. Constructing the
 * refresher starts the loop at once, StopRefresh cancels it, and Dispose also disposes the queued
 * devices.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.Refresher
{
    public class DeviceRefresher:IDisposable
    {
        private CancellationTokenSource cancel;
        private object refreshLock = new object();
        private ConcurrentQueue<IDevice> devices = new ConcurrentQueue<IDevice>();
        /// <summary>
        /// Pause in milliseconds after each single-device refresh.
        /// </summary>
        private uint sleep;
        #region constructor , ctor ,dispose etc.
        public DeviceRefresher()
        {
            sleep = 1000;
            StartRefresh();
        }
        public DeviceRefresher(uint sleepTimeMs)
        {
            sleep = sleepTimeMs;
            StartRefresh();
        }
        ~DeviceRefresher() => Dispose(false);
        #endregion
        public EventHandler<DeviceRefreshEventArgs> OnDeviceRefresh { get; set; }

        private bool disposedValue = false;

        /// <summary>
        /// Moves exactly one device from head to tail. An exception from the event handler or from
        /// RefreshAlarms is logged and the device is still requeued, so one failing device stays in
        /// the rotation.
        /// </summary>
        private void RefreshDevice()
        {
            lock (devices)
            {
                if (devices == null || devices.Count == 0) return;
                IDevice device;
                if (devices.TryDequeue(out device))
                {
                    try
                    {
                        OnDeviceRefresh?.Invoke(this, new DeviceRefreshEventArgs(device.Id));
                        if (device.RefreshAlarms())
                        { } //refresh alarms
                    }
                    catch (Exception ex)
                    {
                        Logger.ToLog(ex);
                    }
                    devices.Enqueue(device);
                }
            }
        }

        private void BackgroundRefresh(CancellationToken ct)
        {
            try
            {
                // Cancellation is checked only between iterations, so stopping can take up to one
                // full sleep: 2000 ms when the queue is empty, otherwise the configured pause.
                while (!ct.IsCancellationRequested)
                {
                    lock (refreshLock)
                    {
                    }
                    if (devices == null||devices.Count==0)
                    {
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        // Locks are reentrant for the same thread, so the lock that RefreshDevice
                        // takes on this same queue does not block here.
                        lock (devices)
                        {
                            RefreshDevice();
                        }
                        Thread.Sleep((int)sleep);
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.ToLog(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the device at the tail, so it is refreshed after every device already queued.
        /// </summary>
        public void AddDevice(IDevice device)
        {
            lock (devices)
            {
                var existing = devices.Where(x => x.Compare(device)).FirstOrDefault();
                if (existing != null)
                {
                }
                devices.Enqueue(device);
            }
        }

        /// <summary>
        /// Runs the loop on a thread-pool task with a fresh token source.
        /// </summary>
        public void StartRefresh()
        {
            cancel = new CancellationTokenSource();
            Task.Run(() =>
            {
                try
                {
                    BackgroundRefresh(cancel.Token);
                }
                catch (Exception ex)
                {
                    string exception = "Exception! Message: " + ex.Message;
                }
            }, cancel.Token);
        }

        /// <summary>
        /// Dispose calls this before draining the queue.
        /// </summary>
        public void StopRefresh()
        {
            cancel.Cancel();
        }

        /// <summary>
        /// Swaps in a new empty queue atomically. Devices in the old queue are dropped without
        /// being disposed.
        /// </summary>
        public void Clear()
        {
            var emptyQueue = new ConcurrentQueue<IDevice>();
            lock (devices)
            {
                _ = Interlocked.Exchange(ref devices, emptyQueue);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    StopRefresh();
                    // Drains the queue, disposing each device.
                    while (devices.TryDequeue(out var device))
                    {
                        device.Dispose();
                        device = null;
                    }
                    cancel.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    public class DeviceRefreshEventArgs : EventArgs
    {
        int deviceId;
        DateTime now;
        public int DeviceId
        {
            get
            {
                return this.deviceId;
            }
        }

        public DateTime RefreshStart
        {
            get
            {
                return this.now;
            }
        }

        /// <summary>
        /// RefreshStart records local time when the args are built, which RefreshDevice does just
        /// before calling RefreshAlarms.
        /// </summary>
        public DeviceRefreshEventArgs(int id)
        {
            deviceId = id;
            now = DateTime.Now;
        }
    }
}
