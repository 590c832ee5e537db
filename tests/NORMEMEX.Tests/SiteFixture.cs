using System.Net;
using System.Net.Sockets;
using CrmSite;
using NORMEMEX.Applications.Desktop;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NORMEMEX.Tests
{
    /// <summary>
    /// Starts the web site stand-in on a free loopback port and logs the program's Session in to it,
    /// as the login page does (ConnectionBOL.Login, then LoggedUser/LoggedWebsite on Session).
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        public SiteServer Server { get; }
        public string Address { get; }

        public SiteFixture()
        {
            Server = new SiteServer(FreePort(), Path.Combine(AppContext.BaseDirectory, "site-data.json"));
            Server.Start();
            Address = "127.0.0.1:" + Server.Port;
        }

        public static int FreePort()
        {
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            return iPort;
        }

        public void LogIn(string i_sLogin = "admin", string i_sPassword = "admin123")
        {
            SessionUser oUser = new SessionUser { Login = i_sLogin, Password = i_sPassword };
            SessionWebsite oWebsite = new SessionWebsite { WebsiteAddress = Address };
            oWebsite.ConnectionID = ConnectionBOL.Login(oUser, oWebsite);
            Session.Instance.LoggedUser = oUser;
            Session.Instance.LoggedWebsite = oWebsite;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
