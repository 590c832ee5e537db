/*
 * Tests the chat calls of ConnectionBOL against the site run by SiteFixture. Visitor plays the web
 * visitor by posting straight to the site. Poll posts the same GetNextChat form that the desktop
 * code posts and hands back the raw XML, so a test can read a poll's messages and chat states
 * without the session updates. MessagesOf and StatusOf pick one chat out of that XML. Each test
 * logs in and sets the manual ready answer mode first, because Session.Instance and the site data
 * are shared by every test in the class.
 */
using System.Xml;
using NORMEMEX.Applications.Desktop;
using NORMEMEX.Common.Helper;
using Xunit;

namespace NORMEMEX.Tests
{
    /// <summary>
    /// Chat jobs J3, J11-J14 through ConnectionBOL. A poll that brings messages or started chats reaches WPF
    /// (Session.AddMessages/SetChats), so those polls are posted here as GetNextChat posts them and read as it reads them.
    /// </summary>
    public class ChatTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _oSite;

        public ChatTests(SiteFixture i_oSite)
        {
            // xUnit gives all tests of this class one SiteFixture instance, so chats opened by one
            // test stay on the site for the next; each test opens its own chat and reads only that
            // one by id.
            _oSite = i_oSite;
        }

        // The web visitor's side of the site: opens a chat (empty id) or writes into one; answers the chat id.
        private string Visitor(string i_sChatID, string i_sText)
        {
            // The form is sent as ws=1 with the action in P1. The "id" node of the XML answer is
            // the chat id that later asserts match against.
            string sResponse = HttpHelper.SendPostRequest(_oSite.Server.Url, new Dictionary<string, string> {
                { "ws", "1" }, { "P1", "VisitorChat" }, { "P3", i_sChatID }, { "P4", i_sText } });
            return XmlHelper.GetValue(sResponse, "id");
        }

        private XmlDocument Poll()
        {
            XmlDocument xDoc = new XmlDocument();
            // P2 and P6 come from the session at call time, so LogIn and the answer-mode
            // assignment must run before Poll. LoadXml throws if the site answers anything that is
            // not XML.
            xDoc.LoadXml(HttpHelper.SendPostRequest(_oSite.Server.Url, new Dictionary<string, string> {
                { "ws", "1" }, { "P1", "GetNextChat" }, { "P2", Session.Instance.LoggedWebsite.ConnectionID },
                { "P3", "1" }, { "P4", "1" }, { "P5", "1" }, { "P6", Session.Instance.LoggedUser.ChatAnswerMode } }));
            return xDoc;
        }

        private static List<string> MessagesOf(XmlDocument i_xDoc, string i_sChatID)
        {
            List<string> oList = new List<string>();
            foreach (XmlNode oMessage in i_xDoc.GetElementsByTagName("message"))
            {
                // Child names are lowercased before matching. ToDictionary throws on two children
                // with the same name, and the indexers below throw if chat, from or body is
                // missing. Each result line reads "from: body", for example "web: Hello?".
                Dictionary<string, string> oFields = oMessage.ChildNodes.Cast<XmlNode>().ToDictionary(n => n.Name.ToLower(), n => n.InnerText);
                if (oFields["chat"] == i_sChatID)
                {
                    oList.Add(oFields["from"] + ": " + oFields["body"]);
                }
            }
            return oList;
        }

        private static string StatusOf(XmlDocument i_xDoc, string i_sChatID)
        {
            foreach (XmlNode oChat in i_xDoc.GetElementsByTagName("chat"))
            {
                // oChat["id"] is the first child element named id. Only the status attribute of
                // the first matching chat is returned, and null means the chat is not in this
                // poll.
                if (oChat["id"].InnerText == i_sChatID)
                {
                    return XmlHelper.GetAttributeValue(oChat, "status");
                }
            }
            return null;
        }

        [Fact]
        public void GetNextChat_ShowsQueuedVisitorChatAgentsAndVisitors_InManualMode()
        {
            _oSite.LogIn();
            Session.Instance.LoggedUser.ChatAnswerMode = ChatAnswerMode.CST_READY_MANUAL.Value;
            string sChatID = Visitor("", "Is the red in stock?");

            ConnectionBOL.GetNextChat();

            // A single GetNextChat fills three things: the queued chat, an agent connection
            // carrying the logged-in user's full name, and a visitor connection from the loopback
            // address.
            Assert.Contains(Session.Instance.ChatList, c => c.ID == sChatID && c.IsInQueue);
            Assert.Contains(Session.Instance.ChatConnectionList, c => c.IsAgent && c.UserFullName == "Ada Admin");
            Assert.Contains(Session.Instance.ChatConnectionList, c => !c.IsAgent && c.IP == "127.0.0.1");
            // The site is read from other threads while it serves requests, so the test reads it
            // only while holding a lock on the Site object.
            lock (_oSite.Server.Site)
            {
                Assert.Equal("ready-manual", _oSite.Server.Site.FindConnection(Session.Instance.LoggedWebsite.ConnectionID).AnswerMode);
            }
        }

        [Fact]
        public void ApproveChat_StartsQueuedChat_ThenItsMessagesComeOnce()
        {
            _oSite.LogIn();
            Session.Instance.LoggedUser.ChatAnswerMode = ChatAnswerMode.CST_READY_MANUAL.Value;
            string sChatID = Visitor("", "Hello?");

            Assert.True(ConnectionBOL.ApproveChat(new List<string> { sChatID }));

            XmlDocument xDoc = Poll();
            Assert.Equal("started", StatusOf(xDoc, sChatID));
            // Every chat in the poll must carry an id, not only the approved one.
            Assert.All(xDoc.GetElementsByTagName("chat").Cast<XmlNode>(), c => Assert.NotEmpty(c["id"].InnerText));
            Assert.Equal(new[] { "web: Hello?" }, MessagesOf(xDoc, sChatID));
            // A second poll gives no messages for the chat, so each message is handed out once.
            Assert.Empty(MessagesOf(Poll(), sChatID));
            // The chat is hung up so that it does not show as started in later tests' polls.
            ConnectionBOL.HangUpChat(sChatID);
        }

        [Fact]
        public void PostMessage_AnswersChatWithItsLines_NoEcho_ThenHangUpEndsIt()
        {
            _oSite.LogIn();
            Session.Instance.LoggedUser.ChatAnswerMode = ChatAnswerMode.CST_READY_MANUAL.Value;
            string sChatID = Visitor("", "Any blue ones?");

            // The blank middle line is expected to be dropped, so the site should store two agent
            // lines. "&" and "%" must arrive unchanged.
            Assert.True(ConnectionBOL.PostMessage(sChatID, new[] { "Yes: red & blue, 100% wool", "", "Anything else?" }));

            lock (_oSite.Server.Site)
            {
                CrmSite.Chat oChat = _oSite.Server.Site.Chats.Single(c => c.Id.ToString() == sChatID);
                Assert.Equal("started", oChat.Status);
                Assert.Equal(new[] { "web: Any blue ones?", "Ada Admin: Yes: red & blue, 100% wool", "Ada Admin: Anything else?" },
                    oChat.Messages.Select(m => m.From + ": " + m.Body));
            }
            // The poll shows only the visitor's line, because the agent's own posted lines are not
            // echoed back.
            Assert.Equal(new[] { "web: Any blue ones?" }, MessagesOf(Poll(), sChatID));

            Assert.True(ConnectionBOL.HangUpChat(sChatID));
            XmlDocument xDoc = Poll();
            // Once hung up, the chat drops out of polls entirely while the site keeps it with
            // status "ended".
            Assert.Null(StatusOf(xDoc, sChatID));
            lock (_oSite.Server.Site)
            {
                Assert.Equal("ended", _oSite.Server.Site.Chats.Single(c => c.Id.ToString() == sChatID).Status);
            }
        }

        [Fact]
        public void ChatCalls_UnknownChatBadConnectionOrSiteDown_Throw()
        {
            _oSite.LogIn();
            Assert.Equal("Unknown chat 999", Assert.Throws<Exception>(() => ConnectionBOL.ApproveChat("999")).Message);
            Assert.Throws<Exception>(() => ConnectionBOL.HangUpChat("999"));
            Assert.Throws<Exception>(() => ConnectionBOL.PostMessage("999", new[] { "hi" }));

            // Only the connection id is spoiled here. The address still works, so the site itself
            // answers "Invalid connection".
            Session.Instance.LoggedWebsite.ConnectionID = "expired";
            Assert.Equal("Invalid connection", Assert.Throws<Exception>(() => ConnectionBOL.GetNextChat()).Message);

            // FreePort gives a port nobody listens on, so these calls fail to connect and throw
            // ConnectionException.
            Session.Instance.LoggedWebsite = new SessionWebsite { WebsiteAddress = "127.0.0.1:" + SiteFixture.FreePort() };
            Assert.Throws<ConnectionException>(() => ConnectionBOL.GetNextChat());
            Assert.Throws<ConnectionException>(() => ConnectionBOL.ApproveChat("1"));
            // With the site unreachable, posting only blank or whitespace lines is still expected
            // to return true.
            Assert.True(ConnectionBOL.PostMessage("1", new[] { " ", "" }));
        }
    }
}
