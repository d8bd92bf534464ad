/*
 * Runs an action with retries. A configuration holds the action, an optional attempt count and an
 * optional pause. Times and Interval each return a new configuration and leave this one unchanged,
 * so calls can be chained. Execute retries until the action returns normally or the count runs
 * out, then throws every collected exception in one AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dorrevia.MiniScada.Utilities
{
    public class ActionRetryConfiguration : IRetryConfiguration, IRetryResult
    {
        private readonly Action _action;
        private readonly int? _times;
        private readonly TimeSpan? _interval;
        /// <summary>
        /// Failures from each attempt of this instance, in order; an instance made by Times or
        /// Interval starts with an empty list.
        /// </summary>
        private readonly List<Exception> _exceptions;

        public ActionRetryConfiguration(Action action, int? times, TimeSpan? interval)
        {
            _action = action;
            _times = times;
            _interval = interval;
            _exceptions = new List<Exception>();
        }

        public void Execute()
        {
            Execute(_action, _times, _interval);
        }

        private void Execute(Action action, int? times, TimeSpan? interval)
        {
            while (true)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception e)
                {
                    _exceptions.Add(e);
                }

                // Trace for Times(3): failures move times from 3 to 2 to 1, and the third failure
                // throws with three inner exceptions. Times(0) throws after one failure, and with
                // no count the loop repeats until the action succeeds.
                if (times.HasValue && times.Value <= 1)
                {
                    if (_exceptions.Count > 0)
                        throw new AggregateException(_exceptions);
                    return;
                }
                else
                {
                    if (interval.HasValue)
                        Thread.Sleep(interval.Value);

                    times = times - 1;
                }
            }
        }

        public IRetryConfiguration Times(int times)
        {
            return new ActionRetryConfiguration(_action, times, _interval);
        }

        public IRetryConfiguration Interval(TimeSpan interval)
        {
            return new ActionRetryConfiguration(_action, _times, interval);
        }

    }
}
