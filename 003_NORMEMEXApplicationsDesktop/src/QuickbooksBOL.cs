/*
 * Moves web shop orders into Quickbooks in stages. GetWebOrders fetches an order list as XML for a
 * date range, and ParseWebOrders turns it into WebOrder objects with their customer, billing,
 * shipping and item data. ValidateOrders then marks, on those same objects, which orders already
 * have a sales receipt in Quickbooks and which items are missing. Its UIImport flag decides which
 * orders CreateMissingItems and InsertOrders act on. InsertOrders adds or updates each customer,
 * creates missing items and enters one sales receipt per order, returning the failures as text,
 * while ItemName and NewItem keep item naming and creation the same in every stage.
 */
using NORMEMEX.Common.Helper;
using NORMEMEX.External.Quickbooks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace NORMEMEX.Applications.Desktop
{
    public class QuickbooksBOL
    {
        /// <summary>
        /// Receives the total number of steps and the current step. Each method here calls it with
        /// a value that starts at 1 and rises by one per call.
        /// </summary>
        public delegate void UpdateProgressCallback(int i_iMaximum, int i_iValue);

        /// <summary>
        /// One web order as parsed from the XML, plus UI fields that ValidateOrders fills in and
        /// that later stages read.
        /// </summary>
        public class WebOrder
        {
            public string OrderNo { get; set; }
            public string BatchNo { get; set; }
            public string PaymentMethod { get; set; }
            public decimal Amount { get; set; }
            /// <summary>
            /// Formats with the current culture. For example, an Amount of 1234.5 shows as
            /// "$1,234.50" where the group separator is a comma.
            /// </summary>
            public string AmountString { get { return String.Format("${0:#,0.00}", Amount); } }
            public DateTime Date { get; set; }
            public bool Success { get; set; }
            public string Status { get; set; }
            public string Receipt { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
            /// <summary>
            /// InsertOrders copies the Quickbooks customer's names, company, email, phone and
            /// billing address from BillingInfo. ShippingInfo supplies only the shipping address,
            /// and the top-level names only build the customer name used for lookup.
            /// </summary>
            public WebCustomer BillingInfo { get; set; }
            public WebCustomer ShippingInfo { get; set; }
            public List<WebItem> ItemList { get; set; }
            /// <summary>
            /// ValidateOrders resets and sets these fields. When UIImport is false, InsertOrders
            /// and CreateMissingItems skip the order.
            /// </summary>
            public string UIIcon { get; set; }
            public string UIMessageInfo { get; set; }
            public string UIMessageSuccess { get; set; }
            public string UIMessageError { get; set; }
            public bool UIImport { get; set; }
        }

        public class WebCustomer
        {
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
            public string BusinessName { get; set; }
            public string Address { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string ZIP { get; set; }
            public string Country { get; set; }
        }

        /// <summary>
        /// One order line. Type is compared against "Inventory", "Discount" and "Other Charge", and
        /// lines of any other type are left out of the Quickbooks sales receipt.
        /// </summary>
        public class WebItem
        {
            public string SKU { get; set; }
            public string UPC { get; set; }
            public string Description { get; set; }
            public string Type { get; set; }
            /// <summary>
            /// Used for Inventory and Other Charge lines. A Discount line always goes into the
            /// receipt with quantity 1.
            /// </summary>
            public int Quantity { get; set; }
            public decimal Rate { get; set; }
            public decimal RatePercent { get; set; }
        }

        /// <param name="i_oOrderList">new web orders to import into Quickbooks</param>
        /// <param name="i_oProgressFunc">function to call to report progress of the import</param>
        public static List<WebOrder> ValidateOrders(List<WebOrder> i_oOrderList, UpdateProgressCallback i_oProgressFunc)
        {
            // Progress is reported four times, with values 1 to 4. An empty or null list returns a
            // new empty list after only the first report, so the progress never reaches 4 in that
            // case.
            int iProgress = 0;
            int iProgressSteps = 4;

            i_oProgressFunc(iProgressSteps, ++iProgress);

            if (i_oOrderList == null || i_oOrderList.Count == 0)
                return new List<WebOrder>();

            // first check for already existing orders
            List<WebOrder> oOrdersToValidate = new List<WebOrder>();
            // The returned list is new, but it holds the caller's WebOrder objects. The UI fields
            // set below therefore change the orders that were passed in.
            oOrdersToValidate.AddRange(i_oOrderList);

            List<string> sOrderNumbers = new List<string>();
            // Every order starts as importable, with the accept icon and cleared messages. Without
            // this reset, messages from an earlier validation of the same objects would remain.
            foreach (WebOrder oOrder in oOrdersToValidate)
            {
                oOrder.UIIcon = "/Images/icon-accept.png";
                oOrder.UIMessageError = "";
                oOrder.UIMessageInfo = "";
                oOrder.UIMessageSuccess = "";
                oOrder.UIImport = true;
                // All order numbers are collected so that one lookup can check the whole batch.
                sOrderNumbers.Add(oOrder.OrderNo);
            }

            // find all item names first, because there can be many items in each order...
            Dictionary<string, bool> oFullItemNameList = new Dictionary<string, bool>();

            i_oProgressFunc(iProgressSteps, ++iProgress);
            // InsertOrders sets each sales receipt's RefNumber to the order number. A receipt
            // found under an order's number therefore means the order was imported before.
            Dictionary<string, QBSalesReceiptInfo> oExistingSalesReceipts =
                QBSalesReceiptBOL.FindSalesReceiptsByRefNumber(sOrderNumbers) ?? new Dictionary<string, QBSalesReceiptInfo>();
            // The lookup gives null when Quickbooks finds none of the orders (or fails): then no
            // order is marked as existing, and the item names are still collected.
            if (oExistingSalesReceipts != null)
            {
                foreach (WebOrder oOrder in oOrdersToValidate)
                {
                    // Matched orders are flagged so they are not imported, and their items are not
                    // collected or checked.
                    if (oExistingSalesReceipts.ContainsKey(oOrder.OrderNo))
                    {
                        oOrder.UIImport = false;
                        oOrder.UIIcon = "/Images/icon-info.png";
                        oOrder.UIMessageInfo = "Already in Quickbooks";
                    }
                    else
                    { // collect all unique item names
                        foreach (WebItem oItem in oOrder.ItemList)
                        {
                            // The dictionary is used as a set so each item name (ItemName, as
                            // checked below) is looked up only once across all orders.
                            string sItemName = ItemName(oItem);
                            if (!oFullItemNameList.ContainsKey(sItemName))
                                oFullItemNameList.Add(sItemName, true);
                        }
                    }
                }
            }

            // check item validity
            i_oProgressFunc(iProgressSteps, ++iProgress);
            // A single lookup checks every distinct item name of the importable orders. When the
            // result is null, every item of every order is reported as missing.
            Dictionary<string, QBItemInfo> oExistingItemsOrSKUs =
                QBItemBOL.FindItemsByNameOrNumber(oFullItemNameList.Keys);

            foreach (WebOrder oOrder in oOrdersToValidate)
            {
                // Orders already in Quickbooks keep their info icon and message.
                if (!oOrder.UIImport)
                    continue;
                StringBuilder sbMessage = new StringBuilder();
                // For example, if items A, B and C are in an order and only A exists, the message
                // becomes "OK to import, but missing item(s) will be created: B, C".
                foreach (WebItem oItem in oOrder.ItemList)
                {
                    // The same name rule as InsertOrders (ItemName).
                    string sItemName = ItemName(oItem);
                    if (oExistingItemsOrSKUs != null && oExistingItemsOrSKUs.ContainsKey(sItemName.ToLower()))
                        continue;
                    if (sbMessage.Length == 0)
                        sbMessage.Append("OK to import, but missing item(s) will be created: ");
                    else
                        sbMessage.Append(", ");
                    sbMessage.Append(sItemName);
                }
                oOrder.UIMessageError = sbMessage.ToString().Trim();
                // A missing item only changes the icon and message. UIImport stays true, so the
                // order is still imported, and InsertOrders or CreateMissingItems creates the
                // items.
                if (oOrder.UIMessageError != "")
                    oOrder.UIIcon = "/Images/icon-remove.png";
                else
                    oOrder.UIMessageSuccess = "OK to import";
            }

            i_oProgressFunc(iProgressSteps, ++iProgress);
            return oOrdersToValidate;
        }

        public static List<WebOrder> GetWebOrders(DateTime i_oDateStart, DateTime i_oDateEnd)
        {
            // query the .net /API service, get back XML string
            try
            {
                // Any exception from the request or from parsing is logged and becomes null.
                // ParseWebOrders also gives null for a missing or unparsable list, so callers must
                // check for null in either case.
                string sOrderListXml = ConnectionBOL.GetOrderListAsXML(i_oDateStart, i_oDateEnd);
                List<WebOrder> oWebOrders = ParseWebOrders(sOrderListXml);
                return oWebOrders;
            }
            catch (Exception oEx)
            {
                LogHelper.Error("QuickbooksBOL.GetWebOrders() got exception: " + oEx.Message);
                return null;
            }
        }

        /// <summary>
        /// parse XML OrderList and return List of WebOrder objects
        /// </summary>
        public static List<WebOrder> ParseWebOrders(string i_sXml)
        {
            // This stays null until the list parses. A null result means there was no usable
            // orderList, while an empty list means the list held no order that could be read.
            List<WebOrder> oWebOrders = null;

            // Parse order list in XML, extract orderList element
            string sOrderListElementText = XmlHelper.GetValue(i_sXml, "orderList");
            if (sOrderListElementText == null)
                return oWebOrders;

            XElement oOrderElementRoot = null;
            try
            {
                // Wrapping the extracted content in a single root element lets XElement.Parse
                // accept several sibling order elements.
                oOrderElementRoot = XElement.Parse("<orderList>" + sOrderListElementText + "</orderList>");
            }
            catch (Exception oEx)
            {
                LogHelper.Error("QuickbooksBOL:ParseWebOrders(): could not parse XML. Reason: " + oEx.Message);
                return oWebOrders;
            }
            oWebOrders = new List<WebOrder>();

            // Each order is parsed inside its own try block. An order that fails is logged and
            // dropped, and the others are still returned.
            foreach (var xOrderElement in oOrderElementRoot.Elements("order"))
            {
                try
                {
                    // parse order info
                    WebOrder oWebOrder = new WebOrder();
                    // The explicit string conversion of a missing element, where FirstOrDefault
                    // gives null, yields null. Absent tags therefore leave the string fields null
                    // instead of throwing.
                    oWebOrder.Amount = StringHelper.ParseDecimal((string)xOrderElement.Elements("amount").FirstOrDefault(), 0.0m);
                    oWebOrder.BatchNo = (string)xOrderElement.Elements("batchNo").FirstOrDefault();
                    oWebOrder.Date = StringHelper.ParseDateTime((string)xOrderElement.Elements("date").FirstOrDefault(), DateTime.Now);
                    oWebOrder.OrderNo = (string)xOrderElement.Elements("orderNo").FirstOrDefault();
                    oWebOrder.PaymentMethod = (string)xOrderElement.Elements("paymentMethod").FirstOrDefault();
                    oWebOrder.Status = (string)xOrderElement.Elements("status").FirstOrDefault();
                    // Only the exact text "1" counts as success, so "true", "0" or a missing tag
                    // all give false.
                    oWebOrder.Success = (string)xOrderElement.Elements("success").FirstOrDefault() == "1";
                    oWebOrder.Receipt = (string)xOrderElement.Elements("receipt").FirstOrDefault();

                    // First throws when the customer, billing or shipping element is missing. The
                    // catch below then drops the whole order.
                    XElement xCustomer = xOrderElement.Elements("customer").First();
                    XElement xBilling = xCustomer.Elements("billing").First();
                    XElement xShipping = xCustomer.Elements("shipping").First();

                    // parse customer info
                    oWebOrder.FirstName = (string)xCustomer.Elements("firstName").FirstOrDefault();
                    oWebOrder.MiddleName = (string)xCustomer.Elements("middleName").FirstOrDefault();
                    oWebOrder.LastName = (string)xCustomer.Elements("lastName").FirstOrDefault();
                    oWebOrder.Phone = (string)xCustomer.Elements("phone").FirstOrDefault();
                    oWebOrder.Email = (string)xCustomer.Elements("email").FirstOrDefault();

                    oWebOrder.BillingInfo = new WebCustomer();
                    oWebOrder.BillingInfo.FirstName = (string)xBilling.Elements("firstName").FirstOrDefault();
                    oWebOrder.BillingInfo.MiddleName = (string)xBilling.Elements("middleName").FirstOrDefault();
                    oWebOrder.BillingInfo.LastName = (string)xBilling.Elements("lastName").FirstOrDefault();
                    oWebOrder.BillingInfo.Phone = (string)xBilling.Elements("phone").FirstOrDefault();
                    oWebOrder.BillingInfo.Email = (string)xBilling.Elements("email").FirstOrDefault();
                    oWebOrder.BillingInfo.BusinessName = (string)xBilling.Elements("businessName").FirstOrDefault();
                    // Only the address1 element is read, into the single Address field.
                    oWebOrder.BillingInfo.Address = (string)xBilling.Elements("address1").FirstOrDefault();
                    oWebOrder.BillingInfo.City = (string)xBilling.Elements("city").FirstOrDefault();
                    oWebOrder.BillingInfo.State = (string)xBilling.Elements("state").FirstOrDefault();
                    oWebOrder.BillingInfo.ZIP = (string)xBilling.Elements("zip").FirstOrDefault();
                    oWebOrder.BillingInfo.Country = (string)xBilling.Elements("country").FirstOrDefault();

                    oWebOrder.ShippingInfo = new WebCustomer();
                    oWebOrder.ShippingInfo.FirstName = (string)xShipping.Elements("firstName").FirstOrDefault();
                    oWebOrder.ShippingInfo.MiddleName = (string)xShipping.Elements("middleName").FirstOrDefault();
                    oWebOrder.ShippingInfo.LastName = (string)xShipping.Elements("lastName").FirstOrDefault();
                    oWebOrder.ShippingInfo.Phone = (string)xShipping.Elements("phone").FirstOrDefault();
                    oWebOrder.ShippingInfo.Email = (string)xShipping.Elements("email").FirstOrDefault();
                    oWebOrder.ShippingInfo.BusinessName = (string)xShipping.Elements("businessName").FirstOrDefault();
                    oWebOrder.ShippingInfo.Address = (string)xShipping.Elements("address1").FirstOrDefault();
                    oWebOrder.ShippingInfo.City = (string)xShipping.Elements("city").FirstOrDefault();
                    oWebOrder.ShippingInfo.State = (string)xShipping.Elements("state").FirstOrDefault();
                    oWebOrder.ShippingInfo.ZIP = (string)xShipping.Elements("zip").FirstOrDefault();
                    oWebOrder.ShippingInfo.Country = (string)xShipping.Elements("country").FirstOrDefault();

                    // parse items info
                    oWebOrder.ItemList = new List<WebItem>();
                    // Collects item elements from every itemList child of the order. An order with
                    // no itemList gets an empty ItemList rather than null.
                    foreach (var xItem in xOrderElement.Elements("itemList").Elements("item"))
                    {
                        WebItem oItem = new WebItem();
                        oItem.SKU = (string)xItem.Elements("sku").FirstOrDefault();
                        oItem.UPC = (string)xItem.Elements("upc").FirstOrDefault();
                        oItem.Description = (string)xItem.Elements("description").FirstOrDefault();
                        oItem.Type = (string)xItem.Elements("type").FirstOrDefault();
                        oItem.Quantity = StringHelper.ParseInt32((string)xItem.Elements("quantity").FirstOrDefault(), 0);
                        oItem.Rate = StringHelper.ParseDecimal((string)xItem.Elements("rate").FirstOrDefault(), 0.0m);
                        oItem.RatePercent = StringHelper.ParseDecimal((string)xItem.Elements("ratePercent").FirstOrDefault(), 0.0m);
                        oWebOrder.ItemList.Add(oItem);
                    }
                    oWebOrders.Add(oWebOrder);
                }
                catch (Exception oEx)
                {
                    LogHelper.Error("QuickbooksBOL:ParseWebOrders(): could not parse data: " + oEx.Message);
                }
            }

            return oWebOrders;
        }

        public static string InsertOrders(List<WebOrder> i_oWebOrders, UpdateProgressCallback i_oProgressFunc)
        {
            // There is one progress step per order. Each step is reported before the order is
            // handled, so skipped and failed orders also advance the progress.
            int iProgress = 0;
            int iProgressSteps = i_oWebOrders.Count;

            // These dictionaries are created once per call and passed to every account, customer
            // and item lookup, so all orders in the call share them.
            Dictionary<string, QBAccountInfo> oFullAccountNameList = new Dictionary<string, QBAccountInfo>();
            Dictionary<string, QBCustomerInfo> oFullCustomerList = new Dictionary<string, QBCustomerInfo>();
            Dictionary<string, QBItemInfo> oFullItemNameList = new Dictionary<string, QBItemInfo>();

            // Gets one line per failure, each ending in "\r\n". The text is returned as-is and is
            // empty when nothing failed.
            StringBuilder sbRejectedItems = new StringBuilder();

            foreach (WebOrder oWebOrder in i_oWebOrders)
            {
                i_oProgressFunc(iProgressSteps, ++iProgress);

                try
                {
                    LogHelper.Info("QuickbooksBOL.InsertOrders(): Found order: " + oWebOrder.OrderNo
                        + ", amount: " + oWebOrder.Amount + ", date: " + oWebOrder.Date);
                    // These are orders that ValidateOrders found already recorded as a sales
                    // receipt.
                    if (!oWebOrder.UIImport)
                    { // assume that's because it was already entered in Quickbooks
                        LogHelper.Warning("QuickbooksBOL.InsertOrders(): skipping existing order (status = " + oWebOrder.Status);
                        continue;
                    }

                    // create new QBCustomer from WebOrder
                    string sCustomerName = (oWebOrder.FirstName + " " + oWebOrder.LastName).Trim();
                    if (sCustomerName == "")
                        sCustomerName = oWebOrder.Email;
                    bool bNewCustomer = false;
                    QBCustomerInfo oQBCustomer = QBCustomerBOL.FindCustomerByName(sCustomerName, oFullCustomerList);
                    if (oQBCustomer == null)
                    {
                        bNewCustomer = true;
                        oQBCustomer = new QBCustomerInfo();
                        oQBCustomer.Name = sCustomerName;
                    }
                    // An existing customer is overwritten with the order's billing data before it
                    // is updated, just as a new customer is filled in.
                    oQBCustomer.FirstName = oWebOrder.BillingInfo.FirstName;
                    oQBCustomer.MiddleName = oWebOrder.BillingInfo.MiddleName;
                    oQBCustomer.LastName = oWebOrder.BillingInfo.LastName;
                    oQBCustomer.CompanyName = oWebOrder.BillingInfo.BusinessName;
                    oQBCustomer.Email = oWebOrder.BillingInfo.Email;
                    oQBCustomer.Phone = oWebOrder.BillingInfo.Phone;
                    oQBCustomer.IsActive = true;
                    oQBCustomer.BillingAddress.Addr1 = oWebOrder.BillingInfo.Address;
                    oQBCustomer.BillingAddress.City = oWebOrder.BillingInfo.City;
                    oQBCustomer.BillingAddress.PostalCode = oWebOrder.BillingInfo.ZIP;
                    oQBCustomer.BillingAddress.State = oWebOrder.BillingInfo.State;
                    oQBCustomer.BillingAddress.Country = oWebOrder.BillingInfo.Country;
                    oQBCustomer.ShippingAddress.Addr1 = oWebOrder.ShippingInfo.Address;
                    oQBCustomer.ShippingAddress.City = oWebOrder.ShippingInfo.City;
                    oQBCustomer.ShippingAddress.PostalCode = oWebOrder.ShippingInfo.ZIP;
                    oQBCustomer.ShippingAddress.State = oWebOrder.ShippingInfo.State;
                    oQBCustomer.ShippingAddress.Country = oWebOrder.ShippingInfo.Country;

                    if (bNewCustomer)
                    {
                        LogHelper.Info("QuickbooksBOL.InsertOrders(): Adding new customer: " + sCustomerName);
                        if (!QBCustomerBOL.InsertCustomer(oQBCustomer))
                        {
                            LogHelper.Warning("QuickbooksBOL.InsertOrders(): Could not insert new customer: " + sCustomerName);
                            sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to insert customer " + sCustomerName + "\r\n");
                            continue;
                        }

                        // get actual customer reference from Quickbooks
                        oQBCustomer = QBCustomerBOL.FindCustomerByName(sCustomerName, oFullCustomerList);
                        if (oQBCustomer == null)
                        {
                            sbRejectedItems.Append("order #" + oWebOrder.OrderNo + " ERROR: failed to insert and lookup customer " + sCustomerName + "\r\n");
                            continue;
                        }
                    }
                    else
                        QBCustomerBOL.UpdateCustomer(oQBCustomer);

                    // The customer has already been inserted or updated at this point. An order
                    // later rejected for a bad item can therefore still have changed its customer
                    // in Quickbooks.
                    QBSalesReceiptInfo oSalesReceipt = new QBSalesReceiptInfo();
                    oSalesReceipt.Customer = oQBCustomer;
                    // The account is found by the name configured in QBConfig, using the shared
                    // account dictionary.
                    oSalesReceipt.DepositToAccount = QBAccountBOL.FindAccountByName(QBConfig.DepositAccountName, oFullAccountNameList);
                    // This RefNumber is what ValidateOrders searches for to recognise orders that
                    // were already imported.
                    oSalesReceipt.RefNumber = oWebOrder.OrderNo;
                    oSalesReceipt.TxnDate = oWebOrder.Date;
                    // For example, order 1001 in batch 7 gets the memo "Order #1001, Batch #7".
                    // Without a batch number, the memo is just "Order #1001".
                    oSalesReceipt.Memo = "Order #" + oWebOrder.OrderNo;
                    if (!String.IsNullOrEmpty(oWebOrder.BatchNo))
                        oSalesReceipt.Memo += ", Batch #" + oWebOrder.BatchNo;
                    // The flag lets the loop finish, so every bad item of the order is reported.
                    // Afterwards, the whole order is skipped and no sales receipt is entered.
                    bool bBadItem = false;
                    foreach (WebItem oWebItem in oWebOrder.ItemList)
                    {
                        string sItemName = ItemName(oWebItem);
                        // ItemName gives an empty string only when the SKU is empty and the
                        // trimmed description is empty too.
                        if (sItemName == "")
                        {
                            sbRejectedItems.Append("REJECTED order #" + oWebOrder.OrderNo + ": cannot insert items without SKU numbers. Item description: " + oWebItem.Description + "\r\n");
                            bBadItem = true;
                        }
                        else if (oWebItem.Type == "Inventory")
                        {
                            QBItemInfo oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                            if (oQBItem == null)
                            { // create item dynamically
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Inventory Item '" + sItemName + "' not found. Creating it.");
                                // The return value of InsertItem is not used here. The lookup that
                                // follows decides whether the item exists.
                                oQBItem = NewItem(oWebItem, sItemName, oFullAccountNameList);
                                QBItemBOL.InsertItem(oQBItem);
                                // clean
                                oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                                if (oQBItem == null)
                                {
                                    sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to insert and lookup item SKU: " + sItemName + ", Description: " + oWebItem.Description + "\r\n");
                                    bBadItem = true;
                                    // This continue moves on to the order's next item, not to the
                                    // next order.
                                    continue;
                                }
                            } // built oQBItem from webItem
                            // The web order's quantity and price are set on the looked-up item
                            // before it joins the receipt.
                            oQBItem.Quantity = oWebItem.Quantity;
                            // since we have a known rate on the WebItem from the web service, use that rate
                            oQBItem.Rate = (double)oWebItem.Rate;
                            oSalesReceipt.ItemList.Add(oQBItem);
                        }
                        else if (oWebItem.Type == "Discount")
                        {
                            QBItemInfo oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                            if (oQBItem == null)
                            { // create item dynamically
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Discount Item '" + sItemName + "' not found. Creating it.");
                                oQBItem = NewItem(oWebItem, sItemName, oFullAccountNameList);
                                QBItemBOL.InsertItem(oQBItem);
                                // clean
                                oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                                if (oQBItem == null)
                                {
                                    sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to insert and lookup Discount item SKU: " + sItemName + ", Description: " + oWebItem.Description + "\r\n");
                                    bBadItem = true;
                                    continue;
                                }
                            } // built oQBItem from webItem
                            // A discount goes in as one line with rate 0 and only a percentage.
                            // For example, a RatePercent of 10 becomes 10 on the receipt line.
                            oQBItem.Quantity = 1;
                            oQBItem.Rate = 0;
                            oQBItem.RatePercent = (double)oWebItem.RatePercent;
                            oSalesReceipt.ItemList.Add(oQBItem);
                        }
                        else if (oWebItem.Type == "Other Charge")
                        {
                            QBItemInfo oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                            if (oQBItem == null)
                            { // create item dynamically
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Other Charge Item '" + sItemName + "' not found. Creating it.");
                                oQBItem = NewItem(oWebItem, sItemName, oFullAccountNameList);
                                QBItemBOL.InsertItem(oQBItem);
                                // clean
                                oQBItem = QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList);
                                if (oQBItem == null)
                                {
                                    sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to insert and lookup Charge item SKU: " + sItemName + ", Description: " + oWebItem.Description + "\r\n");
                                    bBadItem = true;
                                    continue;
                                }
                            } // built oQBItem from webItem
                            // An Other Charge line uses the web quantity and price and carries no
                            // percentage.
                            oQBItem.Quantity = oWebItem.Quantity;
                            // since we have a known rate on the WebItem from the web service, use that rate
                            oQBItem.Rate = (double)oWebItem.Rate;
                            oQBItem.RatePercent = 0;
                            oSalesReceipt.ItemList.Add(oQBItem);
                        }
                    }
                    if (bBadItem)
                        continue;

                    LogHelper.Info("QuickbooksBOL.InsertOrders(): Inserting Sales Receipt...");
                    // If the receipt is rejected, a line is reported and the loop moves on.
                    // Nothing is retried, and the customer and items created for the order remain.
                    if (!QBSalesReceiptBOL.InsertSalesReceipt(oSalesReceipt))
                        sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to enter sales receipt\r\n");
                }
                catch (Exception oEx)
                {
                    // An unexpected error skips just this order. It is logged and added to the
                    // returned text.
                    LogHelper.Error("QuickbooksBOL.InsertOrders(): Got error: " + oEx.Message);
                    sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": " + oEx.Message + "\r\n");
                    continue;
                }
            }
            return sbRejectedItems.ToString();
        }

        /// <summary>
        /// Creates the missing items of the importable orders as InsertOrders would create them (same
        /// name rule, fields and configured accounts). Returns the items that could not be created.
        /// </summary>
        public static string CreateMissingItems(List<WebOrder> i_oWebOrders, UpdateProgressCallback i_oProgressFunc)
        {
            // When the list is null, the loop runs over an empty list. The method then returns an
            // empty string without any progress report.
            int iProgress = 0;
            Dictionary<string, QBAccountInfo> oFullAccountNameList = new Dictionary<string, QBAccountInfo>();
            Dictionary<string, QBItemInfo> oFullItemNameList = new Dictionary<string, QBItemInfo>();
            StringBuilder sbRejectedItems = new StringBuilder();

            foreach (WebOrder oWebOrder in i_oWebOrders ?? new List<WebOrder>())
            {
                i_oProgressFunc(i_oWebOrders.Count, ++iProgress);
                // Orders flagged as already imported are skipped, just as in InsertOrders.
                if (!oWebOrder.UIImport)
                    continue;
                foreach (WebItem oWebItem in oWebOrder.ItemList)
                {
                    string sItemName = ItemName(oWebItem);
                    // Skips items with an empty name, items of any type InsertOrders would not put
                    // on a receipt, and items a lookup already finds.
                    if (sItemName == "" || (oWebItem.Type != "Inventory" && oWebItem.Type != "Discount" && oWebItem.Type != "Other Charge")
                        || QBItemBOL.FindItemByNameOrNumber(sItemName, oFullItemNameList) != null)
                        continue;
                    // A failed insert is reported by order number. Unlike InsertOrders, it does
                    // not look the item up again afterwards.
                    if (!QBItemBOL.InsertItem(NewItem(oWebItem, sItemName, oFullAccountNameList)))
                        sbRejectedItems.Append("ERROR order #" + oWebOrder.OrderNo + ": failed to insert item SKU: " + sItemName + ", Description: " + oWebItem.Description + "\r\n");
                }
            }
            return sbRejectedItems.ToString();
        }

        /// <summary>
        /// The Quickbooks name of a web item: the SKU, or the trimmed description when the SKU is
        /// empty, cut to 30 characters (a 35-character description keeps only its first 30).
        /// </summary>
        private static string ItemName(WebItem i_oWebItem)
        {
            string sItemName = i_oWebItem.SKU;
            // Only an exactly empty SKU falls back to the description. A SKU of spaces is kept as
            // it is.
            if (sItemName == "")
                sItemName = i_oWebItem.Description.Trim();
            if (sItemName.Length > 30)
                sItemName = sItemName.Substring(0, 30);
            return sItemName;
        }

        /// <summary>
        /// A new Quickbooks item for a web item of type Inventory, Discount or Other Charge, with the
        /// configured accounts: a discount applies by percentage only, and only inventory has the
        /// asset and cost of goods accounts.
        /// </summary>
        private static QBItemInfo NewItem(WebItem i_oWebItem, string i_sItemName, Dictionary<string, QBAccountInfo> i_oFullAccountNameList)
        {
            // SKU has priority, if it exists. If no SKU, use item name
            QBItemInfo oQBItem = new QBItemInfo();
            // The name comes from ItemName, so it matches the later lookups in InsertOrders and
            // ValidateOrders.
            oQBItem.NameOrNumber = i_sItemName;
            oQBItem.BarCodeValue = i_oWebItem.UPC;
            oQBItem.Description = i_oWebItem.Description;
            oQBItem.IsActive = true;
            oQBItem.IsTaxIncluded = false;
            // The web Type text is stored unchanged as the Quickbooks item type.
            oQBItem.QBItemType = i_oWebItem.Type;
            oQBItem.Rate = (i_oWebItem.Type == "Discount") ? 0 : (double)i_oWebItem.Rate;
            oQBItem.RatePercent = (i_oWebItem.Type == "Discount") ? (double)i_oWebItem.RatePercent : 0;
            // Every item type gets the configured income account. The lookups use the caller's
            // account dictionary.
            oQBItem.IncomeAccount = QBAccountBOL.FindAccountByName(QBConfig.IncomeAccountName, i_oFullAccountNameList);
            if (i_oWebItem.Type == "Inventory")
            {
                oQBItem.InventoryAssetAccount = QBAccountBOL.FindAccountByName(QBConfig.InventoryAssetAccountName, i_oFullAccountNameList);
                oQBItem.COGSAccount = QBAccountBOL.FindAccountByName(QBConfig.COGSAccountName, i_oFullAccountNameList);
            }
            return oQBItem;
        }

    }
}
