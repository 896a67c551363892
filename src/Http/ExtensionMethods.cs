/*
 * String helpers for dictionaries, ISO date text and time spans.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zalvevex.Http
{
    public static class ExtensionMethods
    {
        public static string Print(this Dictionary<string, object> dict)
        {
            if (dict == null || dict.Count == 0)
            {
                return "Empty dictionary";
            }

            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in dict)
            {
                // Every pair, including the last, ends with "; ".
                sb.AppendFormat("{0}: {1}; ", pair.Key, pair.Value);
            }

            return sb.ToString();
        }

        public static DateTime IsoStrToDateTime(this string isoString)
        {
            // DateTime.Parse uses the current culture's rules and throws FormatException on text
            // it can't read.
            return DateTime.Parse(isoString);
        }

        /// <summary>
        /// Builds a short duration from at most significantDigits units, largest first. Days are
        /// written whenever they are positive. Each smaller unit is written once a larger one has
        /// been, even at zero. For example, 1 day 0 hours 3 minutes with 2 gives "1d0h", and
        /// 0:03:07 with 2 gives "3m07s".
        /// </summary>
        public static string ToFormattedString(this TimeSpan ts, int significantDigits, string daysFormat = "{0}d", string hoursFormat = "{0}h", string minutesFormat = "{0}m", string secondsFormat = "{0:00}s")
        {
            int numCumulativeDigits = 0;
            StringBuilder sb = new StringBuilder();

            if (ts.Days > 0)
            {
                sb.Append(string.Format(daysFormat, ts.Days));
                numCumulativeDigits++;
            }

            if (numCumulativeDigits < significantDigits)
            {
                if (numCumulativeDigits > 0 || ts.Hours > 0)
                {
                    sb.Append(string.Format(hoursFormat, ts.Hours));
                    numCumulativeDigits++;
                }
            }

            if (numCumulativeDigits < significantDigits)
            {
                if (numCumulativeDigits > 0 || ts.Minutes > 0)
                {
                    sb.Append(string.Format(minutesFormat, ts.Minutes));
                    numCumulativeDigits++;
                }
            } 
            
            if (numCumulativeDigits < significantDigits)
            {
                if (numCumulativeDigits > 0 || ts.Seconds > 0)
                {
                    sb.Append(string.Format(secondsFormat, ts.Seconds));
                    numCumulativeDigits++;
                }
            }

            // This is reached with nothing written when there are no positive days, hours, minutes
            // or seconds, such as a span under one second. It is also reached when
            // significantDigits is zero or less and there are no days. The output is then one
            // second, "01s" in the default format.
            if (sb.Length == 0)
            {
                sb.Append(string.Format(secondsFormat, 1));
            }

            return sb.ToString();
        }
    }
}
