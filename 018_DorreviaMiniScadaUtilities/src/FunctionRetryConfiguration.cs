using System;
using System.Collections.Generic;
using System.Threading;

namespace Dorrevia.MiniScada.Utilities
{
    /// <summary>
    /// Runs the function until it returns a result that meets the Until condition (any result when
    /// no condition is set) or the attempts run out. When the last attempt throws, every failure is
    /// thrown together in one AggregateException; otherwise the last result is returned, met or not.
    /// </summary>
    public class FunctionRetryConfiguration<TResult> : IRetryConfiguration<TResult>, IRetryResult<TResult>
    {
        private readonly Func<TResult> _action;
        private readonly int? _times;
        private readonly TimeSpan? _interval;
        private readonly Func<TResult, bool> _condition;
        private readonly List<Exception> _exceptions;

        public FunctionRetryConfiguration(Func<TResult> action, int? times, TimeSpan? interval, Func<TResult, bool> condition)
        {
            _action = action;
            _times = times;
            _interval = interval;
            _condition = condition;
            _exceptions = new List<Exception>();
        }

        public TResult Execute()
        {
            return Execute(_action, _times, _interval);
        }

        private TResult Execute(Func<TResult> action, int? times, TimeSpan? interval)
        {
            while (true)
            {
                bool failed = false;
                TResult result = default(TResult);
                try
                {
                    result = action();
                    if (_condition == null || _condition(result))
                        return result;
                }
                catch (Exception e)
                {
                    failed = true;
                    _exceptions.Add(e);
                }

                // times counts the remaining attempts including this one, as in ActionRetryConfiguration.
                if (times.HasValue && times.Value <= 1)
                {
                    if (failed)
                        throw new AggregateException(_exceptions);
                    return result;
                }

                if (interval.HasValue)
                    Thread.Sleep(interval.Value);

                times = times - 1;
            }
        }

        /// <summary>
        /// Returns a new configuration and leaves this one unchanged.
        /// </summary>
        public IRetryConfiguration<TResult> Times(int times)
        {
            return new FunctionRetryConfiguration<TResult>(_action, times, _interval, _condition);
        }

        public IRetryConfiguration<TResult> Interval(TimeSpan interval)
        {
            return new FunctionRetryConfiguration<TResult>(_action, _times, interval, _condition);
        }

        public IRetryConfiguration<TResult> Until(Func<TResult, bool> condition)
        {
            return new FunctionRetryConfiguration<TResult>(_action, _times, _interval, condition);
        }
    }
}
