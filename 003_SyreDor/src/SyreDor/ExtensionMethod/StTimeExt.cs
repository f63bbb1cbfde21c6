using System;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;

namespace SyreDor.ExtensionMethod
{
    /// <summary>
    /// StTime extensions
    /// </summary>
    public static class StTimeExt
    {
        /// <summary>
        /// Returns AQ formated value.
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>Formated string</returns>
        public static string AQFormated(this StTime value)
        {
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // The format string comes from the current meet's precision. A null provider means the
            // current culture formats the value.
            return value.ToString(ctx.GetPrecisionString(), null);
        }

        /// <summary>
        /// Returns AQ formated value.
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>Formated string</returns>
        public static string AQDeltaFormated(this StTime value)
        {
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // Trim removes any leading or trailing whitespace the delta format leaves.
            return value.ToString(ctx.GetDeltaPrecisionString(), null).Trim();
        }

        /// <summary>
        /// Format the string in the correct state for the Storer/Catcher.
        /// </summary>
        /// <returns>The currently saved value if the new one cannot be saved; the new one otherwise.</returns>
        public static StTime FormatMyTimeString(this StTime value, string unformatedString)
        {
            string timeString = unformatedString;
            string error = "";
            string sign = "";
            // Only leading and trailing '_' and '+' are removed. A '-' anywhere makes the time
            // negative.
            timeString = timeString.Trim('_');
            timeString = timeString.Trim('+');
            if (timeString.Contains("-"))
            {
                sign = "-";
                timeString = timeString.Trim('-');
            }

            // Input with no '.' or ':' is read as raw digits that fill hh mm ss and four
            // fractional places.
            if (timeString.IndexOfAny(new[] { '.', ':' }) == -1)
            {
                string prec = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Precision;
                // The suffix widens the typed fraction to four digits. For any other precision,
                // the digits are taken as they stand.
                switch (prec)
                {
                    case "1/1000":
                        timeString += "0";
                        break;
                    case "1/100":
                        timeString += "00";
                        break;
                    case "1/10":
                        timeString += "000";
                        break;
                }
                // At 1/100, "12345" becomes "1234500", then "0001234500", which gives
                // "00:01:23.4500". Empty input gives all zeros. With more than ten digits, only
                // the first ten are used.
                timeString = timeString.PadLeft(10, '0'); // Left pad with 0 up to 10 characters
                string numbersOnlyText = string.Format("{4}{0}:{1}:{2}.{3}", timeString.Substring(0, 2), timeString.Substring(2, 2), timeString.Substring(4, 2), timeString.Substring(6, 4), sign);
                StTime time = new StTime(value.Precision);
                return time.FromString(numbersOnlyText, error) ? time : value;
            }
            {
                StTime time = new StTime(value.Precision);
                return time.FromString(sign + timeString, error) ? time : value;
            }
        }
    }
}
