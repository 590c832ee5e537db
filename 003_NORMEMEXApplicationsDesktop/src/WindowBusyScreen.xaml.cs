/*
 * Runs a caller's callback on a worker thread while a modal window shows a message and a progress
 * bar, then returns whether the work succeeded. Results are posted back to the UI thread through
 * the Dispatcher. On success, DialogResult is set and the window closes. On failure or an
 * exception, the bar is hidden and the error stays on screen until the user closes the window. The
 * shared _bCloseSilent flag tells OnClosing whether to ask for confirmation, and confirming aborts
 * the worker through Stop.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowBusyScreen : Window
    {
        /// <summary>
        /// Receives the argument given to StartDialog and returns true on success. The out message
        /// is shown only when it returns false.
        /// </summary>
        public delegate bool Callback(object i_oArgs, out string o_sErrorMessage);
        /// <summary>
        /// A null, empty or whitespace-only return means success; any other text is shown as the
        /// error.
        /// </summary>
        public delegate string CallbackAnonymous();

        /// <summary>
        /// Holds the worker running the current callback. The worker sets it to null when it
        /// finishes, and Stop also clears it.
        /// </summary>
        private Thread _oThread = null;
        /// <summary>
        /// Becomes true once the callback has returned or thrown, so closing no longer asks for
        /// confirmation. It is volatile because the worker writes it and the UI thread reads it in
        /// OnClosing.
        /// </summary>
        private volatile bool _bCloseSilent = false;


        public WindowBusyScreen()
        {
            InitializeComponent();
        }

        public WindowBusyScreen(string i_sMessage)
            : this()
        {
            this.lbl_Message.Text = i_sMessage;
        }

        /// <summary>
        /// Can be called from the worker thread because the change is posted to the Dispatcher. The
        /// bar switches to determinate, and the value is capped at the maximum, so (10, 15) shows
        /// 10 of 10.
        /// </summary>
        public void UpdateProgressBar(int i_iMaxValue, int i_iValue)
        {
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    this.pg_progress.IsIndeterminate = false;
                    this.pg_progress.Maximum = i_iMaxValue;
                    this.pg_progress.Value = i_iValue > i_iMaxValue ? i_iMaxValue : i_iValue;
                }));
        }

        public string Message
        {
            get
            {
                return this.lbl_Message.Text;
            }
            set
            {
                this.lbl_Message.Text = value;
            }
        }

        /// <summary>
        /// Aborts any running worker, swallowing exceptions from Abort, and drops the reference so
        /// a second call does nothing.
        /// </summary>
        public void Stop()
        {
            if (_oThread != null)
            {
                try { _oThread.Abort(); }
                catch { }

                _oThread = null;
            }
        }

        public bool StartDialogAnonymous(CallbackAnonymous i_oFuncCallback)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Stop();
            this.lbl_Error.Text = "";

            _oThread = new System.Threading.Thread(
                () =>
                {
                    try
                    {
                        string sErrorMessage = i_oFuncCallback();

                        // For example, "  " counts as success, while "Timeout" counts as failure.
                        bool bResult = sErrorMessage == null || sErrorMessage.Trim() == "";

                        _oThread = null;
                        // Set before the close is queued, so the OnClosing that DialogResult
                        // triggers skips the prompt.
                        _bCloseSilent = true;

                        // FOR UI
                        if (!bResult)
                        {
                            this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    this.lbl_Error.Text = sErrorMessage;
                                    this.pg_progress.Visibility = Visibility.Hidden;
                                }));
                        }
                        else
                        {
                            try
                            {
                                this.Dispatcher.BeginInvoke(new System.Action(() =>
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
                    catch (Exception oEx)
                    {
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    this.lbl_Error.Text = "The system encountered an error processing this request.\n\nReason:\r\n" + oEx.Message;
                                    this.pg_progress.Visibility = Visibility.Hidden;
                                }));

                        _oThread = null;
                        _bCloseSilent = true;
                    }
                });

            // The thread starts before ShowDialog. Its queued updates run when the dialog's
            // message loop processes them.
            _oThread.Start();

            // Blocks until the window closes. Closing without DialogResult set, after an error or
            // a confirmed cancel, returns false.
            return this.ShowDialog().Value;
        }

        public bool StartDialog(Callback i_oFuncCallback, object i_oArg)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Stop();
            this.lbl_Error.Text = "";

            _oThread = new System.Threading.Thread(
                () =>
                {
                    try
                    {
                        string sErrorMessage = "";

                        // This runs on the worker thread, with i_oArg passed through unchanged.
                        // UpdateProgressBar is the way to report progress from here.
                        bool bResult = i_oFuncCallback(i_oArg, out sErrorMessage);

                        _oThread = null;
                        _bCloseSilent = true;

                        // FOR UI
                        if (!bResult)
                        {
                            this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    // The error stays on screen with the bar hidden. The user then
                                    // closes the window without a prompt, and StartDialog returns
                                    // false.
                                    this.lbl_Error.Text = sErrorMessage;
                                    this.pg_progress.Visibility = Visibility.Hidden;
                                }));
                        }
                        else
                        {
                            try
                            {
                                this.Dispatcher.BeginInvoke(new System.Action(() =>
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
                    catch (Exception oEx)
                    {
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    this.lbl_Error.Text = "The system encountered an error processing this request.\n\nReason:\r\n" + oEx.Message;
                                    this.pg_progress.Visibility = Visibility.Hidden;
                                }));

                        _oThread = null;
                        _bCloseSilent = true;
                    }
                });

            _oThread.Start();

            return this.ShowDialog().Value;
        }

        override protected void OnClosing(CancelEventArgs e)
        {
            // While the work is still running, closing asks for confirmation. Yes aborts the
            // worker and lets the window close, so ShowDialog returns false; No cancels the close.
            if (!_bCloseSilent)
            {
                MessageBoxResult eResult = MessageBox.Show("Are you sure?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (eResult == MessageBoxResult.Yes)
                {
                    this.Stop();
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
