/*
 * Exercises the point-of-sale calls of ConnectionBOL against the site that SiteFixture serves:
 * loading products, groups and contacts, cart arithmetic on ProductInfo, card swipes, shipping and
 * tax, and submitting, voiding, refunding and crediting orders. Most tests first call LogIn so
 * Session holds a connection, then check Session's lists, the reply XML or the site's own data.
 * SaleXml and RED_LINE build the cents-based order XML a sale posts, and Sale and Listed chain a
 * submit to the order-list lookup. Any test that edits the site's data holds a lock on
 * Server.Site, and added products are removed in a finally block so the shared fixture keeps its
 * seeded data.
 */
using System.Text;
using CrmSite;
using NORMEMEX.Applications.Desktop;
using NORMEMEX.Common.Helper;
using Xunit;

namespace NORMEMEX.Tests
{
    public class PosTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// One server and session fixture is shared by every test in this class, so changes to site
        /// data carry over between tests unless they are undone.
        /// </summary>
        private readonly SiteFixture _oSite;

        public PosTests(SiteFixture i_oSite)
        {
            _oSite = i_oSite;
        }

        // Name/value pairs as <name><![CDATA[value]]></name>, the way the POS screens write their XML.
        private static StringBuilder Add(StringBuilder i_sb, params string[] i_aPairs)
        {
            // Steps through the array two at a time as name, value; the array must hold an even
            // count or i + 1 runs past its end. Returning the same builder lets callers chain
            // Append, as SaleXml and the shipping lambda do.
            for (int i = 0; i < i_aPairs.Length; i += 2)
                XmlHelper.AddValueCData(i_sb, i_aPairs[i], i_aPairs[i + 1]);
            return i_sb;
        }

        // The <ProductInfo> line BuildProductXml writes: two Red 750ml (3 lb each), no line discount.
        private const string RED_LINE = "<ProductInfo><id>11</id><name>Red 750ml</name><sku>RED-750</sku><weight>3</weight><price>1999</price>"
            + "<quantity>2</quantity><discount>0</discount><discount_amount>0</discount_amount><total>3998</total></ProductInfo>";

        // What btn_ProcessPayment_Click posts (cents): 39.98 less a 10 % cart discount (4.00), shipping 6.60, no tax.
        private static string SaleXml(string i_sPayment, int i_iPaid, int i_iGrandTotal = 4258)
        {
            // Worked totals: 3998 - 400 + 660 + 0 = 4258, the default grand total, and 400 is 10 %
            // of 3998 rounded. Only the payment field named by i_sPayment gets i_iPaid; the other
            // stays 0, so SaleXml("cash", 4000) pays 40.00 against 42.58.
            StringBuilder sb = new StringBuilder("<root><General><SubTotal>3998</SubTotal><GlobalDiscount>1000</GlobalDiscount>"
                + "<GlobalDiscountAmount>400</GlobalDiscountAmount><ShippingTotal>660</ShippingTotal><TaxTotal>0</TaxTotal>"
                + "<GrandTotal>" + i_iGrandTotal + "</GrandTotal><PaymentMethod>" + i_sPayment + "</PaymentMethod><PaymentArray>"
                + "<Cash>" + (i_sPayment == "cash" ? i_iPaid : 0) + "</Cash><Card>" + (i_sPayment == "card" ? i_iPaid : 0) + "</Card>"
                + "<Check>0</Check><CheckNumber></CheckNumber><StoreCredit>0</StoreCredit></PaymentArray><CardInfo>");
            Add(sb, "FirstName", "Jane", "LastName", "Doe", "Type", "visa", "Number", "4111111111111111", "Expiration", "2712", "Security", "123");
            // Append returns the builder, so the closing card tag and opening contact tag go in
            // before Add writes the contact pairs.
            Add(sb.Append("</CardInfo><Contact>"), "Email", "jane@example.com", "SendEmail", "false", "FirstName", "Jane", "LastName", "Doe",
                "ShippingAddress1", "1 Main St", "ShippingCity", "Portland", "ShippingState", "OR", "ShippingZIPCode", "97201");
            return sb.Append("</Contact></General>" + RED_LINE + "</root>").ToString();
        }

        /// <summary>
        /// Pays the full 4258 cents and returns the order number from the reply, so other tests can
        /// start from a fresh order of today.
        /// </summary>
        private static string Sale(string i_sPayment)
        {
            return XmlHelper.GetValue(ConnectionBOL.POSSubmitOrder(SaleXml(i_sPayment, 4258)), "orderno");
        }

        /// <summary>
        /// Reads the whole order list newest first; Single throws if the order is missing or listed
        /// twice.
        /// </summary>
        private static ProductOrderInfo Listed(string i_sOrderNo)
        {
            return ConnectionBOL.GetOrderList("date_created", "desc").Single(o => o.OrderNo == i_sOrderNo);
        }

        [Fact]
        public void OpenPos_LoadsProductsPageByPage_CountriesGroupsAndOrders()
        {
            _oSite.LogIn();
            // Submitted before the dated order list is read, so that list has at least one order
            // from this week to find.
            string sToday = Sale("cash");
            // Adds 26 products with ids 100 to 125, category 4 and price 500 cents; the lock keeps
            // server threads from reading the list while it changes.
            lock (_oSite.Server.Site)
                for (int i = 0; i < 26; i++)
                    _oSite.Server.Site.Data.Products.Add(new Product { Id = 100 + i, Name = "Glass " + i, Sku = "GLASS-" + i, Categories = "|4|", Price = 500 });
            try
            {
                // Fills Session.Instance.ProductList from the site; with 26 extra products the
                // load must read past a single small page to reach all of them.
                ConnectionBOL.POSGetProducts();
            }
            finally
            {
                // Removes the added ids even if the load throws, so later tests see only the
                // seeded products.
                lock (_oSite.Server.Site)
                    _oSite.Server.Site.Data.Products.RemoveAll(p => p.Id >= 100);
            }

            // 30 is the 4 seeded products plus the 26 added, which shows none were skipped or
            // repeated.
            Assert.Equal(30, Session.Instance.ProductList.Count);
            ProductInfo oSet = Session.Instance.ProductList.Single(p => p.ProductSKU == "RED-GIFT");
            // Prices come back in dollars (34.99m), weight as a string and several categories
            // joined by ", ".
            Assert.Equal(("Red Gift Set", "Wine, Gifts", 34.99m, "4"), (oSet.ProductName, oSet.ProductCategory, oSet.ProductPrice, oSet.ProductWeight));
            // Index 29 is the last product added, so the list keeps site order; its 500 cents
            // reads as 5m and category id 4 as its name.
            ProductInfo oLast = Session.Instance.ProductList[29];
            Assert.Equal(("GLASS-25", "Gifts", 5m), (oLast.ProductSKU, oLast.ProductCategory, oLast.ProductPrice));

            // Then the constructor's country combos, GetContactGroups' "id,name," lines and ReloadOrders' last week.
            Assert.Equal("Canada", ConnectionBOL.GetCountryList()["CA"]);
            string sGroups = ConnectionBOL.CRMGetContactGroupList();
            Assert.Equal("true", XmlHelper.ExtractNodeValue(sGroups, "success", false));
            // The data lines have the form "id,name,", so each is trimmed of spaces, tabs and
            // commas, split, and mapped name to id.
            Assert.Equal("8", XmlHelper.ExtractNodeValue(sGroups, "data", false).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim(' ', '\t', ',').Split(',')).ToDictionary(a => a[1], a => a[0])["Wholesale"]);
            // A week back to tomorrow takes in today's order, while order 10042 must fall outside
            // this range.
            ConnectionBOL.GetOrderList("date_created", "desc", DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Contains(Session.Instance.ProductOrderList, o => o.OrderNo == sToday);
            Assert.DoesNotContain(Session.Instance.ProductOrderList, o => o.OrderNo == "10042");
        }

        [Fact]
        public void Cart_SearchAddAndDiscount_GivesTotals()
        {
            _oSite.LogIn();
            ConnectionBOL.POSGetProducts();

            // WindowPOSItemSearch filters WindowPOS's clones of the product list with SearchString.
            List<ProductInfo> oCart = Session.Instance.ProductList.Select(p => (ProductInfo)p.Clone()).Where(p => p.SearchString("red")).ToList();
            Assert.Equal(new[] { "RED-750", "RED-GIFT" }, oCart.Select(p => p.ProductSKU));
            int iChanged = 0;
            // Counts PropertyChanged events across both lines; three assignments follow.
            oCart.ForEach(p => p.PropertyChanged += (s, e) => iChanged++);
            oCart[0].Quantity = 3;
            oCart[1].Quantity = 1;
            oCart[1].Discount = 15;
            // 3 x 19.99 = 59.97; 34.99 less 15 % is 29.7415, which rounds to 29.74.
            Assert.Equal((59.97m, 29.74m, 3), (oCart[0].FinalTotal, oCart[1].FinalTotal, iChanged));

            // Cart discount of 10 % as tb_GlobalDiscount_LostFocus rounds it, then CalculateTotalCost.
            decimal dSubTotal = oCart.Sum(p => p.FinalTotal);
            // 89.71 x 10 / 100 = 8.971, rounded to 8.97, leaving 80.74.
            decimal dDiscount = Math.Round(dSubTotal * 10m / 100, 2);
            Assert.Equal((89.71m, 8.97m, 80.74m), (dSubTotal, dDiscount, dSubTotal - dDiscount));

            // Removing a line sets its quantity to 0 first, so the re-total leaves it out.
            oCart[0].Quantity = 0;
            // With the first line at quantity 0 its total drops to 0, so only 29.74 remains.
            Assert.Equal(29.74m, oCart.Sum(p => p.FinalTotal));
        }

        [Fact]
        public void ShoppingCart_NewCart_AddsItemsAndSumsQuantityByName()
        {
            // The one-page POS builds a new ShoppingCart; adding to it needs no other set-up.
            ShoppingCart oCart = new ShoppingCart();
            // Adding the same product name twice merges into one entry, the list keeps first-seen
            // order, and 2 + 3 gives the quantity of 5.
            oCart.AddItem(new ProductInfo { ProductName = "Red 750ml" }, 2);
            oCart.AddItem(new ProductInfo { ProductName = "Red 750ml" }, 3);
            oCart.AddItem(new ProductInfo { ProductName = "Red Gift Set" }, 1);

            Assert.Equal(new[] { "Red 750ml", "Red Gift Set" }, oCart.ProductList.Select(p => p.ProductName));
            Assert.Equal((5, 1), (oCart.QuantityList["Red 750ml"], oCart.QuantityList["Red Gift Set"]));
        }

        [Fact]
        public void FindCustomer_ByEmailOrName_WithCardOnFile()
        {
            _oSite.LogIn();
            // The lock keeps server threads from reading the contact while its card fields change.
            lock (_oSite.Server.Site)
            {
                Dictionary<string, string> oBob = _oSite.Server.Site.Data.Contacts.Single(c => c["email"] == "bob@example.com");
                // The card fields are stored encrypted with the value 1001, and the search below
                // must decrypt them back to the plain values.
                oBob["type"] = CreditCardHelper.DataEncrypt("mastercard", 1001);
                oBob["number"] = CreditCardHelper.DataEncrypt("5555555555554444", 1001);
                oBob["expiration"] = CreditCardHelper.DataEncrypt("0328", 1001);
            }

            // Upper-case input still matches a lower-case email, and only part of the address is
            // given; Assert.Single requires exactly one hit.
            ContactInfo oJane = Assert.Single(ConnectionBOL.POSSearchContacts("JANE@example"));
            Assert.Equal(("Jane", "Doe", "5035550100", "OR", "97201", "|7|"), (oJane.FirstName, oJane.LastName, oJane.Phone, oJane.State, oJane.Zip, oJane.ContactGroup));
            // A fragment of the last name is enough to find the contact.
            ContactInfo oBobFound = Assert.Single(ConnectionBOL.POSSearchContacts("stone"));
            Assert.Equal(("Bob Stone", "mastercard", "5555555555554444", "0328"), (oBobFound.FullName, oBobFound.CCtype, oBobFound.CCNumber, oBobFound.CCExpiration));
            // No match gives an empty list rather than null.
            Assert.Empty(ConnectionBOL.POSSearchContacts("nobody"));
        }

        [Fact]
        public void SaveCustomer_CardEncryptedWithAccountId()
        {
            _oSite.LogIn();
            // btn_SaveContact_Click: card fields DataEncrypt-ed with the account id, groups by name.
            long lAccount = ConnectionBOL.CRMGetAccountID(out string sError);
            // Groups are given by name with a trailing comma and come back as the group id in pipe
            // form, "|7|".
            StringBuilder sb = Add(new StringBuilder("<ContactList><Contact>"), "Email", "ann@example.com", "FullName", "Ann Lee", "FirstName", "Ann",
                "LastName", "Lee", "Phone", "5035550111", "Address", "2 Oak St", "City", "Salem", "State", "OR", "ZIP", "97301", "Country", "US",
                "CardNumber", CreditCardHelper.DataEncrypt("4111111111111111", lAccount), "CardExpiration", CreditCardHelper.DataEncrypt("1227", lAccount),
                "CardType", CreditCardHelper.DataEncrypt("visa", lAccount), "ShippingState", "OR", "ShippingZIPCode", "97301", "notes", "", "Groups", "VIP,");
            // CRMPostContact returns true on success.
            Assert.True(ConnectionBOL.CRMPostContact(sb.Append("</Contact></ContactList>").ToString()));

            lock (_oSite.Server.Site)
                Assert.NotEqual("4111111111111111", _oSite.Server.Site.Data.Contacts.Single(c => c["email"] == "ann@example.com")["number"]);
            ContactInfo oAnn = Assert.Single(ConnectionBOL.POSSearchContacts("ann@"));
            Assert.Equal(("Ann Lee", "|7|", "97301", "visa", "4111111111111111", "1227"), (oAnn.FullName, oAnn.ContactGroup, oAnn.ShippingZip, oAnn.CCtype, oAnn.CCNumber, oAnn.CCExpiration));
        }

        [Fact]
        public void ReadCard_FromTrackData_ReaderErrorLogged()
        {
            _oSite.LogIn();

            // WindowPOSReadCard parses the whole buffer after each typed character, up to the closing Enter.
            StringBuilder sbCard = new StringBuilder();
            CreditCardHelper.RawCardInfo oCard = null;
            // Each character is appended and the whole buffer parsed again, as the dialog does; at
            // 20 characters the first track is still incomplete and must give null.
            foreach (char c in "%B4111111111111111^DOE/JANE^2712101000?;4111111111111111=2712101000?\r")
            {
                oCard = CreditCardHelper.ReadCardFromDevice(sbCard.Append(c).ToString());
                if (sbCard.Length == 20)
                    Assert.Null(oCard);
            }
            // The expiry is returned as "1227" from the track's "2712", and the name field before
            // and after "/" becomes last and first name.
            Assert.Equal(("4111111111111111", "visa", "1227", "JANE", "DOE"), (oCard.CardNo, oCard.CardType, oCard.ExpDate, oCard.FirstName, oCard.LastName));
            // The number must pass both the plain check and the check against its detected type.
            Assert.True(CreditCardHelper.IsCreditCardValid(oCard.CardNo) && CreditCardHelper.IsCreditCardValid(oCard.CardNo, oCard.CardType));

            // A swipe that never parses: the dialog logs reader error 900 with the buffer length.
            string sSmudged = "%B4111^SMUDGED\r";
            Assert.Null(CreditCardHelper.ReadCardFromDevice(sSmudged));
            // 15 is the length of sSmudged, counting the closing "\r".
            Assert.True(ConnectionBOL.PostSystemLog("reader error (900) length " + sSmudged.Length, "error"));
            lock (_oSite.Server.Site)
                Assert.Contains(_oSite.Server.Site.Logs, l => (l.Destination, l.Level, l.Message) == ("SystemLog", "error", "reader error (900) length 15"));
        }

        [Fact]
        public void ShippingAndTax_CalculatedForCartAndDestination()
        {
            _oSite.LogIn();
            // btn_CalculateShippingTax_Click: the given amounts only when auto-calc is unticked, then the destination.
            Func<string, string, string, string> Calculate = (i_sGiven, i_sCountry, i_sMethod) => ConnectionBOL.POSGetShippingAndTax(
                Add(new StringBuilder("<root><General>" + i_sGiven), "CountryTo", i_sCountry, "StateTo", "WA", "ZipTo", "98101", "Method", i_sMethod)
                .Append("<SubTotal>3998</SubTotal></General>" + RED_LINE + "</root>").ToString());
            // Returns the four reply values in order; GetValue gives null for a node the reply
            // lacks.
            Func<string, string[]> Read = r => new[] { "Shipping", "Tax", "HasError", "ErrorMessage" }.Select(n => XmlHelper.GetValue(r, n)).ToArray();

            // 6 lb x $1.10, and 6.5 % WA tax of 39.98.
            Assert.Equal(new[] { "660", "260", "0", null }, Read(Calculate("", "US", "ups_ground")));
            // Tax stays 260 for this destination because the state is still WA.
            Assert.Equal(new[] { "2520", "260", "0", null }, Read(Calculate("", "FR", "usps_priority")));
            // Given amounts come back as posted, tax 0 included.
            Assert.Equal(new[] { "500", "0", "0", null }, Read(Calculate("<ShippingAmount><![CDATA[500]]></ShippingAmount><TaxAmount><![CDATA[0]]></TaxAmount>", "US", "ups_ground")));
            // An unknown method gives shipping -1 with HasError 1 and a message, while tax is
            // still calculated.
            Assert.Equal(new[] { "-1", "260", "1", "Unknown shipping method teleport" }, Read(Calculate("", "US", "teleport")));
        }

        [Fact]
        public void Sale_Submitted_AppearsInOrdersTab()
        {
            _oSite.LogIn();

            string sReply = ConnectionBOL.POSSubmitOrder(SaleXml("card", 4258));
            string sOrderNo = XmlHelper.GetValue(sReply, "orderno");
            // The reply message repeats the order number and the "processed" status.
            Assert.Equal("Order " + sOrderNo + " processed", XmlHelper.GetValue(sReply, "message"));

            // ReloadOrders: a week back to tomorrow, newest first; the preview shows the receipt.
            ProductOrderInfo oOrder = ConnectionBOL.GetOrderList("date_created", "desc", DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"),
                DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")).Single(o => o.OrderNo == sOrderNo);
            // Amount comes back as a dollar string, and the transaction reference is "TX-" plus
            // the order number.
            Assert.Equal(("42.58", "card", "processed", "TX-" + sOrderNo, "POS"), (oOrder.Amount, oOrder.PaymentMethod, oOrder.Status, oOrder.TransactionReference, oOrder.Browser));
            // The receipt line shows 2 x 19.99 = 39.98.
            Assert.Contains("Red 750ml x2: $39.98", oOrder.Receipt);
            // GetOrderData returns the card fields as they were posted.
            ProductCardInfo oCard = ConnectionBOL.GetOrderData(sOrderNo);
            Assert.Equal(("visa", "4111111111111111", "2712"), (oCard.Type, oCard.Number, oCard.Expiration));

            // Cash paid in full goes through; short payment or a grand total that does not add up is refused.
            Assert.Equal("cash", Listed(Sale("cash")).PaymentMethod);
            // Cash of 4000 falls short of the 4258 grand total, so submission throws with both
            // amounts in dollars.
            Assert.Equal("The payments add up to $40.00, not the grand total $42.58",
                Assert.Throws<Exception>(() => ConnectionBOL.POSSubmitOrder(SaleXml("cash", 4000))).Message);
            // The payment equals the stated 4300, but 3998 - 400 + 660 + 0 is 4258, so the totals
            // check refuses the order.
            Assert.StartsWith("Subtotal - discount + shipping + tax is $42.58",
                Assert.Throws<Exception>(() => ConnectionBOL.POSSubmitOrder(SaleXml("card", 4300, 4300))).Message);
        }

        [Fact]
        public void Void_CardOrderOfTodayOnly()
        {
            _oSite.LogIn();
            ProductOrderInfo oOrder = Listed(Sale("card"));

            // Voiding needs the transaction reference, order number and amount string from the
            // listed order.
            Assert.Equal("Order " + oOrder.OrderNo + " voided", ConnectionBOL.POSVoidOrder(oOrder.TransactionReference, oOrder.OrderNo, oOrder.Amount));
            Assert.Equal("voided", Listed(oOrder.OrderNo).Status);

            // A second void of the same order throws and reports its current status.
            Assert.Equal("Error: Order " + oOrder.OrderNo + " is voided",
                Assert.Throws<Exception>(() => ConnectionBOL.POSVoidOrder(oOrder.TransactionReference, oOrder.OrderNo, oOrder.Amount)).Message);
            // Order 10042 is older than today, so voiding it is refused.
            Assert.StartsWith("Error: Only orders of today", Assert.Throws<Exception>(() => ConnectionBOL.POSVoidOrder("TX-9", "10042", "27.49")).Message);
        }

        [Fact]
        public void Refund_PartAccepted_MoreThanLeftRefused()
        {
            _oSite.LogIn();
            ProductOrderInfo oOrder = Listed(Sale("card"));
            Func<string, string> Refund = i_sCents => ConnectionBOL.POSRefundOrder(oOrder.TransactionReference, oOrder.OrderNo, i_sCents);

            // 4259 is one cent more than the 4258 paid.
            Assert.EndsWith("more than the $42.58 left on order " + oOrder.OrderNo, Assert.Throws<Exception>(() => Refund("4259")).Message);
            // After this refund of 1000 cents, 3258 remain.
            Assert.Equal("Refund of $10.00 on order " + oOrder.OrderNo + " approved", Refund("1000"));
            // 3259 is one cent over what remains.
            Assert.StartsWith("A refund of $32.59 is more than the $32.58 left", Assert.Throws<Exception>(() => Refund("3259")).Message);
            // Refunding exactly the remainder leaves nothing, and the order's status becomes
            // "refunded".
            Refund("3258");
            Assert.Equal("refunded", Listed(oOrder.OrderNo).Status);
        }

        [Fact]
        public void IssueCredit_ToCard()
        {
            _oSite.LogIn();
            // WindowIssueCredit.btn_Submit_Click: <root><data>...</data></root>, amount in cents.
            Func<string, string, string> Credit = (i_sNumber, i_sCents) => ConnectionBOL.POSIssueCredit(Add(new StringBuilder("<root><data>"),
                "FirstName", "Jane", "LastName", "Doe", "Email", "jane@example.com", "CardNumbers", i_sNumber, "CardType", "visa",
                "CardExp", "2712", "Amount", i_sCents).Append("</data></root>").ToString());

            // The reply gives the amount in dollars and only the last four digits of the card.
            Assert.Equal("Store credit of $25.00 issued to Jane Doe on card ending 1111", Credit("4111111111111111", "2500"));
            // An empty card number makes the call throw.
            Assert.Equal("A card number is needed", Assert.Throws<Exception>(() => Credit("", "2500")).Message);
        }
    }
}
