using System;
using System.Linq;
using Dorrevia.MiniScada.WinUI.Module.Main.MainViews;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Tests
{
    /// <summary>
    /// The history behind the energy tab's sparklines.
    /// </summary>
    public class DataMeasurementHistoryTests
    {
        [Fact]
        public void Add_TakesOnlyNewerPointsAndKeepsTheLastMax()
        {
            var history = new DataMeasurementHistory(3, 5, false);
            var start = new DateTime(2024, 1, 1, 12, 0, 0);

            Assert.True(history.Add(start, 1, 3));
            Assert.False(history.Add(start, 2, 3));
            Assert.False(history.Add(start.AddSeconds(-5), 3, 3));
            for (int i = 1; i <= 3; i++)
            {
                Assert.True(history.Add(start.AddSeconds(5 * i), 10 + i, 3));
            }

            Assert.Equal(new double[] { 11, 12, 13 }, history.Select(m => m.Value).ToArray());
        }

        [Fact]
        public void GetLastArray_RoundsToThePeriodAndEndsAtTheRoundedTime()
        {
            DateTime[] times = new DateTime(2024, 1, 1, 12, 0, 33).GetLastArray(5, 3);

            Assert.Equal(new[] { new DateTime(2024, 1, 1, 12, 0, 25), new DateTime(2024, 1, 1, 12, 0, 30), new DateTime(2024, 1, 1, 12, 0, 35) }, times);
            Assert.Throws<ArgumentException>(() => new DataMeasurementHistory(3, 61, true));
        }
    }
}
