/*
 * Runs an update check on a worker thread when the splash control is created, then hands control
 * back to the main window. The worker reads registry settings to decide whether to skip the check,
 * stamps today's date, and fetches a JSON array of version entries over HTTP. It then compares the
 * matching entry's version with the running build and, if that entry is newer, offers to open its
 * download link. Each exit path, including failures, ends by queuing the main window's UI refresh
 * on this control's dispatcher.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using NORMEMEX.Common.Helper;
using Newtonsoft.Json.Linq;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSplashPage.xaml
    /// </summary>
    public partial class UserControlSplashPage : UserControl
    {
        #region Constructors

        public UserControlSplashPage()
        {
            InitializeComponent();
            // The check runs off the UI thread so the HTTP request does not block the splash, and
            // it reaches the UI only through FinalizeUpdate.
            _oUpdateThread = new Thread(ThreadProcCheckForUpdates);
            _oUpdateThread.Start();
        }

        /// <summary>
        /// Only absolute URIs with the http or https scheme pass, so a relative path or any other
        /// scheme is never handed to Process.Start.
        /// </summary>
        private static bool IsWebLink(string i_sLink, out Uri o_oUri)
        {
            return Uri.TryCreate(i_sLink, UriKind.Absolute, out o_oUri)
                && (o_oUri.Scheme == Uri.UriSchemeHttp || o_oUri.Scheme == Uri.UriSchemeHttps);
        }

        private void FinalizeUpdate()
        {
            // Called from the worker thread, so the refresh is marshalled onto this control's UI
            // thread; BeginInvoke queues it without waiting for it to run.
            this.Dispatcher.BeginInvoke(new Action(() => Session.Instance.MainWindow.UpdateUI()), new object[0]);
        }

        private void ThreadProcCheckForUpdates()
        {
            try
            {
                // A registry value of exactly "1" disables the whole check.
                if (RegistryHelper.DesktopUpdateCheckSkip == "1")
                {
                    this.FinalizeUpdate();
                    return;
                }

                string sLastDate = RegistryHelper.DesktopUpdateCheckLastDate;
                if (sLastDate != "")
                {
                    DateTime dtLastDate;
                    // Accepts year/month/day with or without leading zeros; a value that does not
                    // parse falls through, and the check runs.
                    if (DateTime.TryParseExact(sLastDate, new string[] { "yyyy/MM/dd", "yyyy/MM/d", "yyyy/M/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out dtLastDate))
                    {
                        DateTime dtToday = DateTime.Today;
                        // Counts whole days only: a check yesterday gives 1 and returns early,
                        // while a check two days ago gives 2 and proceeds.
                        double fDeltaDays = (dtToday.Subtract(dtLastDate)).Days;
                        if (fDeltaDays < 2)
                        {
                            this.FinalizeUpdate();
                            return;
                        }
                    }
                }

                // The date is stamped before the request, so a failed or empty download still
                // delays the next check by the same two-day window.
                RegistryHelper.DesktopUpdateCheckLastDate = DateTime.Today.ToString("yyyy/MM/dd");

                string sTargetURL = "https://help.updates.example/pub/doc/update.json.txt";
                string sResult = HttpHelper.SendGetRequest(sTargetURL);

                // A null or empty response skips parsing but still reaches FinalizeUpdate below.
                if (sResult != null && sResult != "")
                {
                    try
                    {
                        JArray oVersionList = JArray.Parse(sResult);
                        if (oVersionList.Count > 0)
                        {
                            foreach (JToken oVersionToken in oVersionList)
                            {
                                // This cast throws if an element is not an object, and the inner
                                // catch then abandons the remaining entries.
                                JObject oVersionObject = (JObject)oVersionToken;
                                string sID = (string)oVersionObject["id"];
                                string sTitle = (string)oVersionObject["title"];
                                string sVersion = (string)oVersionObject["version"];
                                string sLink = (string)oVersionObject["link"];
                                // Only the first entry with this id is used, and the break ends
                                // the loop whether or not a prompt is shown.
                                if (sID == "bravivio")
                                {
                                    // Recorded whether or not this version is newer than the
                                    // running build.
                                    RegistryHelper.DesktopUpdateCheckLastVersion = sVersion;

                                    string sCurrentVersion = AssemblyHelper.GetBuildFileVersion(3);
                                    // Only a result above zero triggers the download prompt.
                                    if (AssemblyHelper.CompareVersions(sVersion, sCurrentVersion) > 0)
                                    {
                                        MessageBoxResult eResult = MessageBox.Show("A new version (" + sVersion + ") is available. Would you like to download it?", "Download Version " + sVersion, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                                        Uri oLinkUri;
                                        if (eResult == MessageBoxResult.Yes && IsWebLink(sLink, out oLinkUri))
                                        {
                                            // Opens the link with the system's default handler for
                                            // that URI.
                                            Process.Start(oLinkUri.AbsoluteUri);
                                        }
                                    }
                                    break;
                                }
                            }

                        }
                    }
                    catch (Exception err)
                    {
                        // Parse and cast failures are only written to the console, and execution
                        // continues on to FinalizeUpdate.
                        Console.WriteLine(err.Message);
                    }
                }

                this.FinalizeUpdate();

            }
            catch (Exception)
            {
                // Any exception outside the parsing block still finalizes, so the main window is
                // refreshed anyway.
                this.FinalizeUpdate();
            }
        }
        #endregion

        #region instance fields
        /// <summary>
        /// Holds the worker thread started in the constructor.
        /// </summary>
        private Thread _oUpdateThread;
        #endregion
    }
}
