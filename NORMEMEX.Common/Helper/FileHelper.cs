using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NORMEMEX.Common.Helper
{
    public static class FileHelper
    {
        /// <summary>
        /// Reads a UTF-8 CSV file (RFC 4180: quoted fields, doubled quotes, commas and line breaks
        /// inside quotes) and calls i_fRow for every row, header included; a blank line gives an
        /// empty list. Stops early when i_fRow returns true.
        /// </summary>
        public static void ReadCsv(string i_sPath, Func<List<string>, bool> i_fRow)
        {
            string sText = File.ReadAllText(i_sPath, Encoding.UTF8);
            List<string> oRow = new List<string>();
            StringBuilder sbField = new StringBuilder();
            bool bInQuotes = false;
            bool bRowStarted = false;
            int i = 0;
            while (i < sText.Length)
            {
                char c = sText[i++];
                if (bInQuotes)
                {
                    if (c != '"')
                    {
                        sbField.Append(c);
                    }
                    else if (i < sText.Length && sText[i] == '"')
                    {
                        sbField.Append('"');
                        i++;
                    }
                    else
                    {
                        bInQuotes = false;
                    }
                }
                else if (c == '"')
                {
                    bInQuotes = true;
                    bRowStarted = true;
                }
                else if (c == ',')
                {
                    oRow.Add(sbField.ToString());
                    sbField.Clear();
                    bRowStarted = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i < sText.Length && sText[i] == '\n')
                    {
                        i++;
                    }
                    if (bRowStarted)
                    {
                        oRow.Add(sbField.ToString());
                    }
                    if (i_fRow(oRow))
                    {
                        return;
                    }
                    oRow = new List<string>();
                    sbField.Clear();
                    bRowStarted = false;
                }
                else
                {
                    sbField.Append(c);
                    bRowStarted = true;
                }
            }
            if (bRowStarted)
            {
                oRow.Add(sbField.ToString());
                i_fRow(oRow);
            }
        }

        /// <summary>Writes the text as UTF-8 (with BOM, so spreadsheet programs detect it), replacing the file.</summary>
        public static void Write(string i_sPath, string i_sContent)
        {
            File.WriteAllText(i_sPath, i_sContent, Encoding.UTF8);
        }
    }
}
