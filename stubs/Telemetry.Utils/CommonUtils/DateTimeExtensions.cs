// Stand-in for the maker's date helpers.
using System;
using System.Collections.Generic;

namespace Telemetry.Utils.CommonUtils.Common
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Each day from the first date to the second, both included.
        /// </summary>
        public static IEnumerable<DateTime> GetDatesBetween(this DateTime start, DateTime end)
        {
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                yield return day;
            }
        }
    }
}
