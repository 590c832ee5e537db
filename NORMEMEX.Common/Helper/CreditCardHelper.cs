using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace NORMEMEX.Common.Helper
{
    public static class CreditCardHelper
    {
        /// <summary>A card as read from a swipe or typed in. ExpDate is MMYY.</summary>
        public class RawCardInfo
        {
            public string CardNo { get; set; } = "";
            public string CardType { get; set; } = "";
            public string ExpDate { get; set; } = "";
            public string FirstName { get; set; } = "";
            public string LastName { get; set; } = "";
            public bool Validate { get; set; }
        }

        // Track 1: %B<PAN>^<NAME>^<YYMM>...?   Track 2: ;<PAN>=<YYMM>...?
        private static readonly Regex __oTrack1 = new Regex(@"%B(\d{8,19})\^([^\^?]*)\^(\d{2})(\d{2})[^?]*\?");
        private static readonly Regex __oTrack2 = new Regex(@";(\d{8,19})=(\d{2})(\d{2})[^?]*\?");
        private static readonly byte[] __aKeySalt = Encoding.ASCII.GetBytes("NORMEMEX.Common.CreditCardHelper.v1");
        private const int KEY_ITERATIONS = 10000;
        private static readonly object __oKeyLock = new object();
        private static long __lCachedAccountId = long.MinValue;
        private static byte[] __aCachedKey;

        /// <summary>
        /// Parses the text a magnetic-stripe reader has typed so far. Returns null until it holds a
        /// complete track 1 (number, name, expiry) or track 2 (number, expiry). ExpDate comes back as MMYY.
        /// </summary>
        public static RawCardInfo ReadCardFromDevice(string i_sRaw)
        {
            if (string.IsNullOrEmpty(i_sRaw))
            {
                return null;
            }
            RawCardInfo oCard = new RawCardInfo();
            Match oMatch = __oTrack1.Match(i_sRaw);
            if (oMatch.Success)
            {
                string sName = oMatch.Groups[2].Value;
                int iSlash = sName.IndexOf('/');
                oCard.CardNo = oMatch.Groups[1].Value;
                oCard.LastName = (iSlash < 0 ? sName : sName.Substring(0, iSlash)).Trim();
                oCard.FirstName = (iSlash < 0 ? "" : sName.Substring(iSlash + 1)).Trim();
                oCard.ExpDate = oMatch.Groups[4].Value + oMatch.Groups[3].Value;
            }
            else
            {
                oMatch = __oTrack2.Match(i_sRaw);
                if (!oMatch.Success)
                {
                    return null;
                }
                oCard.CardNo = oMatch.Groups[1].Value;
                oCard.ExpDate = oMatch.Groups[3].Value + oMatch.Groups[2].Value;
            }
            oCard.CardType = DetectCreditCardType(oCard.CardNo, "");
            oCard.Validate = IsCreditCardValid(oCard.CardNo, oCard.CardType);
            return oCard;
        }

        /// <summary>
        /// Luhn check of the number (spaces and dashes ignored, 12 to 19 digits). When
        /// i_sCardType is not null, the detected type must also equal it (case-insensitive).
        /// </summary>
        public static bool IsCreditCardValid(string i_sCardNo, string i_sCardType = null)
        {
            string sDigits = CleanNumber(i_sCardNo);
            if (sDigits == null || sDigits.Length < 12 || sDigits.Length > 19)
            {
                return false;
            }
            int iSum = 0;
            for (int i = 0; i < sDigits.Length; i++)
            {
                int iDigit = sDigits[sDigits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                {
                    iDigit *= 2;
                    if (iDigit > 9)
                    {
                        iDigit -= 9;
                    }
                }
                iSum += iDigit;
            }
            if (iSum % 10 != 0)
            {
                return false;
            }
            return i_sCardType == null || string.Equals(DetectCreditCardType(sDigits, null), i_sCardType.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "visa", "mastercard", "amex", "discover" or "diners" from the number's prefix and
        /// length (spaces and dashes ignored); i_sDefault when none fits.
        /// </summary>
        public static string DetectCreditCardType(string i_sCardNo, string i_sDefault)
        {
            string sDigits = CleanNumber(i_sCardNo);
            if (sDigits == null || sDigits.Length < 12)
            {
                return i_sDefault;
            }
            int iLength = sDigits.Length;
            int iPrefix2 = int.Parse(sDigits.Substring(0, 2));
            int iPrefix3 = int.Parse(sDigits.Substring(0, 3));
            int iPrefix4 = int.Parse(sDigits.Substring(0, 4));
            int iPrefix6 = int.Parse(sDigits.Substring(0, 6));

            if (sDigits[0] == '4' && (iLength == 13 || iLength == 16 || iLength == 19))
            {
                return "visa";
            }
            if (((iPrefix2 >= 51 && iPrefix2 <= 55) || (iPrefix4 >= 2221 && iPrefix4 <= 2720)) && iLength == 16)
            {
                return "mastercard";
            }
            if ((iPrefix2 == 34 || iPrefix2 == 37) && iLength == 15)
            {
                return "amex";
            }
            if ((iPrefix4 == 6011 || iPrefix2 == 65 || (iPrefix3 >= 644 && iPrefix3 <= 649) || (iPrefix6 >= 622126 && iPrefix6 <= 622925))
                && iLength >= 16 && iLength <= 19)
            {
                return "discover";
            }
            if (((iPrefix3 >= 300 && iPrefix3 <= 305) || iPrefix4 == 3095 || iPrefix2 == 36 || iPrefix2 == 38 || iPrefix2 == 39)
                && iLength >= 14 && iLength <= 19)
            {
                return "diners";
            }
            return i_sDefault;
        }

        /// <summary>True when the MMYY date lies before the current month; malformed dates count as expired.</summary>
        public static bool HasCreditCardExpired(string i_sMMYY)
        {
            int iMonth, iYear;
            if (i_sMMYY == null || i_sMMYY.Trim().Length != 4
                || !int.TryParse(i_sMMYY.Trim().Substring(0, 2), NumberStyles.None, CultureInfo.InvariantCulture, out iMonth)
                || !int.TryParse(i_sMMYY.Trim().Substring(2, 2), NumberStyles.None, CultureInfo.InvariantCulture, out iYear)
                || iMonth < 1 || iMonth > 12)
            {
                return true;
            }
            DateTime dtNow = DateTime.Today;
            return (2000 + iYear) * 12 + iMonth < dtNow.Year * 12 + dtNow.Month;
        }

        /// <summary>
        /// AES-256 encryption with a key derived from the account id. The output is base64 of a
        /// random IV followed by the ciphertext; null or "" gives "".
        /// </summary>
        public static string DataEncrypt(string i_sPlain, long i_lAccountId)
        {
            if (string.IsNullOrEmpty(i_sPlain))
            {
                return "";
            }
            using (Aes oAes = Aes.Create())
            {
                oAes.Key = GetKey(i_lAccountId);
                oAes.GenerateIV();
                using (MemoryStream oOutput = new MemoryStream())
                {
                    oOutput.Write(oAes.IV, 0, oAes.IV.Length);
                    using (CryptoStream oCrypto = new CryptoStream(oOutput, oAes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] aPlain = Encoding.UTF8.GetBytes(i_sPlain);
                        oCrypto.Write(aPlain, 0, aPlain.Length);
                    }
                    return Convert.ToBase64String(oOutput.ToArray());
                }
            }
        }

        /// <summary>Reverses DataEncrypt; null or "" gives "". Throws on data not encrypted for this account.</summary>
        public static string DataDecrypt(string i_sCipher, long i_lAccountId)
        {
            if (string.IsNullOrEmpty(i_sCipher))
            {
                return "";
            }
            byte[] aData = Convert.FromBase64String(i_sCipher.Trim());
            using (Aes oAes = Aes.Create())
            {
                int iIvLength = oAes.BlockSize / 8;
                if (aData.Length <= iIvLength)
                {
                    throw new CryptographicException("Encrypted value is too short.");
                }
                byte[] aIv = new byte[iIvLength];
                Array.Copy(aData, aIv, iIvLength);
                oAes.Key = GetKey(i_lAccountId);
                oAes.IV = aIv;
                using (ICryptoTransform oDecryptor = oAes.CreateDecryptor())
                {
                    byte[] aPlain = oDecryptor.TransformFinalBlock(aData, iIvLength, aData.Length - iIvLength);
                    return Encoding.UTF8.GetString(aPlain);
                }
            }
        }

        /// <summary>Digits of the number with spaces and dashes removed; null when anything else is in it.</summary>
        private static string CleanNumber(string i_sCardNo)
        {
            if (i_sCardNo == null)
            {
                return null;
            }
            string sDigits = i_sCardNo.Replace(" ", "").Replace("-", "");
            return StringHelper.IsDigit(sDigits) ? sDigits : null;
        }

        /// <summary>PBKDF2 (SHA-256) key for an account; the last one is cached because lists decrypt many values per account.</summary>
        private static byte[] GetKey(long i_lAccountId)
        {
            lock (__oKeyLock)
            {
                if (__aCachedKey == null || __lCachedAccountId != i_lAccountId)
                {
                    using (Rfc2898DeriveBytes oDerive = new Rfc2898DeriveBytes(i_lAccountId.ToString(CultureInfo.InvariantCulture), __aKeySalt, KEY_ITERATIONS, HashAlgorithmName.SHA256))
                    {
                        __aCachedKey = oDerive.GetBytes(32);
                    }
                    __lCachedAccountId = i_lAccountId;
                }
                return (byte[])__aCachedKey.Clone();
            }
        }
    }
}
