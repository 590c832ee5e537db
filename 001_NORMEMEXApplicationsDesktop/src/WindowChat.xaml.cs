/*
 * A chat window that shows messages and sends the user's typed replies. Messages are shown by
 * PostMessage as rich text runs, with a sender-and-time header when the sender changes. Typed
 * lines go into a locked queue, and a background thread drains it every 100 ms, sending each batch
 * through ConnectionBOL. Closing the window hangs up the chat and stops the posting thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Threading;








namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowChat : Window
    {
        /// <summary>
        /// Identifies the conversation for sends and hang-up; empty until ChatID is set.
        /// </summary>
        string _sChatID = "";
        /// <summary>
        /// Raw From value of the last shown message, used to decide whether a new header is needed.
        /// </summary>
        string _sLastUserPosting = "";
        Thread _oPostThread;
        /// <summary>
        /// Shared between the UI thread, which enqueues, and the posting thread, which drains;
        /// every access locks on it.
        /// </summary>
        Queue<string> _oPostQueue = new Queue<string>();

        public WindowChat()
        {
            InitializeComponent();
            // Removes any inline content from the markup, so the transcript starts empty.
            tb_Output.Inlines.Clear();


            _oPostThread = new Thread(ThreadProcPostMessage);
            _oPostThread.Start();



            SoundHelper.PlayWindowPopup();
        }

        /// <summary>
        /// Read by the posting thread at each send, so it should be set before the user types.
        /// </summary>
        public string ChatID {
            get { return _sChatID; }
            set { _sChatID = value; }
        }

        void ThreadProcPostMessage()
        {
            try
            {
                while (true)
                {
                    // Polls every 100 ms; lines typed within one interval are sent together as one
                    // array.
                    System.Threading.Thread.Sleep(100);

                    string[] sArray = null;
                    lock (_oPostQueue)
                    {
                        // Copying and clearing under the lock keeps an enqueue from slipping in
                        // between. The slow network call then runs outside the lock.
                        sArray = _oPostQueue.ToArray();
                        _oPostQueue.Clear();
                    }

                    try
                    {
                        if (sArray.Length > 0)
                        {
                            // A batch the server could not be reached for goes back in front of
                            // newer lines for the next round; any other failed send is swallowed.
                            ConnectionBOL.PostMessage(_sChatID, sArray);
                        }
                    }
                    catch (ConnectionException)
                    {
                        lock (_oPostQueue)
                        {
                            string[] sNewer = _oPostQueue.ToArray();
                            _oPostQueue.Clear();
                            foreach (string sLine in sArray.Concat(sNewer))
                                _oPostQueue.Enqueue(sLine);
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        public void PostMessage(ChatMessageInfo i_oMessage)
        {
            PostMessage(i_oMessage, true);
        }

        /// <summary>
        /// Adds inlines to window elements, so it must run on the window's UI thread.
        /// </summary>
        public void PostMessage(ChatMessageInfo i_oMessage, bool i_bIncoming)
        {
            // Opaque mid-grey is the default header colour for senders other than web and system.
            Brush oBrush = new SolidColorBrush(Color.FromArgb(255, 144, 144, 144));
            Brush oBrush2 = Brushes.Black;
            // The colour match ignores case and outer spaces, so "Web " is blue. The header check
            // below compares the raw From value.
            switch (i_oMessage.From.ToLower().Trim())
            {
                case "web":
                    oBrush = Brushes.Blue;
                    break;

                case "system":
                    oBrush = Brushes.Red;
                    break;
            }

            // Consecutive messages from the same sender share one header.
            if (_sLastUserPosting != i_oMessage.From)
            {
                _sLastUserPosting = i_oMessage.From;
                Run oRun;

                // Posted by...
                oRun = new Run(i_oMessage.From);
                oRun.Foreground = oBrush;
                oRun.FontSize = 12;
                oRun.FontWeight = FontWeights.Bold;
                tb_Output.Inlines.Add(oRun);

                // Time posted.
                oRun = new Run("- " + DateTime.Now.ToString("h:mm tt"));
                oRun.Foreground = oBrush;
                oRun.FontSize = 12;
                oRun.FontWeight = FontWeights.Normal;
                tb_Output.Inlines.Add(oRun);

                // New line after posted by and time.
                tb_Output.Inlines.Add(new LineBreak());
            }

            // Message body.
            Run oRunBody = new Run(i_oMessage.Body);
            oRunBody.Foreground = oBrush2;
            oRunBody.FontSize = 12;
            tb_Output.Inlines.Add(oRunBody);

            // New line after message.
            tb_Output.Inlines.Add(new LineBreak());

            // Scroll to bottom.
            sv_tb_Output.ScrollToVerticalOffset(tb_Output.ActualHeight);

            // Update time posted.
            tb_LastUpdate.Text = "Last message received: " + DateTime.Now.ToString("M/d HH:mm:ss");


            // The sound plays only for incoming messages while the window is not focused.
            if (i_bIncoming)
            {
                if (this.IsActive == false)
                {
                    SoundHelper.PlayMessageIncoming();
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing goes ahead even if the hang-up fails; the failure is only reported.
            e.Cancel = false;
            try
            {
                ConnectionBOL.HangUpChat(_sChatID);
            }
            catch (Exception e2)
            {
                MessageBox.Show("Could not close chat. Reason: " + e2.Message, "Information");
            }

            if (_oPostThread != null)
            {
                try
                {
                    _oPostThread.Abort();
                }
                catch { }
                _oPostThread = null;

                // Lines still queued at close are discarded.
                lock (_oPostQueue)
                {
                    _oPostQueue.Clear();
                }
            }

            base.OnClosing(e);
        }



        private void tb_Text_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on key release: the trimmed text is shown locally and queued for sending; a blank
            // line is only cleared.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                string sBody = tb_Text.Text.Trim(new char[] { ' ', '\t', '\r', '\n' });
                if (sBody == "")
                {
                    tb_Text.Text = "";
                    return;
                }
                ChatMessageInfo oMessage = new ChatMessageInfo();
                oMessage.Body = sBody;
                oMessage.From = "You";
                oMessage.Date = DateTime.Now.ToString();
                oMessage.ChatID = _sChatID;
                // Shown as outgoing, so no sound plays; only the body text is queued for the
                // server.
                PostMessage(oMessage, false);
                lock (_oPostQueue)
                {
                    _oPostQueue.Enqueue(oMessage.Body);
                }

                tb_Text.Text = "";
            }
        }
    }
}
