/*
 * The given name is normalized, then compared with the name of every running process;
 * Process.ProcessName carries no ".exe". Any failure to list processes is logged and gives false,
 * the same answer as "not running".
 */
using System;
using System.Diagnostics;

namespace NORMEMEX.Common.Helper
{
    public static class ProcessHelper
    {
        /// <summary>True when a process with this executable name runs (".exe" optional, case-insensitive).</summary>
        public static bool IsRunning(string i_sExeName)
        {
            if (string.IsNullOrWhiteSpace(i_sExeName))
            {
                return false;
            }
            string sName = i_sExeName.Trim();
            if (sName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                // For example, " POS.EXE " is trimmed and becomes "POS".
                sName = sName.Substring(0, sName.Length - 4);
            }
            bool bFound = false;
            try
            {
                foreach (Process oProcess in Process.GetProcesses())
                {
                    // Reading ProcessName can throw, for example for a process that has already
                    // exited. That entry is skipped and the scan continues.
                    try
                    {
                        // The loop does not break on a match, so every Process object still gets
                        // disposed.
                        bFound = bFound || string.Equals(oProcess.ProcessName, sName, StringComparison.OrdinalIgnoreCase);
                    }
                    catch (Exception)
                    {
                    }
                    oProcess.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("ProcessHelper: could not list processes: " + ex.Message);
            }
            return bFound;
        }
    }
}
