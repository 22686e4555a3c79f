/*
 * Extension methods that turn objects into JSON text and back with Newtonsoft.Json, give a
 * DateTime as Unix milliseconds and read text as an int; ToJson forwards to ToJsonString.
 */
using System;
using Newtonsoft.Json;

namespace solroLor
{
    public static class JsonExtension
    {
        public static string ToJsonString(this object input)
        {
            return JsonConvert.SerializeObject(input);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as Java's System.currentTimeMillis.
        /// </summary>
        public static long JavaTimeStamp(this DateTime input)
        {
            // A Utc DateTime is taken as is, while Local or Unspecified kinds are read as local
            // time and shifted by the machine's offset.
            return new DateTimeOffset(input).ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The number the text holds, or 0 when it holds none.
        /// </summary>
        public static int AsInt(this string input)
        {
            int value;
            // Null, empty, non-numeric or out-of-range text all give 0, so "12a" gives 0.
            return int.TryParse(input, out value) ? value : 0;
        }
    }
}

namespace solroLor.zgString
{
    public static class JsonString
    {
        public static T FromJson<T>(this string input)
        {
            return JsonConvert.DeserializeObject<T>(input);
        }

        public static string ToJson(this object input)
        {
            return input.ToJsonString();
        }
    }
}
