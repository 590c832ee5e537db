// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: contacts (list, post, delete, export), contact groups and countries.
// For other callers (the POS): ContactElement turns a stored contact into its <Contact> element (read names),
// PostContactElement applies one posted <Contact> element to Data.Contacts (e-mail is the key).

using System.Globalization;
using System.Xml.Linq;

namespace CrmSite;

public partial class Site
{
    // The fields of a contact as the client reads them, in the order they are sent and exported.
    internal static readonly string[] ContactReadNames =
    {
        "email", "full_name", "first_name", "last_name", "phone", "phone_cell", "address", "address_city",
        "address_state", "address_zip", "address_country", "contact_group", "notes", "date_created",
        "billing_first_name", "billing_middle_name", "billing_last_name", "billing_phone", "billing_business_name",
        "billing_address_1", "billing_address_2", "billing_address_city", "billing_address_state",
        "billing_address_zip", "billing_address_country", "shipping_first_name", "shipping_middle_name",
        "shipping_last_name", "shipping_dob", "shipping_phone", "shipping_business_name", "shipping_address_1",
        "shipping_address_2", "shipping_address_city", "shipping_address_state", "shipping_address_zip",
        "shipping_address_country", "shipping_method", "type", "number", "expiration"
    };

    private static readonly string[] ContactCardNames = { "type", "number", "expiration" };

    // Posted element name (lower case) → read name: the add-contact/POS names (also the CSV headers once the
    // import strips "- ( )" and spaces), the 003 names and the read names themselves. "groups" is handled apart.
    internal static readonly Dictionary<string, string> ContactPostNames = BuildContactPostNames();

    private static Dictionary<string, string> BuildContactPostNames()
    {
        Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string name in ContactReadNames.Where(n => n != "date_created"))
        {
            names[name] = name;
        }
        string[] aliases =
        {
            "fullname=full_name", "firstname=first_name", "lastname=last_name", "cellphone=phone_cell",
            "city=address_city", "state=address_state", "zip=address_zip", "country=address_country",
            "cardnumber=number", "cardno=number", "cardexpiration=expiration", "cardexp=expiration", "cardtype=type",
            "billingfirstname=billing_first_name", "billingmiddlename=billing_middle_name",
            "billinglastname=billing_last_name", "billingbusinessname=billing_business_name",
            "billingaddress1=billing_address_1", "billingaddress2=billing_address_2", "billingcity=billing_address_city",
            "billingzipcode=billing_address_zip", "billingstate=billing_address_state",
            "billingcountry=billing_address_country", "billingphone=billing_phone", "shippingbirthdate=shipping_dob",
            "shippingfirstname=shipping_first_name", "shippingmiddlename=shipping_middle_name",
            "shippinglastname=shipping_last_name", "shippingbusinessname=shipping_business_name",
            "shippingaddress1=shipping_address_1", "shippingaddress2=shipping_address_2",
            "shippingcity=shipping_address_city", "shippingzipcode=shipping_address_zip",
            "shippingstate=shipping_address_state", "shippingcountry=shipping_address_country",
            "shippingphone=shipping_phone", "shippingmethod=shipping_method"
        };
        foreach (string alias in aliases)
        {
            string[] pair = alias.Split('=');
            names[pair[0]] = pair[1];
        }
        return names;
    }

    // Sort column sent by the contact view (its header names) → read name; "id" is the order of the list.
    private static readonly Dictionary<string, string> ContactSortNames = new Dictionary<string, string>
    {
        ["date_created"] = "date_created", ["full_name"] = "full_name", ["email"] = "email", ["phone"] = "phone",
        ["address"] = "address", ["city"] = "address_city", ["state"] = "address_state",
        ["country"] = "address_country", ["shippingmethod"] = "shipping_method"
    };

    internal static XElement ContactElement(Dictionary<string, string> contact)
    {
        XElement element = new XElement("Contact",
            ContactReadNames.Select(n => Text(n, contact.TryGetValue(n, out string v) ? v : "")));
        if (contact.TryGetValue("account_id", out string accountId))
        {
            element.Add(El("account_id", accountId));
        }
        return element;
    }

    // Maps the posted fields to read names, then updates the contact with that e-mail or adds it.
    internal Dictionary<string, string> PostContactElement(XElement posted, long accountId)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (XElement child in posted.Elements())
        {
            string name = child.Name.LocalName;
            if (name.Equals("groups", StringComparison.OrdinalIgnoreCase))
            {
                fields["contact_group"] = ContactGroupIds(child.Value);
            }
            else if (ContactPostNames.TryGetValue(name, out string readName))
            {
                fields[readName] = child.Value;
            }
        }
        string email = fields.GetValueOrDefault("email", "").Trim();
        if (email == "")
        {
            throw new InvalidOperationException("A contact has no email");
        }
        Dictionary<string, string> contact = Data.Contacts.FirstOrDefault(c =>
            string.Equals(c.GetValueOrDefault("email"), email, StringComparison.OrdinalIgnoreCase));
        if (contact == null)
        {
            contact = new Dictionary<string, string>
            {
                ["date_created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture)
            };
            Data.Contacts.Add(contact);
        }
        foreach (KeyValuePair<string, string> field in fields)
        {
            contact[field.Key] = field.Value;
        }
        if (ContactCardNames.Any(n => fields.GetValueOrDefault(n, "") != ""))
        {
            contact["account_id"] = accountId.ToString(CultureInfo.InvariantCulture);
        }
        return contact;
    }

    // "VIP,Wholesale," → "|7|8|"; an unknown group name is an error.
    private string ContactGroupIds(string names)
    {
        string ids = "";
        foreach (string name in names.Split(',').Select(n => n.Trim()).Where(n => n != ""))
        {
            ContactGroup group = Data.ContactGroups.FirstOrDefault(g =>
                string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("Unknown contact group " + name);
            ids += "|" + group.Id;
        }
        return ids == "" ? "" : ids + "|";
    }

    public string PostContact(Form f)
    {
        try
        {
            XElement list = XElement.Parse(WebSafeBase64Decode(f["P3"]));
            foreach (XElement contact in list.Elements("Contact"))
            {
                PostContactElement(contact, AccountOf(f).Id);
            }
            return Success();
        }
        catch (Exception e)
        {
            return Response(El("success", "false"), El("error", e.Message));
        }
    }

    // P3 offset, P4 limit, P5 group id or All, P6 sort column, P7 ASC/DESC, P8 1 = send the page count, P9 e-mail filter.
    public string GetDesktopContactList(Form f)
    {
        int offset = Math.Max(0, int.TryParse(f["P3"], out int o) ? o : 0);
        int limit = int.TryParse(f["P4"], out int l) && l > 0 ? l : 25;
        string sort = f["P6"] == "" ? "id" : f["P6"];
        if (sort != "id" && !ContactSortNames.ContainsKey(sort))
        {
            return Error("Unknown sort column " + sort);
        }
        IEnumerable<Dictionary<string, string>> rows = Data.Contacts;
        if (f["P5"] != "All" && f["P5"] != "")
        {
            rows = rows.Where(c => c.GetValueOrDefault("contact_group", "").Contains("|" + f["P5"] + "|"));
        }
        if (f["P9"] != "")
        {
            rows = rows.Where(c => c.GetValueOrDefault("email", "").Contains(f["P9"], StringComparison.OrdinalIgnoreCase));
        }
        if (sort != "id")
        {
            string field = ContactSortNames[sort];
            rows = field == "date_created"
                ? rows.OrderBy(c => long.TryParse(c.GetValueOrDefault(field), out long d) ? d : 0)
                : rows.OrderBy(c => c.GetValueOrDefault(field, ""), StringComparer.OrdinalIgnoreCase);
        }
        List<Dictionary<string, string>> all = rows.ToList();
        if (f["P7"].Equals("DESC", StringComparison.OrdinalIgnoreCase))
        {
            all.Reverse();
        }
        XElement list = new XElement("ContactList");
        if (f["P8"] == "1")
        {
            list.Add(El("total", (all.Count + limit - 1) / limit));
        }
        list.Add(all.Skip(offset).Take(limit).Select(ContactElement));
        return Response(El("data", WebSafeBase64Encode(list.ToString(SaveOptions.DisableFormatting))));
    }

    // P3 = comma-joined e-mails.
    public string DeleteContact(Form f)
    {
        HashSet<string> emails = new HashSet<string>(f["P3"].Split(',').Select(e => e.Trim()), StringComparer.OrdinalIgnoreCase);
        Data.Contacts.RemoveAll(c => emails.Contains(c.GetValueOrDefault("email", "")));
        return Success();
    }

    // All contacts as CSV, without card fields. P3 "true": header line in <header>, rows in <data>;
    // otherwise <data> holds the header line and the rows, so the client's file always has its header.
    public string DesktopExport(Form f)
    {
        string[] columns = ContactReadNames.Where(n => !ContactCardNames.Contains(n)).ToArray();
        string header = string.Join(",", columns);
        string rows = string.Concat(Data.Contacts.Select(c =>
            string.Join(",", columns.Select(n => ContactCsvField(c.GetValueOrDefault(n, "")))) + "\r\n"));
        return f["P3"] == "true"
            ? Response(El("header", header), CData("data", rows))
            : Response(CData("data", header + "\r\n" + rows));
    }

    private static string ContactCsvField(string value)
    {
        return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }

    // Lines "id,name," (the client trims the trailing comma).
    public string GetContactGroupList(Form f)
    {
        return Success(El("data", string.Concat(Data.ContactGroups.Select(g => g.Id + "," + g.Name + ",\n"))));
    }

    // Lines "CODE,Name".
    public string GetCountryList(Form f)
    {
        return Response(El("data", string.Concat(Data.Countries.Select(c => c.Code + "," + c.Name + "\n"))));
    }

    // Base64 with '-' '_' for '+' '/', no padding; the decoder takes either alphabet, with or without '='.
    internal static string WebSafeBase64Encode(string text)
    {
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    internal static string WebSafeBase64Decode(string text)
    {
        string s = new string(text.Where(c => c != '=' && !char.IsWhiteSpace(c)).ToArray()).Replace('-', '+').Replace('_', '/');
        return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=')));
    }
}
