// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: the state, the dispatch on P1 (by reflection, so other partial files add methods), the XML helpers,
// and the session/shipping-config methods. A method is any public instance "string Name(Form f)" of Site.

using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace CrmSite;

public partial class Site
{
    private static readonly Dictionary<string, MethodInfo> Methods = typeof(Site)
        .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
        .Where(m => m.Name != nameof(Handle) && m.ReturnType == typeof(string)
            && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Form))
        .ToDictionary(m => m.Name, StringComparer.Ordinal);

    public SiteData Data { get; }
    public Dictionary<string, Connection> Connections { get; } = new Dictionary<string, Connection>(StringComparer.Ordinal);
    public List<LogEntry> Logs { get; } = new List<LogEntry>();

    public Site(SiteData data)
    {
        Data = data ?? new SiteData();
    }

    public static Site Load(string path)
    {
        return new Site(SiteData.Load(path));
    }

    // One request: check ws=1, find the method named by P1, check P2 (not for Login, VisitorChat), call it; errors become <error>.
    public string Handle(Form f)
    {
        lock (this)
        {
            if (f["ws"] != "1")
            {
                return Error("Missing ws=1");
            }
            string name = f["P1"];
            if (!Methods.TryGetValue(name, out MethodInfo method))
            {
                return Error("Unknown method " + name);
            }
            if (name != nameof(Login) && name != nameof(VisitorChat))
            {
                Connection connection = FindConnection(f["P2"]);
                if (connection == null)
                {
                    return Error("Invalid connection");
                }
                connection.LastSeen = DateTime.Now;
            }
            try
            {
                return (string)method.Invoke(this, new object[] { f });
            }
            catch (TargetInvocationException e)
            {
                return Error((e.InnerException ?? e).Message);
            }
        }
    }

    // ---- connections ----

    public Connection FindConnection(string id)
    {
        return id != null && Connections.TryGetValue(id, out Connection c) ? c : null;
    }

    public Connection ConnectionOf(Form f)
    {
        return FindConnection(f["P2"]) ?? throw new InvalidOperationException("Invalid connection");
    }

    public Account AccountOf(Form f)
    {
        return ConnectionOf(f).Account;
    }

    // ---- XML helpers (XElement escapes text; Clean drops characters XML cannot hold) ----

    public static string Response(params object[] content)
    {
        return new XElement("response", content).ToString(SaveOptions.DisableFormatting);
    }

    public static string Error(string message)
    {
        return Response(El("error", message));
    }

    public static string Success(params object[] more)
    {
        return Response(El("success", "true"), more);
    }

    public static XElement El(string name, object value)
    {
        return value is string s ? new XElement(name, Clean(s)) : new XElement(name, value ?? "");
    }

    public static XElement CData(string name, string value)
    {
        return new XElement(name, new XCData(Clean(value)));
    }

    // CDATA only when the value holds markup characters, plain text otherwise.
    public static XElement Text(string name, string value)
    {
        string s = Clean(value);
        return s.IndexOfAny(new[] { '<', '>', '&' }) >= 0 ? CData(name, s) : new XElement(name, s);
    }

    public static string Clean(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return "";
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
        for (int i = 0; i < value.Length; i++)
        {
            if (XmlConvert.IsXmlChar(value[i]))
            {
                sb.Append(value[i]);
            }
            else if (i + 1 < value.Length && XmlConvert.IsXmlSurrogatePair(value[i + 1], value[i]))
            {
                sb.Append(value[i]).Append(value[i + 1]);
                i++;
            }
        }
        return sb.ToString();
    }

    public static string Date(DateTime date)
    {
        return date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
    }

    // ---- session ----

    public string Login(Form f)
    {
        Account account = Data.Accounts.FirstOrDefault(a =>
            string.Equals(a.Login, f["P2"], StringComparison.OrdinalIgnoreCase) && a.Password == f["P3"]);
        if (account == null || f["P2"] == "")
        {
            return Error("Invalid login or password");
        }
        Connection connection = new Connection
        {
            Id = Guid.NewGuid().ToString("N"),
            Account = account,
            Created = DateTime.Now,
            LastSeen = DateTime.Now
        };
        Connections[connection.Id] = connection;
        return Response(El("connectionId", connection.Id), El("pluginList", account.Plugins));
    }

    public string Logout(Form f)
    {
        Connections.Remove(f["P2"]);
        return Success();
    }

    public string Log(Form f)
    {
        string destination = f["P3"];
        if (destination != "SystemLog" && destination != "SecureLog")
        {
            return Error("Unknown log destination " + destination);
        }
        Logs.Add(new LogEntry
        {
            Date = DateTime.Now,
            Login = AccountOf(f).Login,
            Destination = destination,
            Level = f["P4"],
            Message = f["P5"]
        });
        return Success();
    }

    public string GetAccountID(Form f)
    {
        return Response(El("data", AccountOf(f).Id));
    }

    // ---- shipping configuration ----

    public string GetShippingConfig(Form f)
    {
        return Response(
            new XElement("methodList", Data.ShippingMethods.Select(m => new XElement("item",
                El("carrierMethodName", m.Name), El("carrierMethodAbbreviation", m.Abbreviation)))),
            new XElement("volumeList", Data.ShippingVolumes.Select(v => new XElement("item",
                El("carrierVolumeName", v.Name)))));
    }
}
