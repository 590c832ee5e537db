/*
 * Drives a QuickBooks link screen for connecting, mapping configured accounts, and fetching,
 * validating, importing and fixing web orders. A background thread polls once a second for the
 * QBW32.exe process and drops the QBDAL connection when that process is gone. It then has the UI
 * thread recompute which buttons and status images apply. Buttons unlock in order: connect needs
 * QuickBooks running, configure needs a connection, and the order actions also need
 * QBConfig.IsValidated, which the connect handler and ConfigReload refresh. Each order action runs
 * its work through a WindowBusyScreen off the UI thread and posts the resulting list back to
 * lv_Orders with Dispatcher.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;

using NORMEMEX.Common.Helper;
using NORMEMEX.External.Quickbooks;

namespace NORMEMEX.Applications.Desktop
{
  public partial class UserControlSectionQuickbooks : UserControl, ICustomUserControl
  {
    /// <summary>
    /// One row of lv_Config: a configured account entry plus Message, which is empty when the
    /// account name is found among the QuickBooks accounts and holds an error text otherwise.
    /// </summary>
    private class AccountConfigItem
    {
      public string Title { get; set; }
      public string Description { get; set; }
      public string AccountName { get; set; }
      public string Message { get; set; }
    }

    /// <summary>
    /// The polling thread and the latest busy screen are kept in fields so Dispose can stop both.
    /// </summary>
    private Thread _oThread = null;
    private WindowBusyScreen _oBusyWindow = null;

    public UserControlSectionQuickbooks()
    {
      InitializeComponent();

      pn_Config.Visibility = Visibility.Collapsed;
      this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
      this.Dispatcher.ShutdownFinished += Dispatcher_ShutdownFinished;

      // Shows the not-running state until the polling thread reports its first real check.
      UpdateUIQuickbooksNotRunning(false);

      _oThread = new Thread(CheckQuickbooksThreadProc);
      _oThread.Start();
    }

    /// <summary>
    /// Both shutdown events call Dispose; on the second call the thread and busy screen fields are
    /// already null and are left alone.
    /// </summary>
    void Dispatcher_ShutdownFinished(object sender, EventArgs e)
    {
      Dispose();
    }

    void Dispatcher_ShutdownStarted(object sender, EventArgs e)
    {
      Dispose();
    }

    public void Dispose()
    {
      // Aborting the polling thread ends its endless loop; exceptions from Abort are ignored so
      // the busy screen and connection are still released.
      if (_oThread != null)
      {
        try
        {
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

    /// <summary>
    /// Runs until the thread is aborted. Each pass checks for QBW32.exe and disposes an open
    /// connection when QuickBooks has exited. It then calls UpdateUIQuickbooksNotRunning through
    /// Dispatcher.Invoke, since the controls belong to the UI thread. An error in one pass is
    /// swallowed, so polling goes on a second later.
    /// </summary>
    private void CheckQuickbooksThreadProc()
    {
      try
      {
        while (true)
        {
          try
          {
            bool bQBw32exeIsRunning = ProcessHelper.IsRunning("QBW32.exe");

            if (!bQBw32exeIsRunning && QBDAL.IsConnected)
            {
              QBDAL.Dispose();
            }

            Dispatcher.Invoke(new Action(() =>
              {
                UpdateUIQuickbooksNotRunning(bQBw32exeIsRunning);
              }));
          }
          catch { }

          Thread.Sleep(1 * 1000);
        }
      }
      catch { }
    }

    /// <summary>
    /// Recomputes all button states and status images from three facts; configured implies
    /// connected, because bConfiguredToQuickbooks is true only when bConnectedToQuickbooks is.
    /// </summary>
    private void UpdateUIQuickbooksNotRunning(bool i_bIsQuickbooksRunning)
    {
      bool bConnectedToQuickbooks = QBDAL.IsConnected;
      bool bConfiguredToQuickbooks = bConnectedToQuickbooks && QBConfig.IsValidated;

      if (i_bIsQuickbooksRunning)
      {
        lbl_QuickbooksNotRunning.Visibility = Visibility.Collapsed;
      }
      else
      {
        lbl_QuickbooksNotRunning.Visibility = Visibility.Visible;
      }

      // Connect is offered only while QuickBooks runs and no connection exists; configure only
      // once connected; the three order buttons also need a validated configuration.
      btn_Connect.IsEnabled = i_bIsQuickbooksRunning && (!bConnectedToQuickbooks);
      btn_ConfigureToggle.IsEnabled = i_bIsQuickbooksRunning && bConnectedToQuickbooks;
      btn_FetchOrders.IsEnabled = i_bIsQuickbooksRunning && bConnectedToQuickbooks && bConfiguredToQuickbooks;
      btn_ValidateOrders.IsEnabled = i_bIsQuickbooksRunning && bConnectedToQuickbooks && bConfiguredToQuickbooks;
      btn_ImportOrders.IsEnabled = i_bIsQuickbooksRunning && bConnectedToQuickbooks && bConfiguredToQuickbooks;

      if (i_bIsQuickbooksRunning && bConnectedToQuickbooks)
      {
        img_Connect_Success.Visibility = Visibility.Visible;
        img_Connect_Failed.Visibility = Visibility.Collapsed;
      }
      else
      {
        img_Connect_Success.Visibility = Visibility.Collapsed;
        img_Connect_Failed.Visibility = Visibility.Visible;
      }

      if (i_bIsQuickbooksRunning && bConnectedToQuickbooks && bConfiguredToQuickbooks)
      {
        img_Configure_Success.Visibility = Visibility.Visible;
        img_Configure_Failed.Visibility = Visibility.Collapsed;
      }
      else
      {
        img_Configure_Success.Visibility = Visibility.Collapsed;
        img_Configure_Failed.Visibility = Visibility.Visible;
      }

      {
        // The fetch handler stores the last fetch time as text; an empty or unparsable value
        // clears the label.
        string sLastFetchDate = RegistryHelper.QuickbooksFetchLastDate;
        DateTime dtLastFetch;

        if (sLastFetchDate != "" && DateTime.TryParse(sLastFetchDate, out dtLastFetch))
        {
          string sLastFetchView = "on " + dtLastFetch.ToShortDateString();

          // Today is midnight, so a fetch earlier today gives a negative difference and shows
          // Today. A fetch yesterday at 10:00 gives 0.58 days, so Yesterday; one two days ago at
          // 10:00 gives 1.58, which keeps "on" plus the short date.
          if (DateTime.Today.Subtract(dtLastFetch).TotalDays <= 0)
          {
            sLastFetchView = "Today";
          }
          else if (DateTime.Today.Subtract(dtLastFetch).TotalDays <= 1)
          {
            sLastFetchView = "Yesterday";
          }

          lbl_FetchOrders.Text = "Last fetched " + sLastFetchView + " at " + dtLastFetch.ToShortTimeString();
        }
        else
        {
          lbl_FetchOrders.Text = "";
        }
      }
    }

    /// <summary>
    /// Drops any existing connection, then runs Init, loads the saved account configuration from
    /// the registry and passes the QuickBooks account list to QBConfig.Validate, in that order. The
    /// result shows on the next poll, which reads IsConnected and IsValidated.
    /// </summary>
    private void btn_Connect_Click(object sender, RoutedEventArgs e)
    {
      // A null application ID is passed straight to QBDAL.Init.
      string sApplicationID = null;

      if (QBDAL.IsConnected)
      {
        QBDAL.Dispose();
      }

      try
      {
        QBDAL.Init(sApplicationID, "NORMEMEX Desktop");

        QBConfig.LoadFromRegistry();
        var accounts = QBAccountBOL.GetAllAccountsByName(false);
        QBConfig.Validate(accounts);
      }
      catch (Exception exc)
      {
        // Any failure in the sequence is shown to the user and logged; the buttons then follow
        // whatever QBDAL reports on the next poll.
        MessageBox.Show("We could not connect to Quickbooks.\r\nPlease make sure to accept the connection.\r\n\r\n.Reason: " + exc.Message);
        LogHelper.Error("Could not connect to quickbooks. Reason: " + exc.Message);
      }
    }

    private void lv_Config_AccountTitle_MouseUp(object sender, MouseButtonEventArgs e)
    {
      // The clicked TextBlock's text is the configuration title used to pick the entry to change.
      TextBlock tbSender = (TextBlock)sender;
      string sTitle = tbSender.Text;

      WindowSelectQuickbooksAccount oWindow = new WindowSelectQuickbooksAccount();
      oWindow.Owner = Session.Instance.MainWindow;
      oWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

      if (oWindow.ShowDialog() == true)
      {
        // Stored lower-cased, matching the lower-cased lookup in ConfigReload.
        string sAccountName = oWindow.QBAccountInfo.Name.ToLower();

        QBConfig.SetAccountNameByTitle(sTitle, sAccountName);
        // Saved to the registry at once, so QBConfig.LoadFromRegistry on the next connect picks up
        // the change.
        QBConfig.SaveToRegistry();

        ConfigReload();
      }
    }

    /// <summary>
    /// Rebuilds lv_Config from QBConfig.GetAccountsToConfigure and marks each entry whose account
    /// name is not a key of the QuickBooks account list. It then validates again, so the configure
    /// status and order buttons follow on the next poll.
    /// </summary>
    private void ConfigReload()
    {
      lv_Config.Items.Clear();

      var accounts = QBAccountBOL.GetAllAccountsByName(false);

      var oConfigItems = QBConfig.GetAccountsToConfigure();
      foreach (QBConfigItem item in oConfigItems)
      {
        AccountConfigItem accountConfig = new AccountConfigItem();
        accountConfig.Title = item.Title;
        accountConfig.Description = item.Description;
        accountConfig.AccountName = item.AccountName;

        // The lookup lower-cases the configured name, so it finds only keys stored in lower case.
        if (accounts.ContainsKey(accountConfig.AccountName.ToLower()))
        {
          accountConfig.Message = "";
        }
        else
        {
          accountConfig.Message = "ERROR: account " + accountConfig.AccountName + " not found. Please fix.";
        }

        lv_Config.Items.Add(accountConfig);
      }

      QBConfig.Validate(accounts);
    }

    private void btn_ConfigureToggle_Click(object sender, RoutedEventArgs e)
    {
      // The button's label is the toggle state, so both label strings here must match the initial
      // Content exactly; any other text counts as the shown state and hides the panel.
      if ((string)btn_ConfigureToggle.Content == "[+] Show Account Configuration")
      {
        ConfigReload();
        btn_ConfigureToggle.Content = "[+] Hide Account Configuration";
        pn_Config.Visibility = Visibility.Visible;
      }
      else
      {
        btn_ConfigureToggle.Content = "[+] Show Account Configuration";
        pn_Config.Visibility = Visibility.Collapsed;
      }
    }

    private void btn_FetchOrders_Click(object sender, RoutedEventArgs e)
    {
      WindowSelectDate windowSelectDate = new WindowSelectDate();
      // The default range runs from 30 days ago up to tomorrow at midnight, so orders placed today
      // fall inside it.
      windowSelectDate.DateStart = DateTime.Today.AddDays(-30);
      windowSelectDate.DateEnd = DateTime.Today.AddDays(1);

      DateTime dtQuickbook_Product_Launch = new DateTime(2014, 08, 25);

      // Both dates are at midnight, so Days counts whole days; a default start before the fixed
      // date in dtQuickbook_Product_Launch is moved up to it.
      if (dtQuickbook_Product_Launch.Subtract(windowSelectDate.DateStart).Days > 0)
      {
        windowSelectDate.DateStart = dtQuickbook_Product_Launch;
      }

      windowSelectDate.Owner = Session.Instance.MainWindow;
      windowSelectDate.WindowStartupLocation = WindowStartupLocation.CenterOwner;

      if (windowSelectDate.ShowDialog() == true)
      {
        DateTime dtStart = windowSelectDate.DateStart;
        DateTime dtEnd = windowSelectDate.DateEnd;

        // Kept in the field so Dispose can stop it; the delegate returns null on success or an
        // error text.
        _oBusyWindow = new WindowBusyScreen();
        _oBusyWindow.Title = "Fetching orders...";
        _oBusyWindow.Message = "Please wait while we contact the server...";

        _oBusyWindow.StartDialogAnonymous(delegate()
        {
          try
          {
            List<QuickbooksBOL.WebOrder> orders = QuickbooksBOL.GetWebOrders(dtStart, dtEnd);

            // Fetched orders are validated at once, with progress reported to the busy screen.
            orders = QuickbooksBOL.ValidateOrders(orders,
              delegate(int i_iMaxValue, int i_iValue)
              {
                _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
              });

            // Written only after fetch and validation succeed; the polling thread shows it in
            // lbl_FetchOrders on its next pass, parsing it back with DateTime.TryParse.
            RegistryHelper.QuickbooksFetchLastDate = DateTime.Now.ToString();

            Dispatcher.BeginInvoke(new Action(() =>
            {
              // A null result is shown as an empty list.
              if (orders != null)
              {
                lv_Orders.ItemsSource = orders;
              }
              else
              {
                lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
              }
            }));

            return null;
          }
          catch (Exception exc)
          {
            string sError = "Could not fetch order list. Reason: " + exc.Message;

            // On failure the list is emptied and the error text is returned to the busy screen.
            Dispatcher.BeginInvoke(new Action(() =>
            {
              lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
            }));

            return sError;
          }
        });
      }
    }

    private void btn_ValidateOrders_Click(object sender, RoutedEventArgs e)
    {
      // Reads the list bound by the last fetch, here on the UI thread: the worker below may not
      // touch lv_Orders. The cast gives null if no list is bound.
      List<QuickbooksBOL.WebOrder> orders = lv_Orders.ItemsSource as List<QuickbooksBOL.WebOrder>;

      _oBusyWindow = new WindowBusyScreen();
      _oBusyWindow.Title = "Validating ...";
      _oBusyWindow.Message = "Validating Sales Receipts data against Quickbooks...";

      _oBusyWindow.StartDialogAnonymous(delegate()
      {
        try
        {
          orders = QuickbooksBOL.ValidateOrders(orders,
            delegate(int i_iMaxValue, int i_iValue)
            {
              _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
            });

          Dispatcher.BeginInvoke(new Action(() =>
          {
            lv_Orders.ItemsSource = orders;
          }));

          return null;
        }
        catch (Exception exc)
        {
          string sError = "Could not validate order list. Reason: " + exc.Message;

          Dispatcher.BeginInvoke(new Action(() =>
          {
            lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
          }));

          return sError;
        }
      });
    }

    private void btn_ImportOrders_Click(object sender, RoutedEventArgs e)
    {
      // Import works only on the selected rows, and the confirmation dialog defaults to No.
      if (lv_Orders.SelectedItems.Count == 0)
      {
        MessageBox.Show("Please select orders to insert");
        return;
      }

      if (MessageBox.Show(Session.Instance.MainWindow, "Are you sure you wish to proceed?\r\n\r\nThis action cannot be undone. Missing items, new customers and sales receipts will be created", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.No)
      {
        return;
      }

      // Selected items and the whole list are read on the UI thread, because the import runs on
      // another thread.
      List<QuickbooksBOL.WebOrder> orders = lv_Orders.ItemsSource as List<QuickbooksBOL.WebOrder>;
      List<QuickbooksBOL.WebOrder> orderList = new List<QuickbooksBOL.WebOrder>();
      foreach (QuickbooksBOL.WebOrder order in lv_Orders.SelectedItems)
      {
        orderList.Add(order);
      }

      _oBusyWindow = new WindowBusyScreen();
      _oBusyWindow.Title = "Importing Sales Receipts";
      _oBusyWindow.Message = "Importing Sales Receipts...";

      _oBusyWindow.StartDialogAnonymous(delegate()
      {
        try
        {
          string errorReport = QuickbooksBOL.InsertOrders(orderList,
            delegate(int i_iMaxValue, int i_iValue)
            {
              _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
            });

          // After the import, the whole list, not just the selected orders, is validated again so
          // every row's status is refreshed.
          orders = QuickbooksBOL.ValidateOrders(orders,
            delegate(int i_iMaxValue, int i_iValue)
            {
              _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
            });

          Dispatcher.BeginInvoke(new Action(() =>
          {
            if (orders != null)
            {
              lv_Orders.ItemsSource = orders;
            }
            else
            {
              lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
            }

            // Per-order failures come back as a report shown in WindowMessage while the delegate
            // still returns null; only an exception sends text to the busy screen.
            if (errorReport != null && errorReport != "")
            {
              WindowMessage.Show("Quickbooks Update", "We couldn't update all your orders into Quickbooks. Please review the details below.", errorReport);
            }
          }));

          return null;
        }
        catch (Exception exc)
        {
          string sError = "Could not import some orders list. Reason: "  + exc.Message;

          Dispatcher.BeginInvoke(new Action(() =>
          {
            lv_Orders.ItemsSource = new List<QuickbooksBOL.WebOrder>();
          }));

          return sError;
        }
      });
      
    }

    private void lv_Orders_OrderNo_MouseUp(object sender, MouseButtonEventArgs e)
    {
      TextBlock tbSender = (TextBlock)sender;
      string sOrderNo = tbSender.Text;

      QuickbooksBOL.WebOrder selectedOrder = null;

      // Finds the first listed order whose OrderNo equals the clicked text; with no match, nothing
      // opens.
      foreach (QuickbooksBOL.WebOrder order in lv_Orders.Items)
      {
        if (order.OrderNo == sOrderNo)
        {
          selectedOrder = order;
          break;
        }
      }

      if (selectedOrder != null)
      {
        // Shows that order's receipt as a maximized modal window over the main window.
        WindowProductReceipt form = new WindowProductReceipt(selectedOrder.Receipt);
        form.Owner = Session.Instance.MainWindow;
        form.WindowState = WindowState.Maximized;
        form.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        form.ShowDialog();
      }
    }

    private void btn_CreateMissingItems_Click(object sender, RoutedEventArgs e)
    {
      // Read on the UI thread, because the items are created on another thread.
      List<QuickbooksBOL.WebOrder> orders = lv_Orders.ItemsSource as List<QuickbooksBOL.WebOrder>;

      _oBusyWindow = new WindowBusyScreen();
      _oBusyWindow.Title = "Creating missing items";
      _oBusyWindow.Message = "Creating missing items...";

      _oBusyWindow.StartDialogAnonymous(delegate()
      {
        try
        {
          // Missing items are created for every order in the list, not only the selected ones.
          string errorReport = QuickbooksBOL.CreateMissingItems(orders,
            delegate(int i_iMaxValue, int i_iValue)
            {
              _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
            });

          // The list is validated again so the created items no longer show as missing.
          orders = QuickbooksBOL.ValidateOrders(orders,
            delegate(int i_iMaxValue, int i_iValue)
            {
              _oBusyWindow.UpdateProgressBar(i_iMaxValue, i_iValue);
            });

          Dispatcher.BeginInvoke(new Action(() =>
          {
            lv_Orders.ItemsSource = orders;
          }));

          // A non-empty report stays on the busy screen as its error.
          return errorReport;
        }
        catch (Exception exc)
        {
          // Unlike the other actions, an exception here leaves lv_Orders unchanged.
          return "Could not create missing items. Reason: " + exc.Message;
        }
      });
    }


  }
}
