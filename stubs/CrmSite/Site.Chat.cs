// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: chat. Web visitors open chats and write (VisitorChat, no P2); agents poll (GetNextChat), post
// (PostMessage), approve queued chats (ApproveChat) and hang up (HangUpChat). A chat is "in queue" until an agent
// takes it ("started", by ApproveChat, by posting to it, or by the ready-auto answer mode), then "ended" on hang-up.

using System.Xml.Linq;

namespace CrmSite;

public class Chat
{
    public int Id { get; set; }
    public string Status { get; set; } = "in queue";
    public DateTime Created { get; set; }
    // The stand-in listens on loopback only, so every visitor comes from there.
    public string Ip { get; set; } = "127.0.0.1";
    public Account Agent { get; set; }
    public List<ChatMessage> Messages { get; } = new List<ChatMessage>();
}

public class ChatMessage
{
    public string From { get; set; } = "";
    public string Body { get; set; } = "";
    public DateTime Date { get; set; }
    // The agent connection that posted it (null for the visitor), and the connections it was sent to.
    public Connection Sender { get; set; }
    public HashSet<string> DeliveredTo { get; } = new HashSet<string>(StringComparer.Ordinal);
}

public partial class Site
{
    public List<Chat> Chats { get; } = new List<Chat>();

    // Visitor side: P3 = chat id (empty opens a new chat), P4 = message text (optional). Answers the chat's id,
    // status and transcript, so a visitor also reads the agent's replies.
    public string VisitorChat(Form f)
    {
        Chat chat = f["P3"] == "" ? null : ChatOf(f["P3"]);
        if (chat == null)
        {
            chat = new Chat { Id = Chats.Count + 1, Created = DateTime.Now };
            Chats.Add(chat);
        }
        if (f["P4"] != "")
        {
            chat.Messages.Add(new ChatMessage { From = "web", Body = f["P4"], Date = DateTime.Now });
        }
        return Response(El("id", chat.Id), El("status", chat.Status),
            new XElement("messages", chat.Messages.Select(m => MessageElement(chat, m))));
    }

    // P6 = answer mode. Lists the queue and this agent's started chats, and sends each message of those started
    // chats once to this connection, except the ones it posted itself.
    public string GetNextChat(Form f)
    {
        Connection connection = ConnectionOf(f);
        connection.AnswerMode = f["P6"];
        Chat queued = Chats.FirstOrDefault(c => c.Status == "in queue");
        if (connection.AnswerMode == "ready-auto" && queued != null)
        {
            Start(queued, connection.Account);
        }
        List<Chat> listed = Chats.Where(c => c.Status == "in queue"
            || (c.Status == "started" && c.Agent == connection.Account)).ToList();
        XElement messages = new XElement("messages");
        foreach (Chat chat in listed.Where(c => c.Status == "started"))
        {
            foreach (ChatMessage m in chat.Messages)
            {
                if (m.Sender != connection && m.DeliveredTo.Add(connection.Id))
                {
                    messages.Add(MessageElement(chat, m));
                }
            }
        }
        return Response(messages,
            new XElement("chats", listed.Select(c => new XElement("chat", new XAttribute("status", c.Status),
                El("id", c.Id), El("date", Date(c.Created))))),
            ConnectionsElement(connection.Account));
    }

    // P3 = chat id, P4[] = the lines. An agent who posts to a queued chat takes it.
    public string PostMessage(Form f)
    {
        Connection connection = ConnectionOf(f);
        Chat chat = ChatOf(f["P3"]);
        if (chat.Status == "in queue")
        {
            Start(chat, connection.Account);
        }
        foreach (string line in f.All("P4"))
        {
            chat.Messages.Add(new ChatMessage
            {
                From = connection.Account.FullName, Body = line, Date = DateTime.Now, Sender = connection
            });
        }
        return Success();
    }

    // P3 = chat ids, each followed by a comma.
    public string ApproveChat(Form f)
    {
        foreach (Chat chat in ChatsOf(f["P3"]).Where(c => c.Status == "in queue"))
        {
            Start(chat, AccountOf(f));
        }
        return Success();
    }

    public string HangUpChat(Form f)
    {
        foreach (Chat chat in ChatsOf(f["P3"]))
        {
            chat.Status = "ended";
        }
        return Success();
    }

    private static void Start(Chat chat, Account agent)
    {
        chat.Status = "started";
        chat.Agent = agent;
    }

    private Chat ChatOf(string id)
    {
        return Chats.FirstOrDefault(c => c.Id.ToString() == id) ?? throw new InvalidOperationException("Unknown chat " + id);
    }

    private List<Chat> ChatsOf(string ids)
    {
        return ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(ChatOf).ToList();
    }

    // The chat id goes out as <Chat>: the client reads a message's children case-blind but finds chat records
    // with GetElementsByTagName("chat"), which would also match a lower-case <chat> here.
    private static XElement MessageElement(Chat chat, ChatMessage m)
    {
        return new XElement("message", Text("body", m.Body), El("Chat", chat.Id), El("date", Date(m.Date)), El("from", m.From));
    }

    // The live agent connections of the account (the desktop client's own sessions), then the web visitors of
    // the chats that have not ended.
    public XElement ConnectionsElement(Account account)
    {
        return new XElement("connections",
            Connections.Values.Where(c => c.Account == account).OrderBy(c => c.Created)
                .Select(c => ConnectionElement("1", c.Created, c.Ip, c.Account.Login, c.Account.FullName)),
            Chats.Where(c => c.Status != "ended").Select(c => ConnectionElement("0", c.Created, c.Ip, "", "")));
    }

    private static XElement ConnectionElement(string isAgent, DateTime date, string ip, string login, string fullName)
    {
        return new XElement("connection", El("isAgent", isAgent), El("date", Date(date)), El("ip", ip),
            El("userLogin", login), El("userFullName", fullName));
    }
}
