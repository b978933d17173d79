/*
 * Counts the whole units of a DateInterval between two System.DateTime values, keeping no state
 * between calls.
 */
using System;
using Microsoft.Win32;

namespace Interop.Runtime
{
    /// <summary>
    /// 日期操作类
    /// </summary>
    public class DateTime
    {
        public DateTime()
        {
        }

        /// <summary>
        /// 返回两个日期之间的时间差
        /// </summary>
        /// <param name="Interval">Second秒 Minute分钟 Hour小时 Day天 Week周 Month月 Year年</param>
        /// <param name="StartDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        public static long DateDiff(DateInterval Interval, System.DateTime StartDate, System.DateTime EndDate)
        {
            long lngDateDiffValue = 0;
            // The tick difference is negative when EndDate precedes StartDate, and then every case
            // returns zero or less. The Kind of the two values is not looked at.
            System.TimeSpan TS = new System.TimeSpan(EndDate.Ticks - StartDate.Ticks);

            switch (Interval)
            {
                case DateInterval.Second:
                    // The casts truncate toward zero, so 90 minutes gives 1 for Hour and -90
                    // minutes gives -1.
                    lngDateDiffValue = (long)TS.TotalSeconds;
                    break;
                case DateInterval.Minute:
                    lngDateDiffValue = (long)TS.TotalMinutes;
                    break;
                case DateInterval.Hour:
                    lngDateDiffValue = (long)TS.TotalHours;
                    break;
                case DateInterval.Day:
                    lngDateDiffValue = TS.Days;
                    break;
                case DateInterval.Week:
                    lngDateDiffValue = TS.Days / 7;
                    break;
                case DateInterval.Month:
                    // Month counts 30-day blocks and Quarter counts 90-day blocks, so 89 days
                    // gives 2 months and 0 quarters.
                    lngDateDiffValue = TS.Days / 30;
                    break;
                case DateInterval.Quarter:
                    lngDateDiffValue = TS.Days / 30 / 3;
                    break;
                case DateInterval.Year:
                    lngDateDiffValue = TS.Days / 365;
                    break;
            }
            return lngDateDiffValue;
        }
    }

    public class GCS
    {
        public GCS()
        {
        }
    }
}
