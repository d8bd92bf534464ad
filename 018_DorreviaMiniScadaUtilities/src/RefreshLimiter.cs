/*
 * Tracks whether a refresh is running, treats any refresh older than MaxExecTime milliseconds as
 * finished, and counts such overruns.
 */
using System;

namespace Dorrevia.MiniScada.Utilities
{
    public class RefreshLimiter
    {
        private DateTime _started = DateTime.Now;
        private bool _isRefreshing;
        private double _maxExecTime = 3000;
        private long _overdueCounter;
        public bool IsRefreshing
        {
            get
            {
                // Reading this property has a side effect. With 3000 ms, a refresh started 3.5 s
                // ago is marked stopped and counted once; later reads see false and do not count
                // again.
                if (DateTime.Now > _started.AddMilliseconds(_maxExecTime) && _isRefreshing)
                {
                    _isRefreshing = false;
                    _overdueCounter++;
                }
                return _isRefreshing;
            }
        }

        public double MaxExecTime
        {
            //interval that should not be exceeded during refreshment while drawing and scanning
            get { return _maxExecTime; }
            set
            {
                // Values below 100 are raised to 100, so 50 becomes 100 ms.
                _maxExecTime = value > 100 ? value : 100;
            }
        } 

        public long OverdueCounter
        {
            //How many times has the refreshing been longer than max execution time
            get { return _overdueCounter; }
        }

        public void StartRefresh()
        {
            _started = DateTime.Now;
            _isRefreshing = true;
        }

        public void StopRefresh()
        {
            _isRefreshing = false;
        }

        public RefreshLimiter(double maxExecTime)
        {
            MaxExecTime = maxExecTime;
        }
    }
}
