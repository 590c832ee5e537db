// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: chat (GetNextChat) and the listing of agent connections.

using System.Xml.Linq;

namespace CrmSite;

public partial class Site
{
    public string GetNextChat(Form f)
    {
        Connection connection = ConnectionOf(f);
        connection.AnswerMode = f["P6"];
        return Response(new XElement("messages"), new XElement("chats"), ConnectionsElement(connection.Account));
    }

    // The live agent connections of the account (the desktop client's own sessions).
    public XElement ConnectionsElement(Account account)
    {
        return new XElement("connections", Connections.Values
            .Where(c => c.Account == account)
            .OrderBy(c => c.Created)
            .Select(c => new XElement("connection",
                El("isAgent", "1"),
                El("date", Date(c.Created)),
                El("ip", c.Ip),
                El("userLogin", c.Account.Login),
                El("userFullName", c.Account.FullName))));
    }
}
