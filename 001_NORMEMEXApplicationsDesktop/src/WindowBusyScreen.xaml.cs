/*
 * Runs a callback on a background thread while showing this window as a modal dialog. ShowDialog
 * blocks the caller until the window closes. When the callback succeeds, the worker closes the
 * window through the dispatcher with DialogResult true. When it fails or throws, the error text is
 * shown, the progress bar is hidden and the window stays open. The worker sets _bCloseSilent
 * before reporting, so a close after that skips OnClosing's confirmation. A close before that asks
 * the user and aborts the worker through Stop.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowBusyScreen.xaml
    /// </summary>
    public partial class WindowBusyScreen : Window
    {
        /// <summary>
        /// Written by the worker thread and read on the UI thread in OnClosing, which is why it is
        /// volatile.
        /// </summary>
        private volatile bool _bCloseSilent;
        /// <summary>
        /// Cleared by the worker once its callback returns, so Stop only aborts a callback that is
        /// still running.
        /// </summary>
        private Thread _oThread;

        /// <summary>
        /// Returns true on success; on false, the out message is shown in the window.
        /// </summary>
        public delegate bool Callback(object i_oArgs, out string o_sErrorMessage);
        /// <summary>
        /// Returns error text; null, empty or whitespace-only text counts as success.
        /// </summary>
        public delegate string CallbackAnonymous();

        public WindowBusyScreen()
        {
            InitializeComponent();
        }

        public WindowBusyScreen(string i_sMessage)
        {
            InitializeComponent();

            lbl_Message.Text = i_sMessage;
        }

        /// <summary>
        /// Marshals through BeginInvoke so the worker thread can call it. Only values above the
        /// maximum are clamped, so (10, 12) shows a full bar at 10.
        /// </summary>
        public void UpdateProgressBar(int i_iMaxValue, int i_iValue)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                pg_progress.IsIndeterminate = false;
                pg_progress.Maximum = i_iMaxValue;
                pg_progress.Value = (i_iValue > i_iMaxValue) ? i_iMaxValue : i_iValue;
            }));
        }

        public string Message
        {
            get
            {
                return lbl_Message.Text;
            }
            set
            {
                lbl_Message.Text = value;
            }
        }

        /// <summary>
        /// Any exception from Abort is swallowed, and the field is cleared either way.
        /// </summary>
        public void Stop()
        {
            if (_oThread != null)
            {
                try
                {
                    _oThread.Abort();
                }
                catch
                {

                }

                _oThread = null;
            }
        }

        public bool StartDialogAnonymous(CallbackAnonymous i_oFuncCallback)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // Aborts an earlier worker that is still running before a new one is started.
            Stop();

            // Clears an error left over from an earlier run.
            lbl_Error.Text = "";

            _oThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string sErrorMessage = i_oFuncCallback();

                    bool bResult = (sErrorMessage == null || sErrorMessage.Trim() == "");

                    // Clears the thread and sets the silent flag before posting the result, so the
                    // close that DialogResult causes passes OnClosing without a prompt.
                    this._oThread = null;
                    _bCloseSilent = true;

                    if (bResult == false)
                    {
                        // On failure the window stays open with the message; a later close no
                        // longer asks for confirmation.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lbl_Error.Text = sErrorMessage;
                            pg_progress.Visibility = Visibility.Hidden;
                        }));
                    }
                    else
                    {
                        try
                        {
                            // DialogResult is set on the UI thread; setting it closes the window,
                            // and ShowDialog then returns true.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    this.DialogResult = bResult;
                                }
                                catch
                                {

                                }
                            }));
                        }
                        catch
                        {
                            // Runs only if BeginInvoke itself throws.
                            this.DialogResult = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the callback is shown together with its message, and the
                    // window stays open.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lbl_Error.Text = "The system encountered an error processing this request.\n\nReason:\r\n" + ex.Message;
                        pg_progress.Visibility = Visibility.Hidden;
                    }));

                    this._oThread = null;
                    _bCloseSilent = true;
                }
            }));

            _oThread.Start();

            // Blocks until the window closes, then returns true only if DialogResult was set to
            // true.
            return (bool)this.ShowDialog();
        }

        /// <summary>
        /// Follows the same flow as StartDialogAnonymous, but success comes from the callback's
        /// bool result, and i_oArg is passed to it.
        /// </summary>
        public bool StartDialog(Callback i_oFuncCallback, object i_oArg)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            Stop();

            lbl_Error.Text = "";

            _oThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string sErrorMessage = "";

                    bool bResult = i_oFuncCallback(i_oArg, out sErrorMessage);

                    this._oThread = null;
                    _bCloseSilent = true;

                    // A false result shows the out message even when it is empty.
                    if (bResult == false)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lbl_Error.Text = sErrorMessage;
                            pg_progress.Visibility = Visibility.Hidden;
                        }));
                    }
                    else
                    {
                        try
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    this.DialogResult = bResult;
                                }
                                catch
                                {

                                }
                            }));
                        }
                        catch
                        {
                            this.DialogResult = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lbl_Error.Text = "The system encountered an error processing this request.\n\nReason:\r\n" + ex.Message;
                        pg_progress.Visibility = Visibility.Hidden;
                    }));

                    this._oThread = null;
                    _bCloseSilent = true;
                }
            }));

            _oThread.Start();

            return (bool)this.ShowDialog();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Confirmation is asked only while the worker has not yet finished. Yes aborts it and
            // closes; No cancels the close.
            if (!_bCloseSilent)
            {
                if (MessageBox.Show("Are you sure?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    Stop();
                }
                else
                {
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }
    }
}
