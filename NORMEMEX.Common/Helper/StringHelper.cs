using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace NORMEMEX.Common.Helper
{
    public static class StringHelper
    {
        private static readonly Regex __oEmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.Compiled);

        /// <summary>
        /// Builds "scheme://address" from an address as the user typed it: a leading http:// or
        /// https:// is dropped so the scheme given here wins, and with i_bTrimSlash trailing '/' are removed.
        /// </summary>
        public static string MakeUrl(string i_sScheme, string i_sAddress, bool i_bTrimSlash)
        {
            string sAddress = (i_sAddress ?? "").Trim();
            foreach (string sPrefix in new[] { "http://", "https://" })
            {
                if (sAddress.StartsWith(sPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    sAddress = sAddress.Substring(sPrefix.Length);
                    break;
                }
            }
            if (i_bTrimSlash)
            {
                sAddress = sAddress.TrimEnd('/');
            }
            return i_sScheme + "://" + sAddress;
        }

        /// <summary>UTF-8 text to base64 with '-' and '_' instead of '+' and '/'.</summary>
        public static string Base64EncodeWebSafe(string i_sText)
        {
            if (i_sText == null)
            {
                return "";
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(i_sText)).Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Inverse of Base64EncodeWebSafe. Accepts either alphabet, with or without '=' padding,
        /// and ignores whitespace. Returns null for null; throws FormatException for bad data.
        /// </summary>
        public static string Base64DecodeWebSafe(string i_sBase64)
        {
            if (i_sBase64 == null)
            {
                return null;
            }
            StringBuilder sbData = new StringBuilder(i_sBase64.Length + 3);
            foreach (char c in i_sBase64)
            {
                if (c == '-')
                {
                    sbData.Append('+');
                }
                else if (c == '_')
                {
                    sbData.Append('/');
                }
                else if (c != '=' && !char.IsWhiteSpace(c))
                {
                    sbData.Append(c);
                }
            }
            if (sbData.Length % 4 != 0)
            {
                sbData.Append('=', 4 - sbData.Length % 4);
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(sbData.ToString()));
        }

        /// <summary>Case-insensitive IndexOf; -1 when either string is null.</summary>
        public static int FindNoCase(string i_sText, string i_sKeyword)
        {
            if (i_sText == null || i_sKeyword == null)
            {
                return -1;
            }
            return i_sText.IndexOf(i_sKeyword, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when Decimal.Parse(i_sText) would succeed (current culture, as the callers parse).</summary>
        public static bool IsDecimal(string i_sText)
        {
            decimal dValue;
            return decimal.TryParse(i_sText, NumberStyles.Number, CultureInfo.CurrentCulture, out dValue);
        }

        /// <summary>True for a non-empty string of the digits 0-9 only.</summary>
        public static bool IsDigit(string i_sText)
        {
            if (string.IsNullOrEmpty(i_sText))
            {
                return false;
            }
            foreach (char c in i_sText)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Plain "local@domain.tld" check, no surrounding whitespace.</summary>
        public static bool IsEmailAddress(string i_sText)
        {
            return i_sText != null && __oEmailRegex.IsMatch(i_sText);
        }

        /// <summary>Splits on i_cSeparator and trims each part; null or blank input gives an empty array.</summary>
        public static string[] ParamsSplit(string i_sText, char i_cSeparator)
        {
            if (string.IsNullOrWhiteSpace(i_sText))
            {
                return new string[0];
            }
            string[] aParts = i_sText.Split(i_cSeparator);
            for (int i = 0; i < aParts.Length; i++)
            {
                aParts[i] = aParts[i].Trim();
            }
            return aParts;
        }

        public static DateTime ParseDateTime(string i_sText, DateTime i_dtDefault)
        {
            DateTime dtResult;
            if (DateTime.TryParse(i_sText, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dtResult)
                || DateTime.TryParse(i_sText, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dtResult))
            {
                return dtResult;
            }
            return i_dtDefault;
        }

        /// <summary>
        /// Parses "1234.56" (invariant, no group separators, as the site sends it) and otherwise
        /// falls back to the current culture (text boxes filled with ToString("F")).
        /// </summary>
        public static decimal ParseDecimal(string i_sText, decimal i_dDefault)
        {
            decimal dResult;
            if (decimal.TryParse(i_sText, NumberStyles.Float, CultureInfo.InvariantCulture, out dResult)
                || decimal.TryParse(i_sText, NumberStyles.Number, CultureInfo.CurrentCulture, out dResult))
            {
                return dResult;
            }
            return i_dDefault;
        }

        public static int ParseInt32(string i_sText, int i_iDefault)
        {
            int iResult;
            return int.TryParse(i_sText, NumberStyles.Integer, CultureInfo.InvariantCulture, out iResult) ? iResult : i_iDefault;
        }

        public static long ParseInt64(string i_sText, long i_lDefault)
        {
            long lResult;
            return long.TryParse(i_sText, NumberStyles.Integer, CultureInfo.InvariantCulture, out lResult) ? lResult : i_lDefault;
        }

        /// <summary>Replaces each i_aFind[i] with i_aReplace[i] (or "" when i_aReplace is shorter), in order.</summary>
        public static string Replace(string i_sText, string[] i_aFind, string[] i_aReplace)
        {
            if (i_sText == null || i_aFind == null)
            {
                return i_sText;
            }
            string sResult = i_sText;
            for (int i = 0; i < i_aFind.Length; i++)
            {
                if (!string.IsNullOrEmpty(i_aFind[i]))
                {
                    sResult = sResult.Replace(i_aFind[i], i_aReplace != null && i < i_aReplace.Length ? i_aReplace[i] ?? "" : "");
                }
            }
            return sResult;
        }
    }
}
