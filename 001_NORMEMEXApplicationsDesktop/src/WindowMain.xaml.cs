/*
 * Hosts the application's main page and its chat windows. A single page control sits in
 * pn_Controls and is swapped for the splash, login or landing page, depending on the argument and
 * on Session.Instance.IsLoggedIn. Chat windows are indexed by chat ID, so StartChat reuses an open
 * window, CloseChat closes it and PostMessage routes messages to it. The window registers itself
 * as the session's main window and, when closed, stops the heartbeat and logs out.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowMain.xaml
    /// </summary>
    public partial class WindowMain : Window
    {
        /// <summary>
        /// Chat windows keyed by chat ID. An entry is removed either by the window's own Closed
        /// handler or by CloseChat.
        /// </summary>
        private Dictionary<string, WindowChat> _oChatWindowIndex = new Dictionary<string, WindowChat>();
        public WindowMain()
        {
            InitializeComponent();
            Title = "NORMEMEX Live Desktop " + AssemblyHelper.GetBuildFileVersion(3);
            // The window is registered with the session before the splash page is loaded.
            Session.Instance.MainWindow = this;
            UpdateUI(true);
            StatusHelper.UpdateStatus(StatusCst.CST_READY);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Any exception from the logout is swallowed so that the window still finishes
            // closing.
            Session.Instance.StopHeartbeat();
            try
            {
                ConnectionBOL.Logout();
            }
            catch
            {
            }

            base.OnClosed(e);
        }

        public void StartChat(string i_sChatID)
        {
            WindowChat oChatWindow = null;

            if (_oChatWindowIndex.ContainsKey(i_sChatID))
            {
                oChatWindow = _oChatWindowIndex[i_sChatID];
            }

            if (oChatWindow == null)
            {
                oChatWindow = new WindowChat();
                oChatWindow.ChatID = i_sChatID;
                // If the user closes the window, this handler drops its entry, so the next
                // StartChat for that ID builds a new window.
                oChatWindow.Closed += delegate { _oChatWindowIndex.Remove(i_sChatID); };
                _oChatWindowIndex.Add(i_sChatID, oChatWindow);
            }

            // Show is called only for a hidden window; one already on screen is reused as is.
            if (!oChatWindow.IsVisible)
            {
                oChatWindow.Show();
            }

            oChatWindow.BringIntoView();
        }

        public void CloseChat(string i_sChatID)
        {
            if (_oChatWindowIndex.ContainsKey(i_sChatID))
            {
                try
                {
                    // An exception from Close is swallowed so that the entry below is still
                    // removed.
                    _oChatWindowIndex[i_sChatID].Close();
                }
                catch
                {
                }

                _oChatWindowIndex.Remove(i_sChatID);
            }
        }

        public void PostMessage(string i_sChatID, ChatMessageInfo i_oMessageInfo)
        {
            if (_oChatWindowIndex.ContainsKey(i_sChatID))
            {
                try
                {
                    // Messages for a chat ID with no open window are dropped without notice, as
                    // are exceptions from the chat window.
                    _oChatWindowIndex[i_sChatID].PostMessage(i_oMessageInfo);
                }
                catch
                {
                }
            }
        }

        public void UpdateStatus(string i_sText)
        {
            tb_Status_Text.Text = i_sText;
        }

        /// <summary>
        /// Picks the login or landing page from the session state and never shows the splash page.
        /// </summary>
        public void UpdateUI()
        {
            UpdateUI(false);
        }

        public void UpdateUI(bool i_bLoadSplashPage)
        {
            // Each current page that implements ICustomUserControl is disposed before the panel is
            // cleared.
            foreach (UIElement oControl in pn_Controls.Children)
            {
                if (oControl is ICustomUserControl)
                {
                    ((ICustomUserControl)oControl).Dispose();
                }
            }

            {
                UIElement oNewControl = null;

                // The splash page takes priority over the login state. For example,
                // UpdateUI(false) while logged in loads the landing page and maximises the window.
                if (i_bLoadSplashPage)
                {
                    oNewControl = new UserControlSplashPage();
                }
                else if (!Session.Instance.IsLoggedIn)
                {
                    oNewControl = new UserControlLoginPage();
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    oNewControl = new UserControlLandingPage();
                    this.WindowState = WindowState.Maximized;
                }

                // Clearing before adding leaves exactly one page in the panel.
                pn_Controls.Children.Clear();
                pn_Controls.Children.Add(oNewControl);
            }
        }
    }
}
