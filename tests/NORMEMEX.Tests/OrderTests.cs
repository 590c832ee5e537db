using System.Net;
using System.Text;
using CrmSite;
using NORMEMEX.Applications.Desktop;
using NORMEMEX.Common.Helper;
using Xunit;

namespace NORMEMEX.Tests
{
    public class OrderTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _oSite;

        public OrderTests(SiteFixture i_oSite)
        {
            _oSite = i_oSite;
        }

        private Order SiteOrder(string i_sOrderNo)
        {
            lock (_oSite.Server.Site)
            {
                // The Order returned is the object the site keeps, so callers that change it lock
                // the site again.
                return _oSite.Server.Site.Data.Orders.First(o => o.OrderNo == i_sOrderNo);
            }
        }

        [Fact]
        public void GetOrderList_ListsDateRangeSortedByColumn()
        {
            _oSite.LogIn();

            // The date range counts both ends. A range with the same start and end date still
            // finds that day's order.
            List<ProductOrderInfo> oList = ConnectionBOL.GetOrderList("order_no", "desc", "2024-03-01", "2024-03-02");
            Assert.Equal(new[] { "10043", "10042" }, oList.Select(o => o.OrderNo));
            ProductOrderInfo oOrder = oList[1];
            // Value tuples compare element by element, so one assert checks five fields. Amount
            // and Date stay strings exactly as the site sent them.
            Assert.Equal(("27.49", "1", "processed", "10.0.0.5", "2024-03-01 14:05:00"), (oOrder.Amount, oOrder.Success, oOrder.Status, oOrder.IP, oOrder.Date));
            Assert.Equal("<p>Order 10042: Red 750ml x1</p>", oOrder.Receipt);

            Assert.Equal(new[] { "10043" }, ConnectionBOL.GetOrderList("date_created", "asc", "2024-03-02", "2024-03-02").Select(o => o.OrderNo));
        }

        [Fact]
        public void GetOrderList_QuickbooksForm_ParsesAsWebOrders()
        {
            _oSite.LogIn();

            // The same orders come back as WebOrder objects, with decimal amounts and DateTime
            // dates, and the second of them is 10043.
            List<QuickbooksBOL.WebOrder> oOrders = QuickbooksBOL.GetWebOrders(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2));
            Assert.Equal(2, oOrders.Count);
            QuickbooksBOL.WebOrder oOrder = oOrders[1];
            Assert.Equal(("10043", "B-2", 35.98m, true, new DateTime(2024, 3, 2, 10, 30, 0)), (oOrder.OrderNo, oOrder.BatchNo, oOrder.Amount, oOrder.Success, oOrder.Date));
            Assert.Equal(("Bob", "Stone Cellars", "98101"), (oOrder.FirstName, oOrder.BillingInfo.BusinessName, oOrder.BillingInfo.ZIP));
            QuickbooksBOL.WebItem oItem = Assert.Single(oOrder.ItemList);
            // One line of 2 at 17.99 gives 35.98, the order amount checked above.
            Assert.Equal(("WHITE-750", "Inventory", 2, 17.99m), (oItem.SKU, oItem.Type, oItem.Quantity, oItem.Rate));
        }

        [Fact]
        public void GetOrderData_GivesCardFields_DecryptedWhenEncrypted()
        {
            _oSite.LogIn();

            // The card is stored unencrypted, so the number comes back masked and the expiry
            // without its slash.
            ProductCardInfo oCard = ConnectionBOL.GetOrderData("10042");
            Assert.Equal(("10042", "visa", "************1111", "1227"), (oCard.OrderNo, oCard.Type, oCard.Number, oCard.Expiration));

            Order oOrder = SiteOrder("10043");
            lock (_oSite.Server.Site)
            {
                // Account 1001 is the admin login's account, the key GetOrderData needs in order
                // to decrypt these fields back to plain text.
                oOrder.AccountId = 1001;
                oOrder.CardType = CreditCardHelper.DataEncrypt("mastercard", 1001);
                oOrder.CardNumber = CreditCardHelper.DataEncrypt("5555555555554444", 1001);
                oOrder.CardExpiration = CreditCardHelper.DataEncrypt("0328", 1001);
            }
            oCard = ConnectionBOL.GetOrderData("10043");
            Assert.Equal(("mastercard", "5555555555554444", "0328"), (oCard.Type, oCard.Number, oCard.Expiration));
        }

        [Fact]
        public void UpdateOrder_ArchivesOrders_TheyLeaveTheList()
        {
            _oSite.LogIn();

            Assert.True(ConnectionBOL.UpdateOrder(new List<string> { "10042" }, "status", "archived"));

            Assert.Equal("archived", SiteOrder("10042").Status);
            // An archived order no longer appears in the list.
            Assert.Equal(new[] { "10043" }, ConnectionBOL.GetOrderList("id", "desc", "2024-03-01", "2024-03-02").Select(o => o.OrderNo));
            lock (_oSite.Server.Site)
            {
                // SiteOrder takes the same lock again, which the same thread is allowed to do. The
                // status is restored so that other tests still list this order.
                SiteOrder("10042").Status = "processed";
            }
        }

        [Fact]
        public void GetShippingCharge_SumsVolumeLinesForDestination()
        {
            _oSite.LogIn();
            List<ProductShippingItemInfo> oItems = new List<ProductShippingItemInfo>
            {
                new ProductShippingItemInfo { VolumeType = "Box 6", Quantity = 2 },
                new ProductShippingItemInfo { VolumeType = "Box 12", Quantity = 1 }
            };

            // The same items cost 33.25 to the US postal code and 97.00 to France, so the charge
            // depends on the destination.
            Assert.Equal(33.25m, ConnectionBOL.GetShippingCharge("97201", "US", "ups_ground", oItems));
            Assert.Equal(97.00m, ConnectionBOL.GetShippingCharge("75001", "FR", "ups_ground", oItems));
        }

        [Fact]
        public void Orders_ErrorReplies_Throw()
        {
            _oSite.LogIn();

            Assert.Equal("Unknown sort column ip", Assert.Throws<Exception>(() => ConnectionBOL.GetOrderList("ip", "asc")).Message);
            Assert.Equal("Unknown order 99999", Assert.Throws<Exception>(() => ConnectionBOL.GetOrderData("99999")).Message);
            Assert.Equal("Unknown order 99999", Assert.Throws<Exception>(() => ConnectionBOL.UpdateOrder(new List<string> { "99999" }, "status", "archived")).Message);
            List<ProductShippingItemInfo> oItems = new List<ProductShippingItemInfo> { new ProductShippingItemInfo { VolumeType = "Crate", Quantity = 1 } };
            // A volume type with no rate for the method fails the whole request, with the method
            // and volume named in the error.
            Assert.Equal("No rate for method ups_ground and volume Crate", Assert.Throws<Exception>(() => ConnectionBOL.GetShippingCharge("97201", "US", "ups_ground", oItems)).Message);
        }

        [Fact]
        public void GetShippingCharge_CostNotANumber_Throws()
        {
            _oSite.LogIn();
            // a site that answers a cost that is not a number (the stand-in always computes one)
            HttpListener oListener = new HttpListener();
            int iPort = SiteFixture.FreePort();
            oListener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
            oListener.Start();
            // GetContext blocks until the one request arrives, so only the call below is answered.
            Task.Run(() =>
            {
                HttpListenerContext oContext = oListener.GetContext();
                oContext.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<response><cost>n/a</cost></response>"));
                oContext.Response.Close();
            });
            // Only the address is changed, so the logged connection id is still sent, now to the
            // listener.
            Session.Instance.LoggedWebsite.WebsiteAddress = "127.0.0.1:" + iPort;

            List<ProductShippingItemInfo> oItems = new List<ProductShippingItemInfo> { new ProductShippingItemInfo { VolumeType = "Box 6", Quantity = 1 } };
            // A cost that cannot be parsed is expected to surface as "Server returned bad data".
            Assert.Equal("Server returned bad data", Assert.Throws<Exception>(() => ConnectionBOL.GetShippingCharge("97201", "US", "ups_ground", oItems)).Message);
            oListener.Close();
        }
    }
}
