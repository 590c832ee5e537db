/*
 * Tests login through ConnectionBOL against the SiteFixture site. Logging in must set the
 * connection id and the plugin flags, and it must let the shipping configuration load. A second
 * login must replace the first account's modules and id. Wrong credentials and an unreachable site
 * each raise their own exception type.
 */
using NORMEMEX.Applications.Desktop;
using Xunit;

namespace NORMEMEX.Tests
{
    public class LoginTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _oSite;

        public LoginTests(SiteFixture i_oSite)
        {
            _oSite = i_oSite;
        }

        [Fact]
        public void Login_GivesConnectionAndPluginFlags_ThenShippingConfigLoads()
        {
            // HasChat is reset first, so the later assert shows that the login itself set it.
            Session.Instance.HasChat = false;
            _oSite.LogIn();

            Assert.False(string.IsNullOrEmpty(Session.Instance.LoggedWebsite.ConnectionID));
            Assert.False(Session.Instance.UseSSL);
            Assert.True(Session.Instance.HasProduct && Session.Instance.HasProductPOS && Session.Instance.HasChat);
            Assert.False(Session.Instance.HasArticle);

            // GetShippingConfig needs a live connection, and after Logout the same call throws.
            ConnectionBOL.GetShippingConfig();
            Assert.Contains(Session.Instance.ProductCarrierMethodList, m => m.Abbreviation == "ups_ground" && m.Name == "UPS Ground");
            Assert.NotEmpty(Session.Instance.ProductCarrierVolumeList);

            ConnectionBOL.Logout();
            Assert.Throws<Exception>(() => ConnectionBOL.GetShippingConfig());
        }

        [Fact]
        public void Login_AsAnotherAccount_DropsThePreviousModulesAndAccountID()
        {
            string sError;
            _oSite.LogIn();
            Assert.True(Session.Instance.HasContactStorage && Session.Instance.HasProductPOS && Session.Instance.HasProductQuickbooks);
            // Each login gets its own account id, 1001 for admin and 1002 for clerk.
            Assert.Equal(1001, ConnectionBOL.CRMGetAccountID(out sError));

            _oSite.LogIn("clerk", "clerk123");
            Assert.True(Session.Instance.HasProduct);
            Assert.False(Session.Instance.HasContactStorage || Session.Instance.HasProductPOS || Session.Instance.HasProductQuickbooks || Session.Instance.HasChat);
            Assert.Equal(1002, ConnectionBOL.CRMGetAccountID(out sError));
        }

        [Fact]
        public void Login_WrongPasswordOrSiteDown_Throws()
        {
            // A bad password gives ConnectionLoginException, while a port with no listener gives
            // ConnectionException.
            Assert.Throws<ConnectionLoginException>(() => _oSite.LogIn("admin", "wrong"));

            SessionWebsite oDown = new SessionWebsite { WebsiteAddress = "127.0.0.1:" + SiteFixture.FreePort() };
            Assert.Throws<ConnectionException>(() => ConnectionBOL.Login(new SessionUser { Login = "admin", Password = "admin123" }, oDown));
        }
    }
}
