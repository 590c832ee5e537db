using System;
using Microsoft.Win32;

namespace NORMEMEX.Common.Helper
{
    /// <summary>
    /// Per-user settings, stored as strings under HKEY_CURRENT_USER\Software\NORMEMEX\Desktop.
    /// Getters never return null; registry errors are logged, not thrown.
    /// </summary>
    public static class RegistryHelper
    {
        private const string KEY_PATH = @"Software\NORMEMEX\Desktop";

        public static string DesktopLogin
        {
            get { return GetUserKey("DesktopLogin", ""); }
            set { SetUserKey("DesktopLogin", value); }
        }

        public static string DesktopWebsiteAddress
        {
            get { return GetUserKey("DesktopWebsiteAddress", ""); }
            set { SetUserKey("DesktopWebsiteAddress", value); }
        }

        /// <summary>"1" turns the update check off.</summary>
        public static string DesktopUpdateCheckSkip
        {
            get { return GetUserKey("DesktopUpdateCheckSkip", ""); }
        }

        /// <summary>Date of the last update check as "yyyy/MM/dd"; "" when never checked.</summary>
        public static string DesktopUpdateCheckLastDate
        {
            get { return GetUserKey("DesktopUpdateCheckLastDate", ""); }
            set { SetUserKey("DesktopUpdateCheckLastDate", value); }
        }

        public static string DesktopUpdateCheckLastVersion
        {
            set { SetUserKey("DesktopUpdateCheckLastVersion", value); }
        }

        /// <summary>Stored as "1"/"0".</summary>
        public static bool DesktopPOSDisableProcessWarning
        {
            get { return GetUserKey("DesktopPOSDisableProcessWarning", "0") == "1"; }
            set { SetUserKey("DesktopPOSDisableProcessWarning", value ? "1" : "0"); }
        }

        /// <summary>Time of the last QuickBooks fetch (DateTime.ToString()); "" when never.</summary>
        public static string QuickbooksFetchLastDate
        {
            get { return GetUserKey("QuickbooksFetchLastDate", ""); }
            set { SetUserKey("QuickbooksFetchLastDate", value); }
        }

        /// <summary>The stored value of i_sName, or i_sDefault ("" if null) when it is not set or cannot be read.</summary>
        public static string GetUserKey(string i_sName, string i_sDefault)
        {
            try
            {
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(KEY_PATH))
                {
                    object oValue = oKey == null ? null : oKey.GetValue(i_sName);
                    if (oValue != null)
                    {
                        return oValue.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("RegistryHelper: could not read " + i_sName + ": " + ex.Message);
            }
            return i_sDefault ?? "";
        }

        /// <summary>Stores i_sValue (null as "") under i_sName, creating the key as needed.</summary>
        public static void SetUserKey(string i_sName, string i_sValue)
        {
            try
            {
                using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(KEY_PATH))
                {
                    oKey.SetValue(i_sName, i_sValue ?? "", RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("RegistryHelper: could not write " + i_sName + ": " + ex.Message);
            }
        }
    }
}
