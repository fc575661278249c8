// Stand-in for the product library namespace Common: Util (called by the web app; written from its callers).
using System;
using System.Globalization;

namespace Common
{
    public static class Util
    {
        /// <summary>Formats a date and time (UTC shown as local time) in the user's 12- or 24-hour preference.</summary>
        public static string GetPreferredDateTime(DateTime dateTime, PreferenceValue timeFormat)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                dateTime = dateTime.ToLocalTime();
            }
            string format = timeFormat == PreferenceValue.TwentyFourHour ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd hh:mm:ss tt";
            return dateTime.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
