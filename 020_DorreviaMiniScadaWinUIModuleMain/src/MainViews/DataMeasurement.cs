/*
 * Keeps a rolling window of timestamped values as an observable collection, optionally seeded at
 * construction with random values on evenly spaced timestamps. Helper rounds the current time to a
 * multiple of the period within its minute and steps backwards from there to build those seed
 * timestamps, oldest first. Add accepts only samples newer than the last one and then trims the
 * oldest entries until the count fits max.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Animation;

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    public class DataMeasurementHistory : ObservableCollection<DataMeasurement>
    {
        public DataMeasurementHistory(int max, int period, bool init)
        {
            // GetLast rounds using only the seconds within one minute, so periods above 60 are
            // rejected here.
            if(period > 60) throw new ArgumentException("Period must be smaller or equal than 60 seconds!");
            var s = new Random();
            if (init)
            {
                // The seed holds max ascending timestamps, each paired with a random value in [0,
                // 100).
                var measurement = Helper.GetLastArray(DateTime.Now, period, max);
                var dataMeasurement = measurement.Select(a => new DataMeasurement
                {
                    TimeStamp = a,
                    Value = s.NextDouble() * 100
                }).ToList();
                dataMeasurement.ForEach(a => this.Add(a));
            }
        }

        public bool Add(DateTime timeStamp, double value, int max = 20)
        {
            bool isChanged = false;
            if (this.Any())
            {
                // A timestamp equal to or older than the last one is dropped, and nothing changes.
                if (this.Last().TimeStamp < timeStamp)
                {
                    this.Add(new DataMeasurement
                   {
                       TimeStamp = timeStamp,
                       Value = value
                   });
                    isChanged = true;
                }
            }
            else
            {
                this.Add(new DataMeasurement
                {
                    TimeStamp = timeStamp,
                    Value = value
                });
                isChanged = true;
            }
            // Trimming uses this call's max, which defaults to 20 and is independent of the
            // constructor's max.
            while (this.Count > max)
            {
                this.RemoveAt(0);
                isChanged = true;
            }
            return isChanged;
        }

        public void ResetCollection()
        {
            this.Clear();
        }
    }

    public class DataMeasurement
    {
        public DateTime TimeStamp { get; set; }

        public Double Value { get; set; }
    }

    public static class Helper
    {
        /// <summary>
        /// Rounds a datetime to the nearest interval
        /// </summary>
        /// <param name="timeStamp">The datetime object to round</param>
        /// <param name="period">The period of the rounding</param>
        /// <returns>The rounded datetime</returns>
        public static DateTime GetLast(this DateTime timeStamp, int period)
        {
            var rest = timeStamp.Second % period;
            var past = timeStamp.Second / period;
            // Ties round down: at second 37 with period 15, rest 7 is not above 7, giving 30; at
            // second 38 it gives 45. A result of 60 rolls into the next minute.
            var vlast = rest > period / 2 ? past * period + period : past * period;
            var last = new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, 0);
            return last.AddSeconds(vlast);
        }

        public static DateTime[] GetLastArray(this DateTime timeStamp, int period, int max)
        {
            var actualLast = GetLast(timeStamp, period);
            var dtList = new List<DateTime>();
            for (var i = 0; i < max; i++)
            {
                // With actualLast 12:00:30, period 15 and max 3, this yields 12:00:30, 12:00:15
                // and 12:00:00, and the reverse makes them ascending.
                dtList.Add(actualLast.AddSeconds(-1 * i * period));
            }
            dtList.Reverse();
            return dtList.ToArray();
        }
    }
}
