/*
 * Entry points for retrying: each wraps the delegate in a configuration set to one attempt with no
 * interval, which callers refine by chaining.
 */
using System;

namespace Dorrevia.MiniScada.Utilities
{
    public static class Retry
    {
        public static IRetryConfiguration Do(Action action )
        {
            return new ActionRetryConfiguration(action, 1,null);
        }

        public static IRetryConfiguration<TResult> Do<TResult>(Func<TResult> action)
        {
            return new FunctionRetryConfiguration<TResult>(action,1,null,null);
        }

    }
}
