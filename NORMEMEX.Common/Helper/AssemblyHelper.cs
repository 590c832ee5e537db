using System;
using System.Diagnostics;
using System.Reflection;

namespace NORMEMEX.Common.Helper
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// File version of the entry assembly (or of this one when there is none), cut or padded
        /// with zeros to i_iParts components, e.g. "2.0.0" for 3.
        /// </summary>
        public static string GetBuildFileVersion(int i_iParts)
        {
            Assembly oAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string sVersion = null;
            try
            {
                sVersion = FileVersionInfo.GetVersionInfo(oAssembly.Location).FileVersion;
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrEmpty(sVersion))
            {
                sVersion = oAssembly.GetName().Version.ToString();
            }
            string[] aParts = sVersion.Split('.');
            string[] aResult = new string[Math.Max(i_iParts, 1)];
            for (int i = 0; i < aResult.Length; i++)
            {
                aResult[i] = i < aParts.Length ? aParts[i].Trim() : "0";
            }
            return string.Join(".", aResult);
        }

        /// <summary>
        /// Compares dotted versions component by component: &gt;0 when i_sVersionA is newer, 0 when
        /// equal, &lt;0 when older. Missing and non-numeric components count as 0.
        /// </summary>
        public static int CompareVersions(string i_sVersionA, string i_sVersionB)
        {
            string[] aA = (i_sVersionA ?? "").Trim().Split('.');
            string[] aB = (i_sVersionB ?? "").Trim().Split('.');
            for (int i = 0; i < Math.Max(aA.Length, aB.Length); i++)
            {
                int iResult = ParsePart(aA, i).CompareTo(ParsePart(aB, i));
                if (iResult != 0)
                {
                    return iResult;
                }
            }
            return 0;
        }

        private static long ParsePart(string[] i_aParts, int i_iIndex)
        {
            long lValue;
            return i_iIndex < i_aParts.Length && long.TryParse(i_aParts[i_iIndex].Trim(), out lValue) ? lValue : 0;
        }
    }
}
