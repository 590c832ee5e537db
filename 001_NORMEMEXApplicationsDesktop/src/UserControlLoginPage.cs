/*
 * Collects website address, login and password, validates them, and signs in on a background
 * thread so the window keeps responding. The login button toggles: the first click starts
 * ThreadProcLogin and relabels the button Cancel, and a second click aborts that thread. The
 * worker calls ConnectionBOL.Login and passes the outcome back to the UI thread through
 * Dispatcher.BeginInvoke. There, ReportThreadSuccess fills Session.Instance and ReportThreadError
 * shows the message. _oLoginThread is shared by both threads, and a non-null value means an
 * attempt is in progress; a worker clears it only while it still holds that worker's thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlLoginPage.xaml
    /// </summary>
    public partial class UserControlLoginPage : UserControl
    {
        /// <summary>
        /// Hold the credentials and target site for the current attempt; they are replaced on each
        /// login click and read by the worker thread.
        /// </summary>
        private SessionUser _oSessionUser = new SessionUser();
        private SessionWebsite _oSessionWebsite = new SessionWebsite();

        public UserControlLoginPage()
        {
            InitializeComponent();

            //restore website address
            this.tb_WebsiteAddress.Text = RegistryHelper.DesktopWebsiteAddress;
            this.tb_Login.Text = RegistryHelper.DesktopLogin;
            this.tb_Password.Password = "";

            // Focus goes to the first empty field, so a returning user with both values saved
            // lands straight on the password box.
            if (this.tb_WebsiteAddress.Text == "")
            {
                this.tb_WebsiteAddress.Focus();
            }
            else if (this.tb_Login.Text == "")
            {
                this.tb_Login.Focus();
            }
            else
            {
                this.tb_Password.Focus();
            }

            this.txt_Error.Text = "";
        }

        private void tb_Password_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter in the password box acts as a click on the login button; the null event args
            // are fine because btn_Login_Click never reads them.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                this.btn_Login_Click(sender, null);
            }
        }

        private Thread _oLoginThread = null;

        private void btn_Login_Click(object sender, RoutedEventArgs e)
        {
            // A null thread means idle, so this branch starts a login; otherwise the same click
            // cancels the running attempt.
            if (_oLoginThread == null)
            {
                // Each field is checked after trimming, and the first empty one stops the attempt
                // with its own message; e.g. a login of only spaces shows 'Please enter a login.'
                if (this.tb_WebsiteAddress.Text.Trim() == "")
                {
                    this.txt_Error.Text = "Please enter a valid website address, for example 'mydomain.com'.";
                    return;
                }

                if (this.tb_Login.Text.Trim() == "")
                {
                    this.txt_Error.Text = "Please enter a login.";
                    return;
                }

                if (this.tb_Password.Password.Trim() == "")
                {
                    this.txt_Error.Text = "Please enter a password.";
                    return;
                }

                this.txt_Error.Text = "";

                // When Remember me is ticked, only the website and login are written to the
                // registry; the password is not.
                if (this.chk_RememberMe.IsChecked.Value == true)
                {
                    RegistryHelper.DesktopWebsiteAddress = this.tb_WebsiteAddress.Text.Trim();
                    RegistryHelper.DesktopLogin = this.tb_Login.Text.Trim();
                }

                // Fresh objects are built for each attempt, so a new attempt never writes into
                // objects an earlier worker was handed.
                _oSessionUser = new SessionUser();
                _oSessionUser.Login = this.tb_Login.Text.Trim();
                _oSessionUser.Password = this.tb_Password.Password.Trim();

                _oSessionWebsite = new SessionWebsite();
                _oSessionWebsite.WebsiteAddress = this.tb_WebsiteAddress.Text.Trim();

                _oLoginThread = new Thread(ThreadProcLogin);
                _oLoginThread.Start();
                this.btn_Login.Content = "Cancel";
            }
            else
            {
                // Errors from Abort are ignored, and the field is cleared regardless so the next
                // click starts a new attempt.
                try
                {
                    _oLoginThread.Abort();
                }
                catch
                {
                    
                }
                _oLoginThread = null;
                this.btn_Login.Content = "Login";
            }
        }

        // Define the methods to be invoked by the delegates.
        private delegate void NoArgDelegate();
        /// <summary>
        /// These typed delegates let the worker hand ReportThreadSuccess and ReportThreadError to
        /// Dispatcher.BeginInvoke, which takes a Delegate plus its arguments.
        /// </summary>
        private delegate void OneArgDelegate(String i_sArg);

        /// <summary>
        /// Runs on the UI thread; it shows the error and restores the button label, while the
        /// worker itself clears _oLoginThread.
        /// </summary>
        private void ReportThreadError(String i_sError)
        {
            this.txt_Error.Text = i_sError;
            this.btn_Login.Content = "Login";
        }

        /// <summary>
        /// Runs on the UI thread after a successful login. The session receives the user and
        /// website before StartHeartbeat, UpdateUI and the shipping config request run.
        /// </summary>
        private void ReportThreadSuccess()
        {
            Session.Instance.LoggedUser = _oSessionUser;
            Session.Instance.LoggedWebsite = _oSessionWebsite;
            Session.Instance.StartHeartbeat();
            Session.Instance.MainWindow.UpdateUI();
            ConnectionBOL.GetShippingConfig();
        }

        /// <summary>
        /// Runs off the UI thread, so it reaches controls only through the Dispatcher. The
        /// ConnectionID returned by the server is stored on the website object before success is
        /// reported.
        /// </summary>
        private void ThreadProcLogin()
        {
            try
            {
                StatusHelper.UpdateStatus(StatusCst.CST_CONNECTING, _oSessionWebsite.WebsiteAddress);
                String sConnectionID = ConnectionBOL.Login(_oSessionUser, _oSessionWebsite);
                _oSessionWebsite.ConnectionID = sConnectionID;

                StatusHelper.UpdateStatus(StatusCst.CST_LOGGED_IN);
                this.Dispatcher.BeginInvoke(new NoArgDelegate(this.ReportThreadSuccess), null);
                Interlocked.CompareExchange(ref _oLoginThread, null, Thread.CurrentThread);
            }
            catch (Exception e)
            {
                // Each failure type maps to its own UI message and status line:
                // ConnectionException means the server was unreachable, ConnectionLoginException
                // means the credentials were rejected, a ThreadAbortException is the user's Cancel
                // and shows nothing, and anything else is a general error. Every UI message appends
                // e.Message.
                if (e is ConnectionException)
                {
                    try
                    {
                        this.Dispatcher.BeginInvoke(new OneArgDelegate(this.ReportThreadError), "Could not connect to server. Reason: " + e.Message);
                    }
                    catch
                    {
                    }
                    StatusHelper.UpdateStatus(StatusCst.CST_ERROR_CONNECTING);
                }
                else if (e is ConnectionLoginException)
                {
                    try
                    {
                        this.Dispatcher.BeginInvoke(new OneArgDelegate(this.ReportThreadError), "Login error. Reason: " + e.Message);
                    }
                    catch
                    {

                    }
                    StatusHelper.UpdateStatus(StatusCst.CST_ERROR_LOGIN);
                }
                else if (!(e is ThreadAbortException))
                {
                    try
                    {
                        this.Dispatcher.BeginInvoke(new OneArgDelegate(this.ReportThreadError), "General connection error. Reason: " + e.Message);
                    }
                    catch
                    {
                    }
                    StatusHelper.UpdateStatus(StatusCst.CST_ERROR_COMMUNICATION);
                }
                // The field is cleared on both the success and failure paths, so the button logic
                // returns to idle after any finished attempt; a cancelled worker leaves a newer
                // attempt's thread in place.
                Interlocked.CompareExchange(ref _oLoginThread, null, Thread.CurrentThread);
            }
        }
    }
}
