/*
 * Runs a background update check when the start screen is built, then hands control back to the
 * main window on the UI thread. The worker thread reads a skip flag and the last check date from
 * the registry, fetches a JSON array of releases, and finds the entry with id "bravivio". If that
 * entry's version compares higher than this build, it asks the user and opens the release link.
 * Every exit path ends in FinalizeUpdate, which queues MainWindow.UpdateUI on the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Threading;
using System.Windows.Threading;


using NORMEMEX.Common.Helper;
using Newtonsoft.Json.Linq;
using System.Diagnostics;





namespace NORMEMEX.Applications.Desktop
{
    public partial class UserControlSplashPage : UserControl
    {
        /// <summary>
        /// Worker thread that runs ThreadProcCheckForUpdates; the network call and registry access
        /// stay off the UI thread.
        /// </summary>
        Thread _oUpdateThread;

        public UserControlSplashPage()
        {
            InitializeComponent();

            // The check starts as soon as the control is constructed, so the main window's refresh
            // never waits for the user.
            _oUpdateThread = new Thread(ThreadProcCheckForUpdates);
            _oUpdateThread.Start();
        }

        /// <summary>
        /// Called from the worker thread, so it queues the UI refresh through the control's
        /// Dispatcher with BeginInvoke instead of touching the window directly.
        /// </summary>
        void FinalizeUpdate()
        {
            this.Dispatcher.BeginInvoke(
                new Action(
                    delegate ()
                    {
                        Session.Instance.MainWindow.UpdateUI();
                    }
                )
            );
        }

        void ThreadProcCheckForUpdates()
        {
            try
            {
                // A stored value of "1" turns the check off entirely; the window is still
                // refreshed.
                if (RegistryHelper.DesktopUpdateCheckSkip == "1")
                {
                    FinalizeUpdate();
                    return;
                }


                // Skip the check if it was done recently.

                string sLastUpdateDate = RegistryHelper.DesktopUpdateCheckLastDate;
                // When a previous check date is stored, it decides whether the check is due.
                if (sLastUpdateDate != "")
                {
                    DateTime oLastCheckDate;
                   
                    // The four formats accept one- or two-digit month and day. A value that fails
                    // to parse is ignored, so the check runs as if it had never been done.
                    if (DateTime.TryParseExact(sLastUpdateDate,
                        new string[] { 
                            "yyyy/MM/dd", "yyyy/MM/d", "yyyy/M/dd", "yyyy/M/d"
                        }, null, System.Globalization.DateTimeStyles.None, out oLastCheckDate))
                    {
                        // Whole days since the last check: one day ago gives 1 and skips the
                        // check; two days ago gives 2 and goes ahead.
                        TimeSpan span = DateTime.Today - oLastCheckDate;
                        if (span.Days < 2)
                        {
                            FinalizeUpdate();
                            return;
                        }
                    }
                }
                // The date is saved before fetching, so a failed download still postpones the next
                // attempt by two days.
                RegistryHelper.DesktopUpdateCheckLastDate = DateTime.Today.ToString("yyyy/MM/dd");



                string sUpdateLink = "https://help.updates.example/pub/doc/update.json.txt";
                string sUpdateSource = HttpHelper.SendGetRequest(sUpdateLink);
                // A null or empty response skips parsing and goes straight to the UI refresh.
                if (sUpdateSource != null)
                {
                    if (sUpdateSource != "")
                    {
                        try
                        {
                            // Malformed JSON, or an element that is not an object, throws here or
                            // at the cast below; the inner catch logs it and the refresh still
                            // runs.
                            JArray oUpdates = JArray.Parse(sUpdateSource);
                            if (oUpdates.Count > 0)
                            {
                                foreach (JToken oToken in oUpdates)
                                {
                                    JObject oUpdate = (JObject)oToken;

                                    string sID = (string)oUpdate["id"];
                                    string sTitle = (string)oUpdate["title"];
                                    string sVersion = (string)oUpdate["version"];
                                    string sLink = (string)oUpdate["link"];

                                    // Only the first entry with this id is considered; the loop
                                    // stops after it whether or not an update is offered.
                                    if (sID == "bravivio")
                                    {
                                        // Switched to use the build file version for comparison.
                                        RegistryHelper.DesktopUpdateCheckLastVersion = sVersion;

                                        string sVersionNumber = AssemblyHelper.GetBuildFileVersion(3);
                                        // A positive comparison means the listed version is newer
                                        // than the running build.
                                        if (AssemblyHelper.CompareVersions(sVersion, sVersionNumber) > 0)
                                        {
                                            if (MessageBoxResult.Yes == MessageBox.Show(
                                                "A new version (" + sVersion + ") is available. Would you like to download it?",
                                                "Download Version " + sVersion,
                                                MessageBoxButton.YesNo, MessageBoxImage.Information))
                                            {
                                                Uri oLinkUri;
                                                // Only absolute http or https links are opened;
                                                // Process.Start hands the URL to the system's
                                                // default handler.
                                                if (Uri.TryCreate(sLink, UriKind.Absolute, out oLinkUri)
                                                    && (oLinkUri.Scheme == Uri.UriSchemeHttp || oLinkUri.Scheme == Uri.UriSchemeHttps))
                                                {
                                                    Process.Start(oLinkUri.AbsoluteUri);
                                                }
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                }

                FinalizeUpdate();
            }
            catch (Exception)
            {
                FinalizeUpdate();
            }
        }
    }
}
