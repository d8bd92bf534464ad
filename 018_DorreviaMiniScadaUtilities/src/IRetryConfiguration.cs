using System;

namespace Dorrevia.MiniScada.Utilities
{
    /// <summary>
    /// Fluent retry settings; ActionRetryConfiguration returns a new instance for each call.
    /// </summary>
    public interface IRetryConfiguration
    {
        IRetryConfiguration Times(int times);
        IRetryConfiguration Interval(TimeSpan interval);
    }
}
