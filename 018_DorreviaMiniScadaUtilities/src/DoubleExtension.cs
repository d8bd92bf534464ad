/*
 * A double counts as a value only when finite; NaN and both infinities return false.
 */
using System;

namespace Dorrevia.MiniScada.Utilities
{
    public static class DoubleExtension
    {
        public static bool HasValue(this double value)
        {
            return !Double.IsNaN(value) && !Double.IsInfinity(value);
        }

    }
}
