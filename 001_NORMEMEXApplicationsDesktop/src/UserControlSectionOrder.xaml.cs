/*
 * Lists orders for a date range and renders selected orders as HTML for preview, viewing and
 * printing. Reload reads the two date pickers, calls ConnectionBOL.GetOrderList with the current
 * sort fields inside a busy-screen delegate, and posts the results back through the Dispatcher
 * into the collection exposed by ProductOrderList. Sort changes the shared sort fields and
 * reloads. Changing the selection starts a thread running LivePreview, whose result reaches the
 * embedded browser only if that thread is still the latest preview. The context-menu and print
 * handlers fetch card data per order on the UI thread and open a WindowProductReceipt with the
 * assembled page.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace NORMEMEX.Applications.Desktop
{
    public partial class UserControlSectionOrder : UserControl, ICustomUserControl
    {
        delegate void NoArgDelegate();
        delegate void OneArgDelegate(string i_sArg);

        /// <summary>
        /// Cleared and refilled in place by Reload's dispatcher callback, so the instance returned
        /// by ProductOrderList stays the same across reloads.
        /// </summary>
        private ObservableCollection<ProductOrderInfo> _oProductOrderList = new ObservableCollection<ProductOrderInfo>();
        private Thread _oThread;
        private WindowBusyScreen _oBusyWindow;

        // sort
        public string _sSortBy = "id";
        /// <summary>
        /// Sort key and direction passed to every GetOrderList call; the default lists orders by
        /// id, newest first, until Sort changes them.
        /// </summary>
        public string _sSortDirection = "desc";
        public string _sLivePreviewText = "Please select an order to preview it";
        private Thread _oPreviewThread;

        public UserControlSectionOrder()
        {
            InitializeComponent();

            // Set default dates for orders list retrieval
            dt_From.DisplayDate = DateTime.Today.AddMonths(-3);
            // The start date is three months before today.
            dt_From.Text = dt_From.DisplayDate.ToShortDateString();

            // The end date is one day after today, so today itself lies inside the default range.
            dt_To.DisplayDate = DateTime.Today.AddDays(1);
            dt_To.Text = dt_To.DisplayDate.ToShortDateString();

            Reload();
        }

        public void Dispose()
        {
            // abort if it hasn't completed
            if (_oThread != null)
            {
                try { _oThread.Abort(); }
                catch { }
                _oThread = null;
            }

            // close the busy window
            if (_oBusyWindow != null)
            {
                // Only the busy window from the latest Reload is held, since each Reload
                // overwrites this field with a new one.
                _oBusyWindow.Stop();
                _oBusyWindow = null;
            }
        }

        private void Reload()
        {
            // Clears the preview pane before every fetch so it never shows an order from the
            // previous list.
            wb_Browser.NavigateToString("<p>No Receipt to display</p>");

            // Get the preset selected start and end dates
            var dtStart = dt_From.SelectedDate ?? dt_From.DisplayDate;
            // Uses the picked date when there is one and otherwise falls back to the DisplayDate
            // set in the constructor.
            var dtEnd = dt_To.SelectedDate ?? dt_To.DisplayDate;

            // Perform some checks on the dates
            if (dtEnd.Subtract(dtStart).TotalDays < 0)
            {
                MessageBox.Show("Invalid date range");
                return;
            }

            // disable buttons
            btn_Refresh.IsEnabled = false;

            // update status
            Session.Instance.MainWindow.UpdateStatus("Please wait... Fetching orders..");

            // show busy window
            _oBusyWindow = new WindowBusyScreen();
            // The busy window stays up while the delegate below runs; the delegate returns null on
            // success and the error text on failure.
            _oBusyWindow.Title = "Fetching orders...";
            _oBusyWindow.StartDialogAnonymous(delegate()
            {
                try
                {
                    // get order list
                    List<ProductOrderInfo> oOrderList = ConnectionBOL.GetOrderList(_sSortBy, _sSortDirection, dtStart.ToString("yyyy-MM-dd"), dtEnd.ToString("yyyy-MM-dd"));
                    
                    // update the list on the UI thread
                    Dispatcher.BeginInvoke(new Action(
                        delegate()
                        {
                            // re-enable submit button
                            btn_Refresh.IsEnabled = true;

                            // update status
                            Session.Instance.MainWindow.UpdateStatus("Found " + oOrderList.Count + " order(s) between " + dtStart.ToShortDateString() + " and " + dtEnd.ToShortDateString());

                            // clear list
                            _oProductOrderList.Clear();

                            // populate list
                            foreach (ProductOrderInfo oOrder in oOrderList)
                            {
                                // Adding items one by one into the existing collection, rather
                                // than swapping in a new one, keeps the same object that
                                // ProductOrderList hands out.
                                _oProductOrderList.Add(oOrder);
                            }
                        }));
                    // Both the success and error paths re-enable the Refresh button, so it can't
                    // stay disabled after a fetch ends either way.
                    return null;
                }
                catch (Exception exc)
                {
                    // on error report the reason on the UI thread
                    string sErrorMessage = "Could not fetch order list. Reason: " + exc.Message;
                    Dispatcher.BeginInvoke(new Action(
                        delegate()
                        {
                            // re-enable submit button
                            btn_Refresh.IsEnabled = true;

                            // show exception
                            if (exc is ThreadAbortException)
                            {
                                // An aborted fetch is reported only as aborted, without the
                                // exception text built above.
                                Session.Instance.MainWindow.UpdateStatus("Operation aborted");
                            }
                            else
                            {
                                Session.Instance.MainWindow.UpdateStatus(sErrorMessage);
                            }

                        }));
                    // The message is built outside the dispatcher callback so the same text serves
                    // both the status bar and the delegate's return value.
                    return sErrorMessage;
                }
            });
        }

        public ObservableCollection<ProductOrderInfo> ProductOrderList
        {
            get
            {
                return _oProductOrderList;
            }
        }

        // Context menu button events

        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // refresh the list
            Reload();
        }

        private void cm_OrderList_ViewOrder_Click(object sender, RoutedEventArgs e)
        {
            // The loop only takes the first selected item: the break after the try runs whether
            // the fetch succeeded or failed, and with no selection nothing happens.
            foreach (ProductOrderInfo oSelectedItem in lv_OrderQueue.SelectedItems)
            {
                try
                {
                    // This fetch runs synchronously on the UI thread, unlike the live preview,
                    // which runs on its own thread.
                    ProductCardInfo oOrder = ConnectionBOL.GetOrderData(oSelectedItem.OrderNo);

                    // set the html string for the builder to be output in the webbrowser
                    StringBuilder oOutput = new StringBuilder("<html><head><style>");
                    oOutput.Append("body { width: 800px; } \n");
                    oOutput.Append("body, table { font-family: arial; font-size: 14px;}  \n");
                    oOutput.Append("</style></head><body>");
                    // The receipt is appended as raw HTML and renders as markup, while each card
                    // field goes through HtmlText and shows as plain text.
                    oOutput.Append(oSelectedItem.Receipt);
                    oOutput.Append("<br/>");
                    oOutput.Append("<b>Credit Card Info</b>");
                    oOutput.Append("<table>");
                    oOutput.Append("<tr><td>Type</td><td>&nbsp</td><td>" + HtmlText(oOrder.Type) + "</td></tr>");
                    oOutput.Append("<tr><td>Number</td><td>&nbsp</td><td>" + HtmlText(oOrder.Number) + "</td></tr>");
                    oOutput.Append("<tr><td>Expiration</td><td>&nbsp</td><td>" + HtmlText(oOrder.Expiration) + "</td></tr>");
                    oOutput.Append("<tr><td>Security</td><td>&nbsp</td><td>" + HtmlText(oOrder.Security) + "</td></tr>");
                    oOutput.Append("</table>");
                    oOutput.Append("</body></html>");

                    // show window
                    new WindowProductReceipt(oOutput.ToString()) { Title = "View Order - " + oSelectedItem.OrderNo }.Show();
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Could not retrieve order.\nReason: " + exc.Message, "Information");
                }
                // abort after 1
                break;
            }
        }

        /// <summary>
        /// Builds the same card table as View Order but leaves out the receipt, so only the payment
        /// details are shown.
        /// </summary>
        private void cm_OrderList_ViewPayment_Click(object sender, RoutedEventArgs e)
        {
            foreach (ProductOrderInfo oSelectedItem in lv_OrderQueue.SelectedItems)
            {
                try
                {
                    ProductCardInfo oOrder = ConnectionBOL.GetOrderData(oSelectedItem.OrderNo);

                    // set the html string for the builder to be output in the webbrowser
                    StringBuilder oOutput = new StringBuilder("<html><head><style>");
                    oOutput.Append("body { width: 800px; } \n");
                    oOutput.Append("body, table { font-family: arial; font-size: 14px;}  \n");
                    oOutput.Append("</style></head><body>");
                    oOutput.Append("<br/>");
                    oOutput.Append("<b>Credit Card Info</b>");
                    oOutput.Append("<table>");
                    oOutput.Append("<tr><td>Type</td><td>&nbsp</td><td>" + HtmlText(oOrder.Type) + "</td></tr>");
                    oOutput.Append("<tr><td>Number</td><td>&nbsp</td><td>" + HtmlText(oOrder.Number) + "</td></tr>");
                    oOutput.Append("<tr><td>Expiration</td><td>&nbsp</td><td>" + HtmlText(oOrder.Expiration) + "</td></tr>");
                    oOutput.Append("<tr><td>Security</td><td>&nbsp</td><td>" + HtmlText(oOrder.Security) + "</td></tr>");
                    oOutput.Append("</table>");
                    oOutput.Append("</body></html>");

                    // show window
                    new WindowProductReceipt(oOutput.ToString()) { Title = "View Payment - " + oSelectedItem.OrderNo }.Show();

                }
                catch (Exception exc)
                {
                    MessageBox.Show("Could not retrieve order.\nReason: " + exc.Message, "Information");
                }
                // abort after 1
                break;
            }
        }

        private void cm_OrderList_ArchiveOrder_Click(object sender, RoutedEventArgs e)
        {
            // build the id list
            List<string> oSelectedList = new List<string>();
            foreach (ProductOrderInfo oSelectedItem in lv_OrderQueue.SelectedItems)
            {
                // All selected order numbers are collected so a single UpdateOrder call archives
                // them together; with no selection an empty list is still passed.
                oSelectedList.Add(oSelectedItem.OrderNo);
            }
            try
            {
                // update the selected items
                ConnectionBOL.UpdateOrder(oSelectedList, "status", "archived");
                // The list is reloaded only when UpdateOrder returns without throwing, so archived
                // orders drop out of view only after a successful update.
                Reload();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Could not archive order.\nReason: " + exc.Message, "Information");
            }
        }

        private void btn_PrintOrderWithCreditCard_Click(object sender, RoutedEventArgs e)
        {
            // Counts orders whose card data was fetched. For example, with three selected orders
            // and one failed fetch, two receipts are printed and one message box appears.
            int oCounter = 0;

            // set the html string for the builder to be output in the webbrowser
            StringBuilder oOutput = new StringBuilder("<html><head><style>");
            oOutput.Append("body { width: 800px; } \n");
            oOutput.Append("body, table { font-family: arial; font-size: 14px;}  \n");
            oOutput.Append("</style></head><body>");
            oOutput.Append("<script>window.print();</script>"); // print the content when the window loads

            foreach (ProductOrderInfo oSelectedItem in lv_OrderQueue.SelectedItems)
            {
                try
                {
                    // A failed fetch skips only that order; the loop carries on with the remaining
                    // selected items.
                    ProductCardInfo oOrder = ConnectionBOL.GetOrderData(oSelectedItem.OrderNo);

                    // add receipt to the stringbuilder
                    oCounter++;
                    oOutput.Append("************************************************************<br/>");
                    oOutput.Append("************************************************************<br/>");
                    oOutput.Append(oSelectedItem.Receipt);
                    oOutput.Append("<br/>");
                    oOutput.Append("<b>Credit Card Info</b>");
                    oOutput.Append("<table>");
                    oOutput.Append("<tr><td>Type</td><td>&nbsp</td><td>" + HtmlText(oOrder.Type) + "</td></tr>");
                    oOutput.Append("<tr><td>Number</td><td>&nbsp</td><td>" + HtmlText(oOrder.Number) + "</td></tr>");
                    oOutput.Append("<tr><td>Expiration</td><td>&nbsp</td><td>" + HtmlText(oOrder.Expiration) + "</td></tr>");
                    oOutput.Append("<tr><td>Security</td><td>&nbsp</td><td>" + HtmlText(oOrder.Security) + "</td></tr>");
                    oOutput.Append("</table>");
                    oOutput.Append("<br/>");
                    oOutput.Append("<br/>");
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Could not retrieve order.\nReason: " + exc.Message, "Information");
                }
            }
            // The closing tags are added even if every fetch failed, but the window opens only
            // when at least one receipt was added.
            oOutput.Append("</body></html>");
            // call print on all selected orders
            if (oCounter > 0)
            {
                // show window
                new WindowProductReceipt(oOutput.ToString()) { Title = "View orders" }.Show();
            }
        }

        /// <summary>
        /// Same flow as the credit-card print, but each order shows only its receipt and payment
        /// type, not the card number, expiration or security value.
        /// </summary>
        private void btn_PrintOrderWithoutCreditCard_Click(object sender, RoutedEventArgs e)
        {
            int oCounter = 0;

            // set the html string for the builder to be output in the webbrowser
            StringBuilder oOutput = new StringBuilder("<html><head><style>");
            oOutput.Append("body { width: 800px; } \n");
            oOutput.Append("body, table { font-family: arial; font-size: 14px;}  \n");
            oOutput.Append("</style></head><body>");
            oOutput.Append("<script>window.print();</script>"); // print the content when the window loads

            foreach (ProductOrderInfo oSelectedItem in lv_OrderQueue.SelectedItems)
            {
                try
                {
                    ProductCardInfo oOrder = ConnectionBOL.GetOrderData(oSelectedItem.OrderNo);

                    // add receipt to the stringbuilder
                    // add a thick line with blank ones at the top and bottom
                    oCounter++;
                    oOutput.Append("************************************************************<br/>");
                    oOutput.Append("************************************************************<br/>");
                    oOutput.Append(oSelectedItem.Receipt);
                    oOutput.Append("<br/>");
                    // Only the Type field of the fetched card data appears on this printout.
                    oOutput.Append("<b>Payment Type:</b>&nbsp;&nbsp;" + HtmlText(oOrder.Type));
                    oOutput.Append("<br/>");
                    oOutput.Append("<br/>");
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Could not retrieve order.\nReason: " + exc.Message, "Information");
                }
            }
            // closing tags
            oOutput.Append("</body></html>");

            // call print on all selected orders
            if (oCounter > 0)
            {
                // show window
                new WindowProductReceipt(oOutput.ToString()) { Title = "View and print orders" }.Show();
            }
        }

        private void Sort(object sender, RoutedEventArgs e)
        {
            // The header's Name doubles as the sort key sent to the server, so header names must
            // match the server's sortable fields.
            GridViewColumnHeader oHeader = (GridViewColumnHeader)sender;

            // toggle between asc and desc
            if (_sSortBy == oHeader.Name)
            {
                // Clicking the current sort column flips its direction: id desc becomes id asc,
                // and a second click makes it desc again.
                if (_sSortDirection == "asc")
                {
                    _sSortDirection = "desc";
                }
                else
                {
                    _sSortDirection = "asc";
                }
            }
            else
            {
                // Switching to a different column always starts ascending, whatever direction the
                // previous column had.
                _sSortDirection = "asc";
            }

            _sSortBy = oHeader.Name;

            // Every sort change refetches from the server instead of reordering the list locally.
            Reload();
        }

        private void lv_OrderQueue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // check if list is empty
            if (lv_OrderQueue.Items.Count <= 0) return;

            // check if nothing is selected
            if (lv_OrderQueue.SelectedItems.Count <= 0) return;

            // Each selection change starts a new thread; older preview threads keep running, but
            // their results are dropped once this field points elsewhere.
            try
            {
                // Get the first selected item
                ProductOrderInfo oSelectedItem = (ProductOrderInfo)lv_OrderQueue.SelectedItems[0];

                // Send to thread
                _oPreviewThread = new Thread(LivePreview);
                // The selected item is passed as the thread's start argument, so LivePreview works
                // on that item even if the selection changes meanwhile.
                _oPreviewThread.Start(oSelectedItem);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error: There was an error with the live preview. Please contact support@helpdesk.example with this message. Message: " + exc.Message);
            }
        }

        private void ReportPreviewThreadError(string i_sError)
        {
            // Navigate error message to string in webbrowser
            wb_Browser.NavigateToString(i_sError);
        }

        /// <summary>
        /// Runs through the Dispatcher from LivePreview, so the browser control is touched only on
        /// the UI thread.
        /// </summary>
        private void ReportPreviewThreadSuccess(string i_sOrder)
        {
            // Navigate order html to string in webbrowser
            wb_Browser.NavigateToString(i_sOrder);
        }

        // render a plain field value as html text
        private static string HtmlText(object i_oValue)
        {
            // Convert.ToString turns null into an empty string, so a missing field gives an empty
            // cell; HtmlEncode then shows characters such as < and & as text, for example <b>
            // appears literally as &lt;b&gt;.
            return WebUtility.HtmlEncode(Convert.ToString(i_oValue));
        }

        /// <summary>
        /// Runs on the preview thread started by the selection handler, so the blocking
        /// GetOrderData call doesn't freeze the list.
        /// </summary>
        public void LivePreview(object i_oOrderInfo)
        {
            ProductOrderInfo oOrderInfo = (ProductOrderInfo)i_oOrderInfo;
            try
            {
                ProductCardInfo oOrder = ConnectionBOL.GetOrderData(oOrderInfo.OrderNo);

                // set the html string for the builder to be output in the webbrowser
                StringBuilder oOutput = new StringBuilder("<html><head><style>");
                oOutput.Append("body { width: 800px; } \n");
                oOutput.Append("body, table { font-family: arial; font-size: 14px;}  \n");
                oOutput.Append("</style></head><body>");
                oOutput.Append(oOrderInfo.Receipt);
                oOutput.Append("<br/>");
                oOutput.Append("<b>Credit Card Info</b>");
                oOutput.Append("<table>");
                oOutput.Append("<tr><td>Type</td><td>&nbsp</td><td>" + HtmlText(oOrder.Type) + "</td></tr>");
                oOutput.Append("<tr><td>Number</td><td>&nbsp</td><td>" + HtmlText(oOrder.Number) + "</td></tr>");
                oOutput.Append("<tr><td>Expiration</td><td>&nbsp</td><td>" + HtmlText(oOrder.Expiration) + "</td></tr>");
                oOutput.Append("<tr><td>Security</td><td>&nbsp</td><td>" + HtmlText(oOrder.Security) + "</td></tr>");
                oOutput.Append("</table>");
                oOutput.Append("</body></html>");

                // The page is built completely on this thread, and only the finished string
                // crosses to the UI thread.
                string sLivePreviewSuccessOrder = oOutput.ToString();

                // On success send the order to be put in live preview, unless a later selection started another preview
                Thread oThread = Thread.CurrentThread;
                // The comparison happens when the callback runs on the UI thread. For example, if
                // A is selected and then B, and A's thread finishes after B's has started, the
                // field already holds B's thread, so A's page is discarded.
                Dispatcher.BeginInvoke(new Action(() => { if (_oPreviewThread == oThread) ReportPreviewThreadSuccess(sLivePreviewSuccessOrder); }));
            }
            catch (Exception exc)
            {
                // On failure a message box is shown from this thread, and the preview pane keeps
                // whatever it showed before.
                MessageBox.Show("Could not retrieve order.\nReason: " + exc.Message + ". Please do not rapidly click on the currently selected contact", "Information");
            }
        }
    }
}
