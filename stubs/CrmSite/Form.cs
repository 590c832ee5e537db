// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: the parsed form body (PHP-style: "P4[]=a&P4[]=b" gives key "P4" with two values).

namespace CrmSite;

public class Form
{
    public Dictionary<string, List<string>> Values { get; }

    public Form(Dictionary<string, List<string>> values)
    {
        Values = values ?? new Dictionary<string, List<string>>();
    }

    public string this[string key]
    {
        get { return Values.TryGetValue(key, out List<string> list) && list.Count > 0 ? list[0] : ""; }
    }

    public List<string> All(string key)
    {
        return Values.TryGetValue(key, out List<string> list) ? list : new List<string>();
    }

    public bool Has(string key)
    {
        return Values.ContainsKey(key);
    }

    public static Form Parse(string body)
    {
        Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        foreach (string pair in (body ?? "").Split('&'))
        {
            if (pair.Length == 0)
            {
                continue;
            }
            int eq = pair.IndexOf('=');
            string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
            string value = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
            if (key.EndsWith("[]", StringComparison.Ordinal))
            {
                key = key.Substring(0, key.Length - 2);
            }
            if (!values.TryGetValue(key, out List<string> list))
            {
                values[key] = list = new List<string>();
            }
            list.Add(value);
        }
        return new Form(values);
    }

    // '+' is a space, %XX is unescaped; a raw (unescaped) body with a stray '%' keeps its text.
    public static string Decode(string text)
    {
        string spaced = text.Replace('+', ' ');
        try
        {
            return Uri.UnescapeDataString(spaced);
        }
        catch (Exception)
        {
            return spaced;
        }
    }
}
