using System;
using System.Globalization;

namespace NORMEMEX.Common.Helper
{
    public static class DateHelper
    {
        /// <summary>
        /// Unix time in seconds as a local date and time for display (current culture). Text that
        /// is not a number is returned unchanged, null as "".
        /// </summary>
        public static string UnixTimeStampToDateTime(string i_sTimeStamp)
        {
            long lSeconds;
            if (i_sTimeStamp == null || !long.TryParse(i_sTimeStamp.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lSeconds))
            {
                return i_sTimeStamp ?? "";
            }
            try
            {
                return DateTimeOffset.FromUnixTimeSeconds(lSeconds).LocalDateTime.ToString();
            }
            catch (ArgumentOutOfRangeException)
            {
                return i_sTimeStamp;
            }
        }

        /// <summary>True when i_sDob is a real date written as MM/DD/YYYY (one-digit month and day allowed).</summary>
        public static bool ValidateDOB(string i_sDob)
        {
            DateTime dtDob;
            return i_sDob != null && DateTime.TryParseExact(i_sDob.Trim(), "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDob);
        }
    }
}
