/*
 * Drives a panel that connects to Quickbooks through QBDAL, checks the account configuration, and
 * fetches, validates and imports web orders. A background thread started in the constructor checks
 * every second whether the process is running. When it is gone, the thread drops the connection,
 * and on each pass it redraws button states and status marks on the UI thread. Fetch, validate and
 * import each run inside a WindowBusyScreen held in _oBusyWindow. Each reads what it needs from
 * lv_Orders on the UI thread first and writes results back through Dispatcher.BeginInvoke. Dispose
 * is reached from both dispatcher shutdown events and stops the poller and the busy window, then
 * releases the connection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using NORMEMEX.External.Quickbooks;
using NORMEMEX.Common.Helper;
using System.Threading;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionQuickbooks.xaml
    /// </summary>
    public partial class UserControlSectionQuickbooks : UserControl, ICustomUserControl
    {
        /// <summary>
        /// Polling thread running CheckQuickbooksThreadProc for the control's lifetime; Dispose
        /// aborts it and clears the field.
        /// </summary>
        private Thread _oThread;
        /// <summary>
        /// Busy window of the latest long-running action. The worker delegates send progress to it
        /// through this field, and Dispose stops it.
        /// </summary>
        private WindowBusyScreen _oBusyWindow;


        public UserControlSectionQuickbooks()
        {
            InitializeComponent();
            // The config panel starts hidden; btn_ConfigureToggle_Click shows or hides it.
            pn_Config.Visibility = System.Windows.Visibility.Hidden;
            // Both shutdown events call Dispose, so it can run twice. The thread and busy-window
            // fields are nulled after use, and the connection is released only while IsConnected
            // reports true.
            Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
            Dispatcher.ShutdownFinished += new EventHandler(Dispatcher_ShutdownFinished);
            // Draws the not-running state, with every action button disabled, until the first poll
            // reports the real state.
            UpdateUIQuickbooksNotRunning(false);

            // The poller starts at construction, so the buttons follow the process state without
            // any user action.
            _oThread = new Thread(CheckQuickbooksThreadProc);
            _oThread.Start();
        }

        private void Dispatcher_ShutdownFinished(object sender, EventArgs e)
        {
            Dispose();
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Dispose();
        }

        public void Dispose()
        {
            // The poller is stopped before the connection is released, so it cannot act on QBDAL
            // or the dispatcher during teardown.
            if (_oThread != null)
            {
                try
                {
                    // Abort raises an exception inside the poll loop, and the outer catch there
                    // absorbs it. The empty catch here ignores failures of the abort call itself.
                    _oThread.Abort();
                    _oThread = null;
                }
                catch { }
            }

            if (_oBusyWindow != null)
            {
                _oBusyWindow.Stop();
                _oBusyWindow = null;
            }


            if (QBDAL.IsConnected)
            {
                QBDAL.Dispose();
            }
        }

        // Detects if QB is running and makes controls enabled or disabled
        private void CheckQuickbooksThreadProc()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // Checked on every pass, so a started or exited process shows up within
                        // about one second.
                        bool bIsQuickbooksRunning = ProcessHelper.IsRunning("QBW32.exe");

                        // Releases a connection left open after the process exits, so IsConnected
                        // reads false for the UI update below and for a later Connect.
                        if (!bIsQuickbooksRunning && QBDAL.IsConnected)
                        {
                            QBDAL.Dispose();
                        }

                        // Controls may only be touched on the dispatcher thread. Invoke blocks
                        // this thread until the update has been applied.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateUIQuickbooksNotRunning(bIsQuickbooksRunning);
                        }));
                    }
                    catch { } // ignore errors

                    // Errors in a pass are ignored above, so one failure does not end polling; the
                    // loop only exits on abort.
                    Thread.Sleep(1000);
                }
            }
            catch { }
        }


        // Makes some controls enabled or disabled depending on whether Qbw32.exe is running
        private void UpdateUIQuickbooksNotRunning(bool i_bIsQuickbooksRunning)
        {
            bool bIsConnected = QBDAL.IsConnected;
            // Validation counts only while connected. Example: running, connected, not validated →
            // Connect off, Configure on, Fetch/Validate/Import off. When the process is not
            // running, every button is off regardless of connection.
            bool bIsValidated = (bIsConnected && QBConfig.IsValidated);

            // message
            if (i_bIsQuickbooksRunning)
            {
                lbl_QuickbooksNotRunning.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                lbl_QuickbooksNotRunning.Visibility = System.Windows.Visibility.Visible;
            }

            // enabled/disable buttons
            btn_Connect.IsEnabled = i_bIsQuickbooksRunning && (!bIsConnected);
            btn_ConfigureToggle.IsEnabled = i_bIsQuickbooksRunning && bIsConnected;
            btn_FetchOrders.IsEnabled = i_bIsQuickbooksRunning && bIsConnected && bIsValidated;
            btn_ValidateOrders.IsEnabled = i_bIsQuickbooksRunning && bIsConnected && bIsValidated;
            btn_ImportOrders.IsEnabled = i_bIsQuickbooksRunning && bIsConnected && bIsValidated;

            // success/failed mark
            if (i_bIsQuickbooksRunning && bIsConnected)
            {
                // The connect mark shows success only when the process is running and QBDAL is
                // connected; otherwise the failed mark shows.
                img_Connect_Success.Visibility = System.Windows.Visibility.Visible;
                img_Connect_Failed.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                img_Connect_Success.Visibility = System.Windows.Visibility.Hidden;
                img_Connect_Failed.Visibility = System.Windows.Visibility.Visible;
            }
            // The configure mark needs all three conditions, matching the order buttons.
            if (i_bIsQuickbooksRunning && bIsConnected && bIsValidated)
            {
                img_Configure_Success.Visibility = System.Windows.Visibility.Visible;
                img_Configure_Failed.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                img_Configure_Success.Visibility = System.Windows.Visibility.Hidden;
                img_Configure_Failed.Visibility = System.Windows.Visibility.Visible;
            }

            // set last call date
            string strLastDate = RegistryHelper.QuickbooksFetchLastDate;
            DateTime dtLastDate;
            // An empty or unparsable registry value clears the label instead of showing a date.
            if ((strLastDate != "") && DateTime.TryParse(strLastDate, out dtLastDate))
            {
                string strLastDateLabel = "on " + dtLastDate.ToShortDateString();
                // Today is midnight, while dtLastDate carries a time. Fetched today at 10:00 gives
                // -0.42 days, so "Today". Yesterday at 10:00 gives 0.58, so "Yesterday". Two days
                // ago at 10:00 gives 1.58, so the short date.
                if (DateTime.Today.Subtract(dtLastDate).TotalDays <= 0)
                {
                    strLastDateLabel = "Today";
                }
                else if (DateTime.Today.Subtract(dtLastDate).TotalDays <= 1)
                {
                    strLastDateLabel = "Yesterday";
                }

                lbl_FetchOrders.Text = "Last fetched " + strLastDateLabel + " at " + dtLastDate.ToShortTimeString();
            }
            else
            {
                lbl_FetchOrders.Text = "";
            }
        }

        private void btn_Connect_Click(object sender, RoutedEventArgs e)
        {
            string sApplicationID = null;

            // disconnect quickbooks
            if (QBDAL.IsConnected)
            {
                // Any existing connection is released first, so a click always reconnects from
                // scratch.
                QBDAL.Dispose();
            }

            // reconnect to it
            try
            {
                // This handler does not redraw the buttons. The next poll does, from
                // QBDAL.IsConnected and QBConfig.IsValidated, within about a second.
                QBDAL.Init(sApplicationID, "NORMEMEX Desktop");

                // load config
                QBConfig.LoadFromRegistry();

                // validate config
                Dictionary<string, QBAccountInfo> oDictList = QBAccountBOL.GetAllAccountsByName(false);
                // The configuration loaded from the registry is checked against the account list
                // just read from the connection.
                QBConfig.Validate(oDictList);
            }
            catch (Exception oException)
            {
                // A failure at Init, loading or validation stops the remaining steps; it is shown
                // to the user and logged.
                MessageBox.Show("We could not connect to Quickbooks.\r\nPlease make sure to accept the connection.\r\n\r\n.Reason: " + oException.Message);
                LogHelper.Error("Could not connect to quickbooks. Reason: " + oException.Message);
            }
        }

        /// <summary>
        /// Row object for lv_Config built by ConfigReload; Message is empty when the configured
        /// account exists and holds error text otherwise.
        /// </summary>
        private class AccountConfigItem
        {
            public string Title { get; set; }
            public string Description { get; set; }
            public string AccountName { get; set; }
            public string Message { get; set; }
        }

        private void lv_Config_AccountTitle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked text is the config title, used as the key for SetAccountNameByTitle.
            TextBlock oControl = (TextBlock)sender;
            string strTitle = oControl.Text;

            WindowSelectQuickbooksAccount oFrom = new WindowSelectQuickbooksAccount();
            oFrom.Owner = Session.Instance.MainWindow;
            oFrom.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Cancelling the dialog leaves the configuration untouched.
            if (oFrom.ShowDialog() == true)
            {
                // set new account to title
                string strNewAccountName = oFrom.QBAccountInfo.Name.ToLower();
                QBConfig.SetAccountNameByTitle(strTitle, strNewAccountName);
                QBConfig.SaveToRegistry();

                // Saved before the reload, so the list shows the new account and its
                // found/not-found message.
                ConfigReload();
            }
        }

        private void ConfigReload()
        {
            // Cleared first so rows are not appended twice on repeated reloads.
            lv_Config.Items.Clear();

            // load all accounts
            Dictionary<string, QBAccountInfo> oDictList = QBAccountBOL.GetAllAccountsByName(false);

            // fill view
            ICollection<QBConfigItem> oCollection = QBConfig.GetAccountsToConfigure();
            foreach(QBConfigItem oQBConfigItem in oCollection)
            {
                AccountConfigItem oItem = new AccountConfigItem();
                oItem.Title = oQBConfigItem.Title;
                oItem.Description = oQBConfigItem.Description;
                oItem.AccountName = oQBConfigItem.AccountName;
                // Example: an account configured as "Sales" is looked up as "sales"; if that key
                // is missing, the row shows the error message.
                if(oDictList.ContainsKey(oItem.AccountName.ToLower()))
                {
                    oItem.Message = "";
                }
                else
                {
                    oItem.Message = "ERROR: account " + oItem.AccountName + " not found. Please fix.";
                }

                lv_Config.Items.Add(oItem);
            }
        }

        private void btn_ConfigureToggle_Click(object sender, RoutedEventArgs e)
        {
            // The toggle state lives only in the button caption, so these two strings must match
            // exactly.
            if((string)btn_ConfigureToggle.Content == "[+] Show Account Configuration")
            {
                ConfigReload();
                btn_ConfigureToggle.Content = "[+] Hide Account Configuration";
                this.pn_Config.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btn_ConfigureToggle.Content = "[+] Show Account Configuration";
                this.pn_Config.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void btn_FetchOrders_Click(object sender, RoutedEventArgs e)
        {
            // prompt to select date range
            WindowSelectDate oFromSelectDate = new WindowSelectDate();
            // The default range runs from 30 days back to tomorrow, so orders from today are
            // included.
            oFromSelectDate.DateStart = DateTime.Today.AddDays(-30);
            oFromSelectDate.DateEnd = DateTime.Today.AddDays(1);

            DateTime oFixedDateStart = new DateTime(2014, 8, 25, 0, 0, 0);
            // Pulls the default start up to a fixed lower bound. Example: a default start 10 days
            // before the bound gives Days = 10 > 0, so the bound replaces it.
            if(oFixedDateStart.Subtract(oFromSelectDate.DateStart).Days > 0)
            {
                oFromSelectDate.DateStart = oFixedDateStart;
            }

            oFromSelectDate.Owner = Session.Instance.MainWindow;
            oFromSelectDate.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (oFromSelectDate.ShowDialog() == true)
            {
                // Copied before the worker starts, so the worker never reads the dialog.
                DateTime dtStart = oFromSelectDate.DateStart;
                DateTime dtEnd = oFromSelectDate.DateEnd;

                _oBusyWindow = new WindowBusyScreen();
                _oBusyWindow.Title = "Fetching orders...";
                _oBusyWindow.Message = "Please wait while we contact the server...";
                // The delegate returns null on success or error text on failure, handing the
                // outcome back to the busy window.
                _oBusyWindow.StartDialogAnonymous(delegate()
                {
                    try
                    {
                        List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.GetWebOrders(dtStart, dtEnd);
                        // The fetched orders are validated right away, with progress sent to the
                        // busy window.
                        oOrders = QuickbooksBOL.ValidateOrders(oOrders, (int i_iMaxValue, int i_iValue) => { _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue); }); // do validation

                        // Written only after fetch and validation both succeed;
                        // UpdateUIQuickbooksNotRunning parses it back for the "Last fetched"
                        // label.
                        RegistryHelper.QuickbooksFetchLastDate = DateTime.Now.ToString();

                        // BeginInvoke queues the list update on the UI thread without blocking the
                        // worker.
                        this.Dispatcher.BeginInvoke(
                            new Action(() => {
                                    // A null result shows an empty list instead.
                                    if (oOrders != null)
                                    {
                                        lv_Orders.ItemsSource = oOrders;
                                    }
                                    else
                                    {
                                        lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
                                    }
                            })
                        );

                        return null;
                    }
                    catch (Exception oException)
                    {
                        string strError = "Could not fetch order list. Reason: " + oException.Message;
                        // On failure the list is emptied, so stale orders are not left looking
                        // current.
                        this.Dispatcher.BeginInvoke(
                            new Action(() => { lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>(); })
                        );
                        return strError;
                    }
                });
            }
        }

        private void btn_ValidateOrders_Click(object sender, RoutedEventArgs e)
        {
            // read here on the UI thread: the worker below may not touch lv_Orders
            List<QuickbooksBOL.WebOrder> oOrders = (lv_Orders.ItemsSource as List<QuickbooksBOL.WebOrder>);
            // Replaces the field, so the progress callback below reports to this window.
            _oBusyWindow = new WindowBusyScreen();
            _oBusyWindow.Title = "Validating ...";
            _oBusyWindow.Message = "Validating Sales Receipts data against Quickbooks...";
            _oBusyWindow.StartDialogAnonymous(delegate()
            {
                try
                {
                    // oOrders was captured on the UI thread; the worker only replaces the
                    // reference, and the UI thread shows it.
                    oOrders = QuickbooksBOL.ValidateOrders(oOrders, (int i_iMaxValue, int i_iValue) => { _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue); });
                    this.Dispatcher.BeginInvoke(
                        new Action(() => { lv_Orders.ItemsSource = oOrders; })
                    );

                    return null;
                }
                catch (Exception oException)
                {
                    string strError = "Could not validate order list. Reason: " + oException.Message;
                    // A failed validation empties the list.
                    this.Dispatcher.BeginInvoke(
                        new Action(() => { lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>(); })
                    );
                    return strError;
                }
            });
        }

        private void btn_ImportOrders_Click(object sender, RoutedEventArgs e)
        {
            // Nothing selected stops here, before the confirmation prompt.
            if (lv_Orders.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select orders to insert");
                return;
            }
            else
            {
                // The prompt defaults to No, so only an explicit Yes proceeds to the insert.
                if (MessageBox.Show(Session.Instance.MainWindow, "Are you sure you wish to proceed?\r\n\r\nThis action cannot be undone. Missing items, new customers and sales receipts will be created", 
                                                                      "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // get selected
            List<QuickbooksBOL.WebOrder> oOrderList = new List<QuickbooksBOL.WebOrder>();
            // Copied into a new list, so the worker does not read lv_Orders.SelectedItems.
            foreach (var oItem in lv_Orders.SelectedItems)
            {
                oOrderList.Add((QuickbooksBOL.WebOrder)oItem);
            }
            // the whole list too, here on the UI thread: the worker below may not touch lv_Orders
            List<QuickbooksBOL.WebOrder> oOrders = lv_Orders.ItemsSource as List<QuickbooksBOL.WebOrder>;

            _oBusyWindow = new WindowBusyScreen();
            _oBusyWindow.Title = "Importing Sales Receipts";
            _oBusyWindow.Message = "Importing Sales Receipts...";
            _oBusyWindow.StartDialogAnonymous(delegate()
            {
                try
                {
                    // process
                    QuickbooksBOL.InsertOrders(oOrderList, (int i_iMaxValue, int i_iValue) => { _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue); });
                    // after process is complete we need to revalidate the screen. To get which has been created successfully and which hasn't
                    oOrders = QuickbooksBOL.ValidateOrders(oOrders, (int i_iMaxValue, int i_iValue) => { _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue); });
                    // The whole list, not just the inserted orders, is shown after revalidation,
                    // so statuses reflect the import.
                    this.Dispatcher.BeginInvoke(
                        new Action(() => 
                        { 
                            if(oOrders != null)
                            {
                                lv_Orders.ItemsSource = oOrders; 
                            }
                            else
                            {
                                lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
                            }
                        })
                    );

                    return null;
                }
                catch (Exception oException)
                {
                    string strError = "Could not import some orders list. Reason: " + oException.Message;
                    // On failure the view is emptied, even though some orders may already have
                    // been inserted.
                    this.Dispatcher.BeginInvoke(
                        new Action(() => { lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>(); })
                    );
                    return strError;
                }
            });
        }

        private void lv_Orders_OrderNo_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock oControl = (TextBlock)sender;
            string strOrderNo = oControl.Text;
            QuickbooksBOL.WebOrder oSelectedOrder = null;
            // The first order whose OrderNo equals the clicked text wins. Example: two rows with
            // "1001" both open the first one.
            foreach (var oItem in lv_Orders.Items)
            {
                QuickbooksBOL.WebOrder oOrder = oItem as QuickbooksBOL.WebOrder;
                if (oOrder.OrderNo == strOrderNo)
                {
                    oSelectedOrder = oOrder;
                    break;
                }
            }

            // If no order matches, nothing opens.
            if (oSelectedOrder != null)
            {
                // Shows the matched order's receipt in a maximized modal dialog.
                WindowProductReceipt oDlg = new WindowProductReceipt(oSelectedOrder.Receipt);
                oDlg.Owner = Session.Instance.MainWindow;
                oDlg.WindowState = WindowState.Maximized;
                oDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                oDlg.ShowDialog();
            }
        }

        private void btn_CreateMissingItems_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
