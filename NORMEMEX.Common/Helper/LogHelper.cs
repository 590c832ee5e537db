/*
 * Info, Warning and Error differ only in the level tag they pass to Write. Write builds one line
 * of the form "timestamp [LEVEL] message" and sends it to Trace, then appends it to the file. Each
 * sink has its own empty catch, so a Trace failure still lets the file write happen.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NORMEMEX.Common.Helper
{
    /// <summary>
    /// Writes timestamped lines to %LOCALAPPDATA%\NORMEMEX\desktop.log and to Trace. Never throws.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// The lock keeps directory creation and appends from separate threads in this process from
        /// interleaving in the file.
        /// </summary>
        private static readonly object __oLock = new object();

        public static void Info(string i_sMessage)
        {
            Write("INFO", i_sMessage);
        }

        public static void Warning(string i_sMessage)
        {
            Write("WARNING", i_sMessage);
        }

        public static void Error(string i_sMessage)
        {
            Write("ERROR", i_sMessage);
        }

        private static void Write(string i_sLevel, string i_sMessage)
        {
            string sLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + i_sLevel + "] " + i_sMessage;
            try
            {
                Trace.WriteLine(sLine);
            }
            catch (Exception)
            {
            }
            try
            {
                string sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NORMEMEX");
                lock (__oLock)
                {
                    // This runs on every write and does nothing when the folder already exists, so
                    // a missing or deleted folder is recreated.
                    Directory.CreateDirectory(sFolder);
                    File.AppendAllText(Path.Combine(sFolder, "desktop.log"), sLine + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
