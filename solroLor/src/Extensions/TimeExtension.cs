/*
 * Converts a DateTime to counts since 1970-01-01, using the value as given with no time-zone
 * conversion, and tests how long ago a time was.
 */
using System;
using System.Security.Cryptography;

namespace solroLor.Extensions
{
    public static class TimeExtension
    {
        public static string GetTimestamp(this DateTime input)
        {
            TimeSpan ts = input - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Convert.ToInt64 rounds rather than truncates, so 1.6 ms after the epoch gives "2".
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }

        public static int DateTimeToStamp(this DateTime input)
        {
            TimeSpan ts = input - new DateTime(1970, 1, 1);
            // The cast truncates, so 1.9 seconds after the epoch gives 1.
            return (int)ts.TotalSeconds;
        }
        public static long DataHubTimeToStamp(this DateTime input)
        {
            TimeSpan ts = input - new DateTime(1970, 1, 1);
            return (long)ts.TotalSeconds;
        }

        public static bool IsTimeout(this DateTime input, double days)
        {
            var dateNow = DateTime.Now;
            var elapsedDays = (dateNow - input).TotalDays;
            // The test is strictly greater, so exactly 2 days elapsed with days = 2 is not a
            // timeout.
            if (elapsedDays > days)
            {
                return true;
            }
            return false;
        }


    }
}
