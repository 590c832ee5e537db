/*
 * Stand-in for LumenWorks.Framework.IO.Csv.CsvReader, which no package registry here serves.
 * Only what the contact import calls: it reads the header record of a CSV file (quotes, escape
 * character, comment lines, trimming) and gives its field names and count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        All = UnquotedOnly | QuotedOnly
    }

    public enum ParseErrorAction
    {
        RaiseEvent = 0,
        AdvanceToNextLine = 1,
        ThrowException = 2
    }

    public enum MissingFieldAction
    {
        ParseError = 0,
        ReplaceByEmpty = 1,
        ReplaceByNull = 2
    }

    public class CsvReader : IDisposable
    {
        private readonly TextReader _oReader;
        private readonly bool _bHasHeaders;
        private readonly char _cDelimiter;
        private readonly char _cQuote;
        private readonly char _cEscape;
        private readonly char _cComment;
        private readonly ValueTrimmingOptions _eTrimming;
        private string[] _oFirstRecord;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions, int bufferSize)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            _oReader = reader;
            _bHasHeaders = hasHeaders;
            _cDelimiter = delimiter;
            _cQuote = quote;
            _cEscape = escape;
            _cComment = comment;
            _eTrimming = trimmingOptions;
        }

        public ParseErrorAction DefaultParseErrorAction { get; set; }

        public MissingFieldAction MissingFieldAction { get; set; }

        public int FieldCount
        {
            get { return ReadFirstRecord().Length; }
        }

        public string[] GetFieldHeaders()
        {
            return _bHasHeaders ? (string[])ReadFirstRecord().Clone() : new string[0];
        }

        public void Dispose()
        {
            _oReader.Dispose();
        }

        private string[] ReadFirstRecord()
        {
            if (_oFirstRecord != null)
                return _oFirstRecord;

            string sLine;
            do
            {
                sLine = _oReader.ReadLine();
            }
            while (sLine != null && (sLine.Trim() == "" || sLine[0] == _cComment));
            if (sLine == null)
                return _oFirstRecord = new string[0];

            List<string> oFields = new List<string>();
            StringBuilder sbField = new StringBuilder();
            bool bQuoted = false, bInQuotes = false;
            for (int i = 0; ; i++)
            {
                if (i == sLine.Length)
                {
                    if (!bInQuotes)
                        break;
                    string sNext = _oReader.ReadLine();
                    if (sNext == null)
                        break;
                    sbField.Append('\n');
                    sLine = sNext;
                    i = -1;
                    continue;
                }
                char c = sLine[i];
                if (bInQuotes)
                {
                    if ((c == _cEscape || c == _cQuote) && i + 1 < sLine.Length && sLine[i + 1] == _cQuote)
                    {
                        sbField.Append(_cQuote);
                        i++;
                    }
                    else if (c == _cQuote)
                        bInQuotes = false;
                    else
                        sbField.Append(c);
                }
                else if (c == _cQuote && sbField.ToString().Trim() == "")
                {
                    sbField.Clear();
                    bQuoted = bInQuotes = true;
                }
                else if (c == _cDelimiter)
                {
                    oFields.Add(Trim(sbField.ToString(), bQuoted));
                    sbField.Clear();
                    bQuoted = false;
                }
                else
                    sbField.Append(c);
            }
            oFields.Add(Trim(sbField.ToString(), bQuoted));
            return _oFirstRecord = oFields.ToArray();
        }

        private string Trim(string i_sValue, bool i_bQuoted)
        {
            ValueTrimmingOptions eWanted = i_bQuoted ? ValueTrimmingOptions.QuotedOnly : ValueTrimmingOptions.UnquotedOnly;
            return (_eTrimming & eWanted) != 0 ? i_sValue.Trim() : i_sValue;
        }
    }
}
