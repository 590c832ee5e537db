/*
 * Drives the accounting screen's import calls and checks the results in CompanyFile's lists. Every
 * test starts with Connect, which resets the company file, opens QBDAL, loads the account mappings
 * and validates them against the accounts read back. Orders builds the site's order-list XML and
 * parses it with QuickbooksBOL.ParseWebOrders, so most tests shape orders without the site; only
 * FetchOrders reads them from the logged-in site. The usual path is ValidateOrders, which sets
 * each order's messages and import flag, then InsertOrders or CreateMissingItems, whose returned
 * report is empty when nothing failed. QBConfig and QBDAL are static, so a test that changes a
 * mapping sets it back.
 */
using NORMEMEX.Applications.Desktop;
using NORMEMEX.External.Quickbooks;
using QuickbooksStandIn;
using Xunit;

namespace NORMEMEX.Tests
{
    /// <summary>QuickBooks section: the screen's calls into QuickbooksBOL and the 002 library, against the QuickBooks stand-in.</summary>
    public class QuickbooksTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// Used only by the test that fetches orders from the site, which needs a login.
        /// </summary>
        private readonly SiteFixture _oSite;
        /// <summary>
        /// Ignores the (maximum, value) progress reports that ValidateOrders, InsertOrders and
        /// CreateMissingItems send.
        /// </summary>
        private static readonly QuickbooksBOL.UpdateProgressCallback NoProgress = (i_iMax, i_iValue) => { };

        public QuickbooksTests(SiteFixture i_oSite)
        {
            _oSite = i_oSite;
        }

        /// <summary>btn_Connect_Click on an empty company file (accounts only).</summary>
        private static bool Connect()
        {
            // The reset comes first so the connection opens on the fresh file; mappings are then
            // loaded and checked against the accounts read through that connection.
            CompanyFile.Reset();
            QBDAL.Init(null, "NORMEMEX Desktop");
            QBConfig.LoadFromRegistry();
            return QBConfig.Validate(QBAccountBOL.GetAllAccountsByName(false));
        }

        /// <summary>Orders as the site's GetOrderList (P7=1) gives them; each item is "sku|description|type|quantity|rate|ratePercent".</summary>
        private static List<QuickbooksBOL.WebOrder> Orders(params (string no, string first, string last, string[] items)[] i_oOrders)
        {
            // Each tuple becomes one order with amount 10, a fixed date and success 1; the same
            // person fills customer, billing and shipping, with billing city Portland.
            string sXml = "<response><orderList>";
            foreach (var o in i_oOrders)
            {
                string sPerson = "<firstName>" + o.first + "</firstName><lastName>" + o.last + "</lastName><email>" + o.first + "@example.com</email>";
                sXml += "<order><orderNo>" + o.no + "</orderNo><batchNo></batchNo><amount>10</amount><date>2024-03-01 14:05:00</date><success>1</success>"
                    + "<customer>" + sPerson + "<billing>" + sPerson + "<city>Portland</city></billing><shipping>" + sPerson + "</shipping></customer><itemList>";
                // Splits each item string on '|' into the six fields; an empty field writes an
                // empty element.
                foreach (string[] f in o.items.Select(i => i.Split('|')))
                    sXml += "<item><sku>" + f[0] + "</sku><description>" + f[1] + "</description><type>" + f[2] + "</type><quantity>" + f[3] + "</quantity><rate>" + f[4] + "</rate><ratePercent>" + f[5] + "</ratePercent></item>";
                sXml += "</itemList></order>";
            }
            return QuickbooksBOL.ParseWebOrders(sXml + "</orderList></response>");
        }

        [Fact]
        public void Connect_ChecksTheFiveAccountMappings_ThenOneIsChanged()
        {
            Assert.True(Connect());
            Assert.True(QBDAL.IsConnected);
            // The reset file holds six accounts.
            Assert.Equal(6, QBAccountBOL.GetAllAccountsByName(false).Count);
            Assert.Equal("undeposited funds", QBConfig.DepositAccountName);

            // The mapping is saved with a name that exists, so validation still passes.
            QBConfig.SetAccountNameByTitle("Income", "merchandise sales");
            QBConfig.SaveToRegistry();
            Assert.True(QBConfig.Validate(QBAccountBOL.GetAllAccountsByName(false)));
            // A mapping to an account that does not exist makes Validate return false.
            QBConfig.SetAccountNameByTitle("Income", "gone");
            Assert.False(QBConfig.Validate(QBAccountBOL.GetAllAccountsByName(false)));
            // Puts the Income mapping back in QBConfig for the tests that follow.
            QBConfig.SetAccountNameByTitle("Income", "sales");
        }

        [Fact]
        public void FetchOrders_FromTheSite_AreValidatedAgainstQuickbooks()
        {
            _oSite.LogIn();
            Assert.True(Connect());
            // SHIP is created first, so only the wine SKUs are reported missing.
            Assert.True(QBItemBOL.InsertItem(new QBItemInfo { NameOrNumber = "SHIP", Description = "Shipping", QBItemType = "Other Charge", IsActive = true, IncomeAccount = QBAccountBOL.FindAccountByName("sales") }));

            List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.ValidateOrders(QuickbooksBOL.GetWebOrders(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2)), NoProgress);
            // The site returns two orders for the first two days of March 2024.
            Assert.Equal(new[] { "10042", "10043" }, oOrders.Select(o => o.OrderNo));
            Assert.Equal("Portland", oOrders[0].BillingInfo.City);
            // The item rate parses to a decimal dollar amount.
            Assert.Equal(19.99m, oOrders[0].ItemList[0].Rate);
            Assert.Equal("OK to import, but missing item(s) will be created: RED-750", oOrders[0].UIMessageError);
            Assert.Equal("OK to import, but missing item(s) will be created: WHITE-750", oOrders[1].UIMessageError);
        }

        [Fact]
        public void Import_CreatesCustomerItemsAndReceipts_ThenValidateShowsThemImported()
        {
            Assert.True(Connect());
            // All three orders are for the same customer name; the billing city and middle name
            // are changed after parsing, before validation.
            List<QuickbooksBOL.WebOrder> oOrders = Orders(("1001", "Ann", "Lee", new[] { "NEW-1|New wine|Inventory|2|12.5|0", "SHIP|Shipping|Other Charge|1|7.5|0" }),
                ("1002", "Ann", "Lee", new[] { "NEW-1|New wine|Inventory|1|12.5|0", "DISC10|Ten off|Discount|1|0|10" }), ("1003", "Ann", "Lee", new[] { "NEW-1|New wine|Inventory|1|12.5|0" }));
            oOrders[1].BillingInfo.City = "Salem";
            oOrders[2].BillingInfo.City = "Bend";
            oOrders[2].BillingInfo.MiddleName = "Elizabeth";
            oOrders = QuickbooksBOL.ValidateOrders(oOrders, NoProgress);
            Assert.All(oOrders, o => Assert.True(o.UIImport));
            // Missing SKUs are listed once each, in order of first appearance.
            Assert.Equal("OK to import, but missing item(s) will be created: NEW-1, SHIP", oOrders[0].UIMessageError);

            // An empty report means no order was rejected or failed.
            Assert.Equal("", QuickbooksBOL.InsertOrders(oOrders, NoProgress));

            // Validating again marks every order as already imported and no longer ticked.
            oOrders = QuickbooksBOL.ValidateOrders(oOrders, NoProgress);
            Assert.All(oOrders, o => Assert.Equal("Already in Quickbooks", o.UIMessageInfo));
            Assert.All(oOrders, o => Assert.False(o.UIImport));
            // The three orders share one customer, whose billing city is the last order's, so each
            // import updated it.
            Dictionary<string, object> oCustomer = Assert.Single(CompanyFile.Lists["Customer"]);
            Assert.Equal("Bend", oCustomer["BillAddress.City"]);
            // The stored middle name is the first five characters of the name given.
            Assert.Equal("Eliza", oCustomer["MiddleName"]);
            // One item per SKU, in creation order, each of the kind its line type calls for.
            Assert.Equal(new[] { "ItemInventory", "ItemOtherCharge", "ItemDiscount" }, CompanyFile.Lists["Item"].Select(i => i["#Kind"]));
            Dictionary<string, object> oReceipt = CompanyFile.Lists["SalesReceipt"][0];
            Assert.Equal("Order #1001", oReceipt["Memo"]);
            // The receipt points at the customer by ListID, and line quantities are stored as
            // doubles.
            Assert.Equal(CompanyFile.Find("Customer", "Name", "Ann Lee")["ListID"], oReceipt["CustomerRef.ListID"]);
            Assert.Equal(2.0, ((List<Dictionary<string, object>>)oReceipt["#Lines"])[0]["SalesReceiptLineAdd.Quantity"]);
        }

        [Fact]
        public void Import_OrderWithALineWithoutSkuOrDescription_IsRejectedInTheReport()
        {
            Assert.True(Connect());
            // The first line has neither SKU nor description.
            List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.ValidateOrders(Orders(("1003", "Bo", "Ray", new[] { "||Inventory|1|5|0", "NEW-1|New wine|Inventory|1|12.5|0" }),
                ("1004", "Cy", "Fox", new[] { "NEW-1|New wine|Inventory|1|12.5|0" })), NoProgress);

            // The whole of order 1003 is rejected, its valid line included, with a CRLF-ended
            // report line, while order 1004 still goes in.
            Assert.Equal("REJECTED order #1003: cannot insert items without SKU numbers. Item description: \r\n", QuickbooksBOL.InsertOrders(oOrders, NoProgress));
            Assert.Equal(new[] { "1004" }, CompanyFile.Lists["SalesReceipt"].Select(r => r["RefNumber"]));
        }

        [Fact]
        public void RefusedRequestsAndNoConnection_FailWithoutThrowing()
        {
            Assert.True(Connect());
            QBCustomerInfo oCustomer = new QBCustomerInfo { Name = "Ann Lee", FirstName = "Ann", LastName = "Lee", IsActive = true };
            // A second insert of the same customer returns false instead of throwing.
            Assert.True(QBCustomerBOL.InsertCustomer(oCustomer));
            Assert.False(QBCustomerBOL.InsertCustomer(oCustomer));
            // An income account id that does not exist makes the insert fail, and no item is
            // created.
            Assert.False(QBItemBOL.InsertItem(new QBItemInfo { NameOrNumber = "X", QBItemType = "Other Charge", IncomeAccount = new QBAccountInfo { QuickBooksID = "NONE" } }));
            Assert.Null(QBItemBOL.FindItemByNameOrNumber("X"));
            // A deposit mapping to a missing account makes the receipt fail with an ERROR report
            // line; the finally block restores the default for later tests.
            QBConfig.DepositAccountName = "gone";
            try
            {
                List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.ValidateOrders(Orders(("1005", "Ann", "Lee", new[] { "SHIP|Shipping|Other Charge|1|7.5|0" })), NoProgress);
                Assert.Equal("ERROR order #1005: failed to enter sales receipt\r\n", QuickbooksBOL.InsertOrders(oOrders, NoProgress));
            }
            finally
            {
                QBConfig.DepositAccountName = "undeposited funds";
            }

            // After Dispose, reads return null rather than throwing.
            QBDAL.Dispose();
            Assert.False(QBDAL.IsConnected);
            Assert.Null(QBAccountBOL.GetAllAccountsByName(false));
            Assert.Null(QBCustomerBOL.FindCustomerByName("Ann Lee"));
        }

        [Fact]
        public void Delete_OfACustomerOrItemOnAReceipt_IsRefused_AnUnusedItemIsDeleted()
        {
            Assert.True(Connect());
            // Importing one order creates the customer, the NEW-1 item and a receipt that uses
            // both.
            Assert.Equal("", QuickbooksBOL.InsertOrders(QuickbooksBOL.ValidateOrders(Orders(("1001", "Ann", "Lee", new[] { "NEW-1|New wine|Inventory|1|12.5|0" })), NoProgress), NoProgress));
            QBItemInfo oUnused = new QBItemInfo { NameOrNumber = "SHIP", QBItemType = "Other Charge", IsActive = true, IncomeAccount = QBAccountBOL.FindAccountByName("sales") };
            Assert.True(QBItemBOL.InsertItem(oUnused));

            // The customer and item on the receipt cannot be deleted; the unused item can.
            Assert.False(QBCustomerBOL.DeleteCustomer(QBCustomerBOL.FindCustomerByName("Ann Lee")));
            Assert.False(QBItemBOL.DeleteItem(QBItemBOL.FindItemByNameOrNumber("NEW-1")));
            Assert.True(QBItemBOL.DeleteItem(oUnused));
            Assert.Single(CompanyFile.Lists["Customer"]);
            Assert.Equal(new object[] { "NEW-1" }, CompanyFile.Lists["Item"].Select(i => i["Name"]));
        }

        [Fact]
        public void InsertOrUpdateItem_ChangesAnExistingItem_AndItCanBeChangedAgain()
        {
            Assert.True(Connect());
            Assert.True(QBItemBOL.InsertItem(new QBItemInfo { NameOrNumber = "SHIP", Description = "Shipping", QBItemType = "Other Charge", Rate = 7.5, IsActive = true, IncomeAccount = QBAccountBOL.FindAccountByName("sales") }));
            // The lower-case name matches the existing SHIP item, so this updates it rather than
            // adding a second item.
            QBItemInfo oItem = new QBItemInfo { NameOrNumber = "ship", Description = "Ground shipping", BarCodeValue = "0042", QBItemType = "Other Charge", Rate = 8, IsActive = false };

            Assert.True(QBItemBOL.InsertOrUpdateItem(oItem));
            oItem.Rate = 9;
            // UpdateItem works on the same object after its rate changes.
            Assert.True(QBItemBOL.UpdateItem(oItem));
            QBItemInfo oFound = QBItemBOL.FindItemByNameOrNumber("SHIP");
            Assert.Equal(("Ground shipping", "0042", false, 9.0), (oFound.Description, oFound.BarCodeValue, oFound.IsActive, oFound.Rate));
        }

        [Fact]
        public void FindItems_ReadsItemsSoldAndBoughtOrPricedByPercent()
        {
            Assert.True(Connect());
            // Raw records give a service item with sales-and-purchase fields and an other-charge
            // item priced by percent.
            CompanyFile.Add("Item", new Dictionary<string, object> { { "Name", "INSTALL" }, { "#Kind", "ItemService" },
                { "ORSalesPurchase.SalesAndPurchase.SalesDesc", "Installation" }, { "ORSalesPurchase.SalesAndPurchase.SalesPrice", 40.0 } });
            CompanyFile.Add("Item", new Dictionary<string, object> { { "Name", "TIP" }, { "#Kind", "ItemOtherCharge" }, { "ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent", 15.0 } });

            // The returned keys are the lower-cased names.
            Dictionary<string, QBItemInfo> oItems = QBItemBOL.FindItemsByNameOrNumber(new[] { "INSTALL", "TIP" });
            Assert.Equal(("Installation", 40.0), (oItems["install"].Description, oItems["install"].Rate));
            // A missing description reads as "" and a missing price as 0.
            Assert.Equal(("", 0.0, 15.0), (oItems["tip"].Description, oItems["tip"].Rate, oItems["tip"].RatePercent));
        }

        [Fact]
        public void CreateMissingItems_CreatesThemWithTheConfiguredAccounts_ThenValidateFindsThem()
        {
            Assert.True(Connect());
            // A line without a SKU is named by its description, and a line without a description
            // by its SKU.
            List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.ValidateOrders(Orders(("1001", "Ann", "Lee",
                new[] { "NEW-1|New wine|Inventory|2|12.5|0", "|Old vine zinfandel|Inventory|1|9|0", "SHIP|Shipping|Other Charge|1|7.5|0", "FEE||Other Charge|1|2|0" })), NoProgress);
            Assert.Equal("OK to import, but missing item(s) will be created: NEW-1, Old vine zinfandel, SHIP, FEE", oOrders[0].UIMessageError);

            Assert.Equal("", QuickbooksBOL.CreateMissingItems(oOrders, NoProgress));

            Dictionary<string, object> oItem = CompanyFile.Find("Item", "Name", "NEW-1");
            // The inventory item gets the Cost of Goods Sold account, and its sales price comes
            // from the line rate of 12.5.
            Assert.Equal(CompanyFile.Find("Account", "Name", "Cost of Goods Sold")["ListID"], oItem["COGSAccountRef.ListID"]);
            Assert.Equal(12.5, oItem["SalesPrice"]);
            // Validating again finds all items, so the order is plain "OK to import";
            // CreateMissingItems created no customer.
            oOrders = QuickbooksBOL.ValidateOrders(oOrders, NoProgress);
            Assert.Equal("OK to import", oOrders[0].UIMessageSuccess);
            Assert.Equal("", oOrders[0].UIMessageError);
            Assert.Empty(CompanyFile.Lists["Customer"]);
        }
    }
}
