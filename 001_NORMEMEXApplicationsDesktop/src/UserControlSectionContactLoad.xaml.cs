/*
 * Uploads a user-chosen CSV of contacts to the CRM in batches from a background thread, so the
 * window stays responsive. UploadContacts reads the header row once, then FileHelper.ReadCsv hands
 * each row to ProcessCscRow, which buffers rows in the static _document and posts an XML
 * ContactList every 150 rows. Whatever remains at the end is posted by the same XML-building
 * steps. Card columns are encrypted with the session account ID before they go into the XML.
 * Status text and the button caption change only through Dispatcher.BeginInvoke, and the
 * Upload/Cancel button starts or aborts the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Data;
using System.Threading;
using NORMEMEX.Common.Helper;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Linq;
using LumenWorks.Framework.IO.Csv;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionContactLoad.xaml
    /// </summary>
    public partial class UserControlSectionContactLoad : Window
    {
        /// <summary>
        /// Batch size: rows are posted once this many are buffered, and _counter advances by this
        /// amount per batch.
        /// </summary>
        private const int MAXROWCOUNT = 150;
        public delegate void UpdateButton();
        public delegate void UpdateText(string i_sText);
        /// <summary>
        /// Worker running UploadContacts; null before the first upload and after a click aborts it.
        /// </summary>
        Thread _oUpdateThread;
        public string _sFileName = "";
        public bool _bIsFinished = true;
        /// <summary>
        /// Rows waiting to be posted, and the running total below. Both are static, so every
        /// instance of this window shares them, and UploadContacts resets them at its start.
        /// </summary>
        private static List<List<string>> _document = new List<List<string>>();
        /// <summary>
        /// Column names from the CSV header. Field i of each row is written under header i, so a
        /// row shorter than this list throws when indexed.
        /// </summary>
        private List<string> oHeaderList = new List<string>();
        private static long _counter = 0;
        private StringBuilder sbContactInfo = new StringBuilder();
        /// <summary>
        /// True until the first buffered row has been skipped. It is reset only in UploadContacts,
        /// so exactly one row per upload is left out of the XML.
        /// </summary>
        private bool bFirst = true;

        public UserControlSectionContactLoad()
        {
            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            // An upload still running stops with the window, as Cancel stops it.
            if (_oUpdateThread != null)
            {
                try
                {
                    _oUpdateThread.Abort();
                }
                catch { }
            }
            base.OnClosed(e);
        }

        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".csv";
            ofd.Filter = "Text documents (.csv)|*.csv";
            // ShowDialog returns a nullable bool, so only an explicit true counts as a chosen
            // file; closing the dialog keeps the previous path.
            var bResult = ofd.ShowDialog();
            if (bResult == true) // Test result.
            {
                _sFileName = ofd.FileName;
                tb_FileLocation.Text = _sFileName;
            }
        }

        private void btn_upload_Click(object sender, RoutedEventArgs e)
        {
            // Any running upload is aborted first, whichever way the caption then sends the click.
            if (_oUpdateThread != null)
            {
                try
                {
                    _oUpdateThread.Abort();
                    _oUpdateThread = null;
                }
                catch { }
            }
            // A Cancel caption means an upload was running: the click only stops it and restores
            // the caption.
            if (btn_upload.Content.ToString() == "Cancel")
            {
                btn_upload.Content = "Upload";
                try
                {
                    _oUpdateThread.Abort();
                    _oUpdateThread = null;
                }
                catch { }
            }
            else
            {
                // The caption flips before the thread starts; the worker sets it back to Upload
                // through UpdateButtonText when it finishes or fails.
                btn_upload.Content = "Cancel";
                _oUpdateThread = new Thread(UploadContacts);
                _oUpdateThread.Start();
            }
        }

        private void UpdateStatus(string i_sText)
        {
            // Called from the worker thread. WPF controls may only be touched on their dispatcher
            // thread, so the change is queued there without waiting.
            Dispatcher.BeginInvoke(new UpdateText(UpdateStatusSync), new object[] { i_sText });
        }

        private void UpdateStatusSync(string i_sText)
        {
            tb_status.Text = i_sText;
        }

        private void UpdateButtonText()
        {
            Dispatcher.BeginInvoke(new UpdateButton(UpdateButtonSync), null);
        }

        private void UpdateButtonSync()
        {
            btn_upload.Content = "Upload";
        }
        /// <summary>
        /// Row callback for FileHelper.ReadCsv: empty rows are dropped, and reaching MAXROWCOUNT
        /// buffered rows turns the buffer into one posted batch. Trace: _counter starts at -1 and
        /// the first buffered row is skipped, so the first batch posts 149 contacts and leaves
        /// _counter at 149. Each later batch posts 150 and adds 150. Always returns false.
        /// </summary>
        public bool ProcessCscRow(List<string> i_oRow)
        {
            if (i_oRow.Count > 0)
            {
                _document.Add(i_oRow);
            }
            if (_document.Count >= UserControlSectionContactLoad.MAXROWCOUNT)
            {
                StringBuilder sbUploadList = new StringBuilder();
                sbUploadList.AppendLine("<ContactList>");
                foreach (var row in _document)
                {
                    if (bFirst)
                    {
                        bFirst = false;
                        continue;
                    }
                    sbUploadList.AppendLine("<Contact>");
                    for (int i = 0; i < oHeaderList.Count; i++)
                    {
                        var sOrigHeader = oHeaderList[i];
                        // Spaces, hyphens and parentheses are removed from the header to form the
                        // element name, e.g. "Card Number" becomes CardNumber, which is what the
                        // card check below matches.
                        var sHeader = StringHelper.Replace(sOrigHeader, new string[] { "-", "(", ")", " " }, new string[] { "", "", "", "" });
                        var sValue = row[i];
                        if (sHeader == "CardNumber" || sHeader == "CardType" || sHeader == "CardExpiration")
                        {
                            if (Session.Instance.AccountID > 0)
                            {
                                sValue = CreditCardHelper.DataEncrypt(sValue, Session.Instance.AccountID);
                            }
                            else
                            {
                                // With no account ID yet, one is fetched. If it is still not
                                // positive, this column is left out of the contact rather than
                                // written unencrypted.
                                string sError = "";
                                ConnectionBOL.CRMGetAccountID(out sError);
                                if (Session.Instance.AccountID <= 0)
                                    continue;
                                sValue = CreditCardHelper.DataEncrypt(sValue, Session.Instance.AccountID);
                            }
                        }
                        // A value containing ]]> is split across two CDATA sections, e.g. a]]>b is
                        // written as <![CDATA[a]]]]><![CDATA[>b]]>, so the section cannot close
                        // early.
                        sbUploadList.AppendLine("<" + sHeader + ">" + "<![CDATA[" + sValue.Replace("]]>", "]]]]><![CDATA[>") + "]]>" + "</" + sHeader + ">");
                    }
                    sbUploadList.AppendLine("</Contact>");
                }
                sbUploadList.AppendLine("</ContactList>");
                ConnectionBOL.CRMPostContact(sbUploadList.ToString());
                _counter += MAXROWCOUNT;
                UpdateStatus("Uploading contacts please be patient: " + _counter + " contacts uploaded ");
                sbContactInfo.Clear();
                sbUploadList.Clear();
                // A fresh list replaces the posted batch before the next row arrives.
                _document = new List<List<string>>();
            }
            return false;
        }

        /// <summary>
        /// Worker-thread entry point. It runs the whole upload and ends by posting the final status
        /// and restoring the button caption, on success or error.
        /// </summary>
        public void UploadContacts()
        {
            _counter = -1; // the CSV header row is counted out once
            bFirst = true;
            _document = new List<List<string>>();
            try
            {
                UpdateStatus("Started uploading... reading file...");
                // This reader only collects the header names (the second argument true makes the
                // first record the headers). It is disposed before FileHelper.ReadCsv reads the
                // rows a second time.
                using (CsvReader oCsvFile = new CsvReader(new StreamReader(_sFileName), true, ',', '\"', '\\', '`', ValueTrimmingOptions.All, 1024))
                {
                    oCsvFile.DefaultParseErrorAction = ParseErrorAction.AdvanceToNextLine;
                    oCsvFile.MissingFieldAction = MissingFieldAction.ParseError;
                    int iFieldCount = oCsvFile.FieldCount;
                    string[] oHeaders = oCsvFile.GetFieldHeaders();
                    oHeaderList = oHeaders.ToList();
                }
                FileHelper.ReadCsv(_sFileName, this.ProcessCscRow);
                // Posts a remainder of fewer than 150 rows with the same steps as ProcessCscRow.
                // If no batch was posted yet, bFirst is still true and the first row is skipped
                // here instead.
                if (_document.Count > 0)
                {
                    StringBuilder sbUploadList = new StringBuilder();
                    sbUploadList.AppendLine("<ContactList>");
                    foreach (var row in _document)
                    {
                        if (bFirst)
                        {
                            bFirst = false;
                            continue;
                        }
                        sbUploadList.AppendLine("<Contact>");
                        for (int i = 0; i < oHeaderList.Count; i++)
                        {
                            var sOrigHeader = oHeaderList[i];
                            var sHeader = StringHelper.Replace(sOrigHeader, new string[] { "-", "(", ")", " " }, new string[] { "", "", "", "" });
                            var sValue = row[i];
                            if (sHeader == "CardNumber" || sHeader == "CardType" || sHeader == "CardExpiration")
                            {
                                if (Session.Instance.AccountID > 0)
                                {
                                    sValue = CreditCardHelper.DataEncrypt(sValue, Session.Instance.AccountID);
                                }
                                else
                                {
                                    string sError = "";
                                    ConnectionBOL.CRMGetAccountID(out sError);
                                    if (Session.Instance.AccountID <= 0)
                                        continue;
                                    sValue = CreditCardHelper.DataEncrypt(sValue, Session.Instance.AccountID);
                                }
                            }
                            sbUploadList.AppendLine("<" + sHeader + ">" + "<![CDATA[" + sValue.Replace("]]>", "]]]]><![CDATA[>") + "]]>" + "</" + sHeader + ">");
                        }
                        sbUploadList.AppendLine("</Contact>");
                    }
                    sbUploadList.AppendLine("</ContactList>");
                    ConnectionBOL.CRMPostContact(sbUploadList.ToString());
                }
                // Trace: 320 rows handed to ProcessCscRow give two batches (_counter 299) and 20
                // left over, reported as 319.
                long iTotalContact = _counter + _document.Count;
                UpdateStatus("Upload Completed. A total of " + iTotalContact + " were uploaded.");
                UpdateButtonText();
            }
            catch (Exception ex)
            {
                // Math.Max hides the initial -1 when the error comes before the first batch.
                UpdateStatus("Upload error. Got message: " + ex.Message + "\nUploaded " + Math.Max(_counter, 0) + " contacts.");
                LogHelper.Error("Exception found: " + ex.Message);
                UpdateButtonText();
            }
        }
    }
}
