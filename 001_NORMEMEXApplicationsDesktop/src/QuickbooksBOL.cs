/*
 * Fetches web orders as XML, turns them into plain order, customer and item objects, checks them
 * against QuickBooks and then writes the selected ones in. GetWebOrders and ParseWebOrders build
 * the order list, ValidateOrders fills each order's UI fields and UIImport flag, and InsertOrders
 * reads UIImport to pick the orders it turns into a customer, any missing items and one sales
 * receipt. The passes share state only through the WebOrder objects themselves. ParseWebOrders
 * never sets UIImport, so it stays false and InsertOrders skips every order unless ValidateOrders
 * ran on those same objects first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using NORMEMEX.Common.Helper;
using NORMEMEX.External.Quickbooks;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Static entry points that move web orders into QuickBooks, plus the plain data classes they
    /// exchange with the caller.
    /// </summary>
    public class QuickbooksBOL
    {
        /// <summary>
        /// One order as read from XML, plus UI fields written by ValidateOrders; UIImport is the
        /// flag InsertOrders checks before importing.
        /// </summary>
        public class WebOrder
        {
            public string OrderNo        { get; set; }
            public string BatchNo        { get; set; }
            public string PaymentMethod  { get; set; }
            public decimal Amount        { get; set; }
            /// <summary>
            /// Display form of Amount, e.g. 1234.5 gives "$1,234.50" and 0 gives "$0.00"; a
            /// negative amount keeps its sign after the dollar sign, as in "$-5.00".
            /// </summary>
            public string AmountString   { get { return String.Format("${0:#,0.00}", Amount); } }
            public DateTime Date         { get; set; }
            public bool Success          { get; set; }
            public string Status         { get; set; }
            public string Receipt        { get; set; }
            public string FirstName      { get; set; }
            public string MiddleName     { get; set; }
            public string LastName       { get; set; }
            public string Phone          { get; set; }
            public string Email          { get; set; }
            public WebCustomer BillingInfo    { get; set; }
            public WebCustomer ShippingInfo   { get; set; }
            public List<WebItem> ItemList     { get; set; }
            /// <summary>
            /// Image path chosen by ValidateOrders: accept when clean, info when already imported,
            /// remove when SKUs are missing.
            /// </summary>
            public string UIIcon         { get; set; }
            public string UIMessageInfo  { get; set; }
            public string UIMessageSuccess  { get; set; }
            public string UIMessageError { get; set; }
            /// <summary>
            /// Defaults to false, so an order is importable only after ValidateOrders sets it.
            /// </summary>
            public bool UIImport         { get; set; }
        }
        /// <summary>
        /// Contact and address data, used for both the billing and the shipping block of an order;
        /// Address holds only the address1 element.
        /// </summary>
        public class WebCustomer
        {
            public string FirstName  { get; set; }
            public string MiddleName { get; set; }
            public string LastName   { get; set; }
            public string Phone      { get; set; }
            public string Email      { get; set; }
            public string BusinessName { get; set; }
            public string Address    { get; set; }
            public string City       { get; set; }
            public string State      { get; set; }
            public string ZIP        { get; set; }
            public string Country    { get; set; }
        }
        /// <summary>
        /// One order line; Type picks the branch in InsertOrders ("Inventory", "Discount" or "Other
        /// Charge") and a line of any other type is left off the receipt.
        /// </summary>
        public class WebItem
        {
            public string SKU         { get; set; }
            public string UPC         { get; set; }
            public string Description { get; set; }
            public string Type        { get; set; }
            public int Quantity       { get; set; }
            public decimal Rate            { get; set; }
            public decimal RatePercent     { get; set; }
        }

        /// <summary>
        /// Called synchronously with the step count and the current step, both starting at 1.
        /// </summary>
        public delegate void UpdateProgressCallback(int i_iMaximum, int i_iValue);

        /// <summary>
        /// Marks every order for import, flags those whose OrderNo is already a sales receipt ref
        /// number, then reports SKUs not yet known as items. Orders are changed in place and
        /// returned in a new list holding the same objects.
        /// </summary>
        public static List<WebOrder> ValidateOrders(List<WebOrder> i_oOrderList, UpdateProgressCallback i_oProgressFunc)
        {
            int iProgression = 0;
            // Four progress steps: start, receipt lookup, item lookup and done.
            int iMaximum = 4;
            i_oProgressFunc(iMaximum, ++iProgression);

            // For null or empty input the callback has only reached step 1 of 4 when the empty
            // list is returned.
            if (i_oOrderList == null || i_oOrderList.Count == 0)
            {
                return new List<WebOrder>();
            }

            List<WebOrder> oFilteredOrderList = new List<WebOrder>();
            // Copies references only, so the UI fields set below also change the caller's objects.
            oFilteredOrderList.AddRange(i_oOrderList);

            List<string> oOrderNoList = new List<string>();
            
            foreach (WebOrder oOrder in oFilteredOrderList)
            {
                // Every order is reset first, so a repeated validation does not keep messages or
                // flags from an earlier run.
                oOrder.UIIcon = "/Images/icon-accept.png";
                oOrder.UIMessageError = "";
                oOrder.UIMessageInfo = "";
                oOrder.UIMessageSuccess = "";
                oOrder.UIImport = true;
                // Order numbers gathered here form the one batch query for existing receipts.
                oOrderNoList.Add(oOrder.OrderNo);
            }

            // Used as a set: SKUs from orders not already in QuickBooks, each added once; the bool
            // value is never read.
            Dictionary<string, bool> oItemNameDict = new Dictionary<string, bool>();

            // existing sales receipts
            {
                i_oProgressFunc(iMaximum, ++iProgression);
                // The result is keyed by receipt ref number, which InsertOrders fills with
                // OrderNo, so a match means the order was imported before.
                Dictionary<string, QBSalesReceiptInfo> oSalesReceiptDict = QBSalesReceiptBOL.FindSalesReceiptsByRefNumber(oOrderNoList);

                // When the lookup returns null, no order is flagged as existing and no SKU is
                // collected for the item lookup below.
                if (oSalesReceiptDict != null)
                {
                    // remove orders with existing QB SalesReceipt
                    foreach (WebOrder oOrder in oFilteredOrderList)
                    {
                        if (oSalesReceiptDict.ContainsKey(oOrder.OrderNo))
                        {
                            oOrder.UIImport = false;
                            oOrder.UIIcon = "/Images/icon-info.png";
                            oOrder.UIMessageInfo = "Already in Quickbooks";
                        }
                        else
                        {
                            // Only orders still headed for import add their SKUs, so the item
                            // query covers just those.
                            foreach (WebItem oLineItem in oOrder.ItemList)
                            {
                                if (!oItemNameDict.ContainsKey(oLineItem.SKU))
                                {
                                    oItemNameDict.Add(oLineItem.SKU, true);
                                }
                            }
                        }
                    }
                }
            }

            // existing items
            {
                i_oProgressFunc(iMaximum, ++iProgression);
                Dictionary<string, QBItemInfo> oItemListDict = QBItemBOL.FindItemsByNameOrNumber(oItemNameDict.Keys);

                foreach (WebOrder oOrder in oFilteredOrderList)
                {
                    // Orders flagged as already in QuickBooks keep their info message and get no
                    // item check.
                    if (oOrder.UIImport)
                    {
                        StringBuilder sbMissingSKU = new StringBuilder();

                        foreach (WebItem oLineItem in oOrder.ItemList)
                        {
                            // A null item dictionary makes every SKU count as missing; the SKU is
                            // lowercased for the lookup, so a match needs the key in lower case.
                            if (oItemListDict == null || !oItemListDict.ContainsKey(oLineItem.SKU.ToLower()))
                            {
                                // With B2 and C3 missing the text becomes "OK to import, but
                                // missing item(s) will be created: B2, C3"; the prefix is written
                                // only once.
                                if (sbMissingSKU.Length == 0)
                                {
                                    sbMissingSKU.Append("OK to import, but missing item(s) will be created: ");
                                }
                                else
                                {
                                    sbMissingSKU.Append(", ");
                                }
                                sbMissingSKU.Append(oLineItem.SKU);
                            }
                        }

                        // Missing SKUs only change the message and icon: UIImport stays true,
                        // because InsertOrders creates the missing items.
                        oOrder.UIMessageError = sbMissingSKU.ToString().Trim();
                        if (oOrder.UIMessageError != "")
                        {
                            oOrder.UIIcon = "/Images/icon-remove.png";
                        }
                        else
                        {
                            oOrder.UIMessageSuccess = "OK to import";
                        }
                    }
                }

                // Step 4 is reported only on this path, after both lookups.
                i_oProgressFunc(iMaximum, ++iProgression);
                return oFilteredOrderList;
            }
        }

        /// <summary>
        /// Returns null when fetching or parsing throws, and also when ParseWebOrders returns null,
        /// so callers must tell null apart from an empty list.
        /// </summary>
        public static List<WebOrder> GetWebOrders(DateTime i_oDateStart, DateTime i_oDateEnd)
        {
            try
            {
                string sOrders = ConnectionBOL.GetOrderListAsXML(i_oDateStart, i_oDateEnd);
                return ParseWebOrders(sOrders);
            }
            catch (Exception e)
            {
                LogHelper.Error("QuickbooksBOL.GetWebOrders() got exception: " + e.Message);
            }

            return null;
        }

        public static List<WebOrder> ParseWebOrders(string i_sXml)
        {
            List<WebOrder> oWebOrders = null;
            // The extracted content is used as the children of a rebuilt orderList element; a null
            // result means no order list and ends parsing with null.
            string sXmlOrders = XmlHelper.ExtractNodeValue(i_sXml, "orderList", false);
            if (sXmlOrders == null)
            {
                return oWebOrders;
            }

            XElement xElement = null;

            try
            {
                // Rewrapping gives XElement.Parse a single root; malformed content is logged and
                // null is returned.
                xElement = XElement.Parse("<orderList>" + sXmlOrders + "</orderList>");
            }
            catch (Exception e)
            {
                LogHelper.Error("QuickbooksBOL:ParseWebOrders(): could not parse XML. " +
                    "Reason: " + e.Message);
                return oWebOrders;
            }

            // From here the result is non-null, though it may stay empty when every order fails.
            oWebOrders = new List<WebOrder>();

            foreach (XElement xOrder in xElement.Elements("order"))
            {
                // Each order has its own try block, so one bad order is logged and dropped while
                // the rest are still parsed.
                try
                {
                    WebOrder oOrder = new WebOrder();
                    // The explicit string conversion of a missing element yields null; 0 and
                    // DateTime.Now are passed to the helpers as their second argument.
                    oOrder.Amount = StringHelper.ParseDecimal((string)xOrder.Elements("amount").FirstOrDefault(), 0);
                    oOrder.BatchNo = (string)xOrder.Elements("batchNo").FirstOrDefault();
                    oOrder.Date = StringHelper.ParseDateTime((string)xOrder.Elements("date").FirstOrDefault(), DateTime.Now);
                    oOrder.OrderNo = (string)xOrder.Elements("orderNo").FirstOrDefault();
                    oOrder.PaymentMethod = (string)xOrder.Elements("paymentMethod").FirstOrDefault();
                    oOrder.Status = (string)xOrder.Elements("status").FirstOrDefault();
                    // Only the exact text "1" counts as success; a missing element or any other
                    // text gives false.
                    oOrder.Success = (string)xOrder.Elements("success").FirstOrDefault() == "1" ? true : false;
                    oOrder.Receipt = (string)xOrder.Elements("receipt").FirstOrDefault();

                    // First() throws when customer, billing or shipping is absent, which drops the
                    // whole order through the catch below.
                    XElement xCustomer = xOrder.Elements("customer").First();
                    XElement xBilling = xCustomer.Elements("billing").First();
                    XElement xShipping = xCustomer.Elements("shipping").First();

                    // These top-level names come straight from the customer element; InsertOrders
                    // builds the customer name from them but fills the customer record from the
                    // billing block.
                    oOrder.FirstName = (string)xCustomer.Elements("firstName").FirstOrDefault();
                    oOrder.MiddleName = (string)xCustomer.Elements("middleName").FirstOrDefault();
                    oOrder.LastName = (string)xCustomer.Elements("lastName").FirstOrDefault();
                    oOrder.Phone = (string)xCustomer.Elements("phone").FirstOrDefault();
                    oOrder.Email = (string)xCustomer.Elements("email").FirstOrDefault();
                    
                    oOrder.BillingInfo = new WebCustomer();
                    oOrder.BillingInfo.FirstName = (string)xBilling.Elements("firstName").FirstOrDefault();
                    oOrder.BillingInfo.MiddleName = (string)xBilling.Elements("middleName").FirstOrDefault();
                    oOrder.BillingInfo.LastName = (string)xBilling.Elements("lastName").FirstOrDefault();
                    oOrder.BillingInfo.Phone = (string)xBilling.Elements("phone").FirstOrDefault();
                    oOrder.BillingInfo.Email = (string)xBilling.Elements("email").FirstOrDefault();
                    oOrder.BillingInfo.BusinessName = (string)xBilling.Elements("businessName").FirstOrDefault();
                    oOrder.BillingInfo.Address = (string)xBilling.Elements("address1").FirstOrDefault();
                    oOrder.BillingInfo.City = (string)xBilling.Elements("city").FirstOrDefault();
                    oOrder.BillingInfo.State = (string)xBilling.Elements("state").FirstOrDefault();
                    oOrder.BillingInfo.ZIP = (string)xBilling.Elements("zip").FirstOrDefault();
                    oOrder.BillingInfo.Country = (string)xBilling.Elements("country").FirstOrDefault();

                    oOrder.ShippingInfo = new WebCustomer();
                    oOrder.ShippingInfo.FirstName = (string)xShipping.Elements("firstName").FirstOrDefault();
                    oOrder.ShippingInfo.MiddleName = (string)xShipping.Elements("middleName").FirstOrDefault();
                    oOrder.ShippingInfo.LastName = (string)xShipping.Elements("lastName").FirstOrDefault();
                    oOrder.ShippingInfo.Phone = (string)xShipping.Elements("phone").FirstOrDefault();
                    oOrder.ShippingInfo.Email = (string)xShipping.Elements("email").FirstOrDefault();
                    oOrder.ShippingInfo.BusinessName = (string)xShipping.Elements("businessName").FirstOrDefault();
                    oOrder.ShippingInfo.Address = (string)xShipping.Elements("address1").FirstOrDefault();
                    oOrder.ShippingInfo.City = (string)xShipping.Elements("city").FirstOrDefault();
                    oOrder.ShippingInfo.State = (string)xShipping.Elements("state").FirstOrDefault();
                    oOrder.ShippingInfo.ZIP = (string)xShipping.Elements("zip").FirstOrDefault();
                    oOrder.ShippingInfo.Country = (string)xShipping.Elements("country").FirstOrDefault();

                    oOrder.ItemList = new List<WebItem>();
                    // Collects item children of every itemList element; with no itemList the order
                    // gets an empty item list, never null.
                    foreach (XElement xItem in xOrder.Elements("itemList").Elements("item"))
                    {
                        WebItem oItem = new WebItem();
                        oItem.SKU = (string)xItem.Elements("sku").FirstOrDefault();
                        oItem.UPC = (string)xItem.Elements("upc").FirstOrDefault();
                        oItem.Description = (string)xItem.Elements("description").FirstOrDefault();
                        oItem.Type = (string)xItem.Elements("type").FirstOrDefault();
                        // Unparsable or absent numbers go to the helpers with 0 as their second
                        // argument.
                        oItem.Quantity = StringHelper.ParseInt32((string)xItem.Elements("quantity").FirstOrDefault(), 0);
                        oItem.Rate = StringHelper.ParseDecimal((string)xItem.Elements("rate").FirstOrDefault(), 0);
                        oItem.RatePercent = StringHelper.ParseDecimal((string)xItem.Elements("ratePercent").FirstOrDefault(), 0);
                        oOrder.ItemList.Add(oItem);
                    }

                    oWebOrders.Add(oOrder);
                }
                catch (Exception e)
                {
                    LogHelper.Error("QuickbooksBOL:ParseWebOrders(): could not parse data: " + e.Message);
                }
            }

            return oWebOrders;
        }

        /// <summary>
        /// Imports each order flagged by ValidateOrders: finds or creates the customer, copies
        /// billing and shipping data onto it, builds a sales receipt with one line per known item
        /// type, creating items as needed, and inserts it. A null list throws before the loop;
        /// errors inside one order are logged and the next order continues.
        /// </summary>
        public static void InsertOrders(List<WebOrder> i_oWebOrders, UpdateProgressCallback i_oProgressFunc)
        {
            int iProgression = 0;
            int iMaximum = i_oWebOrders.Count;

            // These caches are passed into every lookup, so they are shared across all orders of
            // one call and dropped when it returns.
            Dictionary<string, QBAccountInfo> oAccountDict = new Dictionary<string, QBAccountInfo>();
            Dictionary<string, QBCustomerInfo> oCustomerNameDict = new Dictionary<string, QBCustomerInfo>();
            Dictionary<string, QBItemInfo> oItemListDict = new Dictionary<string, QBItemInfo>();

            foreach (WebOrder oOrder in i_oWebOrders)
            {
                // Progress advances before the skip check, so skipped orders still count toward
                // the maximum.
                i_oProgressFunc(iMaximum, ++iProgression);

                try
                {
                    LogHelper.Info("QuickbooksBOL.InsertOrders(): Found order: " + oOrder.OrderNo + 
                        ", amount: " + oOrder.Amount + ", date: " + oOrder.Date);

                    // Orders never validated also land here, since UIImport defaults to false.
                    if (!oOrder.UIImport)
                    {
                        LogHelper.Warning("QuickbooksBOL.InsertOrders(): skipping existing order (status = " + oOrder.Status);
                        continue;
                    }

                    // Null names concatenate as empty, so "" and "Doe" give "Doe", and two empty
                    // names give "" and fall back to Email.
                    string sCustomerName = (oOrder.FirstName + " " + oOrder.LastName).Trim();
                    if (sCustomerName == "")
                    {
                        sCustomerName = oOrder.Email;
                    }

                    bool bNewCustomer = false;
                    // Orders with the same customer name share one customer record, which each
                    // such order overwrites with its own billing data.
                    QBCustomerInfo oCustomer = QBCustomerBOL.FindCustomerByName(sCustomerName, oCustomerNameDict);

                    if (oCustomer == null)
                    {
                        bNewCustomer = true;
                        oCustomer = new QBCustomerInfo();
                        oCustomer.Name = sCustomerName;
                    }

                    // The customer record is filled from the billing block, not from the order's
                    // top-level name fields.
                    oCustomer.FirstName = oOrder.BillingInfo.FirstName;
                    oCustomer.MiddleName = oOrder.BillingInfo.MiddleName;
                    oCustomer.LastName = oOrder.BillingInfo.LastName;
                    oCustomer.CompanyName = oOrder.BillingInfo.BusinessName;
                    oCustomer.Email = oOrder.BillingInfo.Email;
                    oCustomer.Phone = oOrder.BillingInfo.Phone;
                    oCustomer.IsActive = true;

                    oCustomer.BillingAddress.Addr1 = oOrder.BillingInfo.Address;
                    oCustomer.BillingAddress.City = oOrder.BillingInfo.City;
                    oCustomer.BillingAddress.PostalCode = oOrder.BillingInfo.ZIP;
                    oCustomer.BillingAddress.State = oOrder.BillingInfo.State;
                    oCustomer.BillingAddress.Country = oOrder.BillingInfo.Country;

                    oCustomer.ShippingAddress.Addr1 = oOrder.ShippingInfo.Address;
                    oCustomer.ShippingAddress.City = oOrder.ShippingInfo.City;
                    oCustomer.ShippingAddress.PostalCode = oOrder.ShippingInfo.ZIP;
                    oCustomer.ShippingAddress.State = oOrder.ShippingInfo.State;
                    oCustomer.ShippingAddress.Country = oOrder.ShippingInfo.Country;

                    if (bNewCustomer)
                    {
                        LogHelper.Info("QuickbooksBOL.InsertOrders(): Adding new customer: " + sCustomerName);

                        // When the insert fails the order gets no sales receipt and the loop moves
                        // on.
                        if (!QBCustomerBOL.InsertCustomer(oCustomer))
                        {
                            LogHelper.Warning("QuickbooksBOL.InsertOrders(): Could not insert new customer: " + sCustomerName);
                            continue;
                        }
                        // The receipt uses the object from a fresh lookup rather than the one just
                        // built.
                        oCustomer = QBCustomerBOL.FindCustomerByName(sCustomerName, oCustomerNameDict);
                    }
                    else
                    {
                        // The update result is not checked; the receipt is built either way.
                        QBCustomerBOL.UpdateCustomer(oCustomer);
                    }

                    QBSalesReceiptInfo oSalesReceipt = new QBSalesReceiptInfo();
                    oSalesReceipt.Customer = oCustomer;
                    // The deposit account is looked up by configured name for every order through
                    // the shared cache.
                    oSalesReceipt.DepositToAccount = QBAccountBOL.FindAccountByName(QBConfig.DepositAccountName, oAccountDict);
                    // ValidateOrders matches this ref number to spot already imported orders, so
                    // it must stay equal to OrderNo.
                    oSalesReceipt.RefNumber = oOrder.OrderNo;
                    oSalesReceipt.TxnDate = oOrder.Date;
                    // e.g. "Order #1001" or, with a batch number, "Order #1001, Batch #B7".
                    oSalesReceipt.Memo = "Order #" + oOrder.OrderNo;

                    if (!String.IsNullOrEmpty(oOrder.BatchNo))
                    {
                        oSalesReceipt.Memo += ", Batch #" + oOrder.BatchNo;
                    }

                    foreach (WebItem oLineItem in oOrder.ItemList)
                    {
                        // Type is compared case-sensitively against three exact strings; lines
                        // matching none are not added to the receipt.
                        if (oLineItem.Type == "Inventory")
                        {
                            // A missing inventory item is created with income, inventory asset and
                            // COGS accounts, then read back; if that lookup returns null, the next
                            // assignment throws and the order's receipt is not inserted.
                            QBItemInfo oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);

                            if (oNewItem == null)
                            {
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Inventory Item '" + oLineItem.SKU + "' not found. Creating it.");

                                oNewItem = new QBItemInfo();
                                oNewItem.NameOrNumber = oLineItem.SKU;
                                oNewItem.BarCodeValue = oLineItem.UPC;
                                oNewItem.Description = oLineItem.Description;
                                oNewItem.IsActive = true;
                                oNewItem.IsTaxIncluded = false;
                                oNewItem.QBItemType = "Inventory";
                                oNewItem.Rate = (double)oLineItem.Rate;
                                oNewItem.RatePercent = 0;

                                oNewItem.IncomeAccount = 
                                    QBAccountBOL.FindAccountByName(QBConfig.IncomeAccountName, oAccountDict);

                                oNewItem.InventoryAssetAccount =
                                    QBAccountBOL.FindAccountByName(QBConfig.InventoryAssetAccountName, oAccountDict);

                                oNewItem.COGSAccount =
                                    QBAccountBOL.FindAccountByName(QBConfig.COGSAccountName, oAccountDict);

                                QBItemBOL.InsertItem(oNewItem);
                                oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);
                            }

                            // Quantity and rate on the item object carry this line's values onto
                            // the receipt.
                            oNewItem.Quantity = oLineItem.Quantity;
                            oNewItem.Rate = (double)oLineItem.Rate;
                            oSalesReceipt.ItemList.Add(oNewItem);
                        }
                        else if (oLineItem.Type == "Discount")
                        {
                            // A discount item is created with a percent rate and only an income
                            // account.
                            QBItemInfo oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);

                            if (oNewItem == null)
                            {
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Discount Item '" + oLineItem.SKU + "' not found. Creating it.");

                                oNewItem = new QBItemInfo();
                                oNewItem.NameOrNumber = oLineItem.SKU;
                                oNewItem.BarCodeValue = oLineItem.UPC;
                                oNewItem.Description = oLineItem.Description;
                                oNewItem.IsActive = true;
                                oNewItem.IsTaxIncluded = false;
                                oNewItem.QBItemType = "Discount";
                                oNewItem.Rate = 0;
                                oNewItem.RatePercent = (double)oLineItem.RatePercent;

                                oNewItem.IncomeAccount =
                                    QBAccountBOL.FindAccountByName(QBConfig.IncomeAccountName, oAccountDict);

                                QBItemBOL.InsertItem(oNewItem);
                                oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);
                            }

                            // Discount lines always go on the receipt as quantity 1 at rate 0,
                            // carrying only the percentage from the order line.
                            oNewItem.Quantity = 1;
                            oNewItem.Rate = 0;
                            oNewItem.RatePercent = (double)oLineItem.RatePercent;
                            oSalesReceipt.ItemList.Add(oNewItem);
                        }
                        else if (oLineItem.Type == "Other Charge")
                        {
                            // Other charges are created like discounts but with a fixed rate and
                            // no percentage.
                            QBItemInfo oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);

                            if (oNewItem == null)
                            {
                                LogHelper.Info("QuickbooksBOL.InsertOrders(): Other Charge Item '" + oLineItem.SKU + "' not found. Creating it.");

                                oNewItem = new QBItemInfo();
                                oNewItem.NameOrNumber = oLineItem.SKU;
                                oNewItem.BarCodeValue = oLineItem.UPC;
                                oNewItem.Description = oLineItem.Description;
                                oNewItem.IsActive = true;
                                oNewItem.IsTaxIncluded = false;
                                oNewItem.QBItemType = "Other Charge";
                                oNewItem.Rate = (double)oLineItem.Rate;
                                oNewItem.RatePercent = 0;

                                oNewItem.IncomeAccount =
                                    QBAccountBOL.FindAccountByName(QBConfig.IncomeAccountName, oAccountDict);

                                QBItemBOL.InsertItem(oNewItem);
                                oNewItem = QBItemBOL.FindItemByNameOrNumber(oLineItem.SKU, oItemListDict);
                            }

                            // Quantity and rate come from the line, and the percentage is forced
                            // to 0.
                            oNewItem.Quantity = oLineItem.Quantity;
                            oNewItem.Rate = (double)oLineItem.Rate;
                            oNewItem.RatePercent = 0;
                            oSalesReceipt.ItemList.Add(oNewItem);
                        }
                    }

                    LogHelper.Info("QuickbooksBOL.InsertOrders(): Inserting Sales Receipt...");
                    // The insert result is not checked; the order counts as done once this call
                    // returns without throwing.
                    QBSalesReceiptBOL.InsertSalesReceipt(oSalesReceipt);
                }
                catch (Exception e)
                {
                    // Only the message is logged; customers or items created before the error
                    // remain in QuickBooks.
                    LogHelper.Error("QuickbooksBOL.InsertOrders(): Got error: " + e.Message);
                }
            }
        }
    }
}
