// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: the point of sale: DesktopGetProducts and POSMethods (calculate, submit, searchcontact, void, refund, credit).
// POS money is in cents on the wire; Order.Amount is in dollars.

using System.Globalization;
using System.Net;
using System.Xml.Linq;

namespace CrmSite;

public partial class Order
{
    // Dollars refunded so far (POSMethods refund).
    public decimal Refunded { get; set; }
}

public partial class Site
{
    // P3 start, P4 limit, P5=1 adds the categories; prices in cents. Past the end the ProductArray is empty.
    public string DesktopGetProducts(Form f)
    {
        return Response(
            f["P5"] == "1" ? new XElement("CategoryArray", Data.Categories.Select(c => new XElement("CategoryItem",
                El("CategoryID", c.Id), El("CategoryName", c.Name)))) : null,
            new XElement("ProductArray", Data.Products.Skip((int)PosNum(f["P3"])).Take((int)PosNum(f["P4"])).Select(p => new XElement("ProductInfo",
                El("ProductID", p.Id), El("ProductName", p.Name), El("ProductSKU", p.Sku), El("ProductCategory", p.Categories),
                El("ProductPrice", p.Price), El("ProductWeight", p.Weight)))));
    }

    // P3 names the sub-method; P4 (XML for calculate, submit and credit) and P5, P6 carry its data.
    public string POSMethods(Form f)
    {
        switch (f["P3"])
        {
            case "calculate": return PosCalculate(XElement.Parse(f["P4"]));
            case "submit": return PosSubmit(f, XElement.Parse(f["P4"]));
            case "searchcontact": return PosSearchContact(f["P4"]);
            case "void": return PosVoid(f["P4"], f["P5"], f["P6"]);
            case "refund": return PosRefund(f["P4"], f["P5"], f["P6"]);
            case "credit": return PosCredit(XElement.Parse(f["P4"]).Element("data"));
            default: return Error("Unknown POS method " + f["P3"]);
        }
    }

    // Shipping = pounds (weight x quantity) x the method's per-pound rate (the rate row with no volume),
    // domestic for US or no country; tax = the state's percent of SubTotal. Amounts the client sends are kept.
    private string PosCalculate(XElement root)
    {
        XElement general = root.Element("General");
        string method = PosVal(general, "Method"), country = PosVal(general, "CountryTo"), error = "";
        ShippingRate rate = Data.ShippingRates.FirstOrDefault(r => r.Method == method && r.Volume == "");
        decimal shipping = -1;
        if (general.Element("ShippingAmount") != null)
        {
            shipping = PosNum(general, "ShippingAmount");
        }
        else if (rate != null)
        {
            decimal pounds = root.Elements("ProductInfo").Sum(p => PosNum(p, "weight") * PosNum(p, "quantity"));
            shipping = Math.Round(pounds * (country == "" || country == "US" ? rate.Domestic : rate.International) * 100, MidpointRounding.AwayFromZero);
        }
        else
        {
            error = "Unknown shipping method " + method;
        }
        TaxRate tax = Data.TaxRates.FirstOrDefault(t => string.Equals(t.State, PosVal(general, "StateTo"), StringComparison.OrdinalIgnoreCase));
        decimal taxCents = general.Element("TaxAmount") != null ? PosNum(general, "TaxAmount")
            : Math.Round(PosNum(general, "SubTotal") * (tax == null ? 0 : tax.Percent) / 100, MidpointRounding.AwayFromZero);
        return Response(El("Shipping", (long)shipping), El("Tax", (long)taxCents), El("HasError", error == "" ? 0 : 1),
            error == "" ? null : El("ErrorMessage", error));
    }

    // Checks the totals as the client computes them (cents), then stores the order for GetOrderList/GetOrderData.
    private string PosSubmit(Form f, XElement root)
    {
        XElement general = root.Element("General"), pay = general.Element("PaymentArray"), card = general.Element("CardInfo"), contact = general.Element("Contact");
        List<XElement> lines = root.Elements("ProductInfo").ToList();
        decimal sub = PosNum(general, "SubTotal"), discount = PosNum(general, "GlobalDiscountAmount"), shipping = PosNum(general, "ShippingTotal"),
            tax = PosNum(general, "TaxTotal"), grand = PosNum(general, "GrandTotal"),
            paid = PosNum(pay, "Cash") + PosNum(pay, "Card") + PosNum(pay, "Check") + PosNum(pay, "StoreCredit");
        string problem = lines.Count == 0 ? "The order has no items"
            : lines.Sum(p => PosNum(p, "total")) != sub ? "The items add up to $" + PosMoney(lines.Sum(p => PosNum(p, "total"))) + ", not the subtotal $" + PosMoney(sub)
            : sub - discount + shipping + tax != grand ? "Subtotal - discount + shipping + tax is $" + PosMoney(sub - discount + shipping + tax) + ", not the grand total $" + PosMoney(grand)
            : paid != grand ? "The payments add up to $" + PosMoney(paid) + ", not the grand total $" + PosMoney(grand) : "";
        if (problem != "")
        {
            return PosFail(problem);
        }
        string no = (Data.Orders.Select(o => (int)PosNum(o.OrderNo)).DefaultIfEmpty(10000).Max() + 1).ToString(CultureInfo.InvariantCulture);
        string method = PosVal(general, "PaymentMethod");
        Data.Orders.Add(new Order
        {
            OrderNo = no,
            TransactionRef = "TX-" + no,
            Amount = grand / 100,
            AmountCard = PosNum(pay, "Card") / 100,
            PaymentMethod = method,
            Date = DateTime.Now,
            Receipt = "<h3>Order " + no + "</h3><p>" + string.Join("<br/>", lines.Select(p => WebUtility.HtmlEncode(PosVal(p, "name"))
                + " x" + PosVal(p, "quantity") + ": $" + PosMoney(PosNum(p, "total")))) + "</p><p>Subtotal $" + PosMoney(sub) + "<br/>Discount $" + PosMoney(discount)
                + "<br/>Shipping $" + PosMoney(shipping) + "<br/>Tax $" + PosMoney(tax) + "<br/><b>Total $" + PosMoney(grand) + "</b> (" + method + ")</p>",
            Status = "processed",
            Ip = ConnectionOf(f).Ip,
            Browser = "POS",
            CardType = PosVal(card, "Type"),
            CardNumber = PosVal(card, "Number"),
            CardExpiration = PosVal(card, "Expiration"),
            Customer = new OrderCustomer
            {
                FirstName = PosVal(contact, "FirstName"),
                LastName = PosVal(contact, "LastName"),
                Phone = PosVal(contact, "Phone"),
                Email = PosVal(contact, "Email"),
                Billing = PosAddress(contact, "Billing"),
                Shipping = PosAddress(contact, "Shipping")
            },
            Items = lines.Select(p => new OrderItem
            {
                Sku = PosVal(p, "sku"),
                Upc = Data.Products.FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == PosVal(p, "id"))?.Upc ?? "",
                Description = PosVal(p, "name"),
                Quantity = (int)PosNum(p, "quantity"),
                Rate = PosNum(p, "price") / 100,
                RatePercent = PosNum(p, "discount") / 100
            }).ToList()
        });
        return Success(El("orderno", no), El("message", "Order " + no + " processed"));
    }

    private static OrderAddress PosAddress(XElement contact, string prefix)
    {
        return new OrderAddress
        {
            FirstName = PosVal(contact, prefix + "FirstName"),
            LastName = PosVal(contact, prefix + "LastName"),
            Phone = PosVal(contact, prefix + "Phone"),
            Email = PosVal(contact, "Email"),
            Address1 = PosVal(contact, prefix + "Address1"),
            City = PosVal(contact, prefix + "City"),
            State = PosVal(contact, prefix + "State"),
            Zip = PosVal(contact, prefix + "ZIPCode"),
            Country = PosVal(contact, prefix + "Country")
        };
    }

    // Contacts whose e-mail or name holds the text, as plain XML records with the read field names.
    private string PosSearchContact(string text)
    {
        return Response(Data.Contacts
            .Where(c => new[] { "email", "full_name", "first_name", "last_name" }.Any(k => c.TryGetValue(k, out string v)
                && v.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)))
            .Select(ContactElement));
    }

    // P6 is the order's amount as listed (dollars); only a processed order of today can be voided.
    private string PosVoid(string reference, string orderNo, string amount)
    {
        Order order = Data.Orders.FirstOrDefault(o => o.OrderNo == orderNo && o.TransactionRef == reference);
        string problem = order == null ? "Order " + orderNo + " not found"
            : order.Status != "processed" ? "Order " + orderNo + " is " + order.Status
            : order.Date.Date != DateTime.Today ? "Only orders of today can be voided; refund order " + orderNo + " instead"
            : PosNum(amount) != order.Amount ? "$" + amount + " is not the amount of order " + orderNo : "";
        if (problem != "")
        {
            return PosFail(problem);
        }
        order.Status = "voided";
        return Success(El("message", "Order " + orderNo + " voided"));
    }

    // P6 in cents; at most the order's amount less what was refunded before. A full refund marks the order refunded.
    private string PosRefund(string reference, string orderNo, string cents)
    {
        Order order = Data.Orders.FirstOrDefault(o => o.OrderNo == orderNo && o.TransactionRef == reference);
        decimal amount = PosNum(cents) / 100;
        string problem = order == null ? "Order " + orderNo + " not found"
            : order.Status != "processed" ? "Order " + orderNo + " is " + order.Status
            : amount <= 0 ? "A refund must be more than $0.00"
            : amount > order.Amount - order.Refunded ? "A refund of $" + PosMoney(amount * 100) + " is more than the $"
                + PosMoney((order.Amount - order.Refunded) * 100) + " left on order " + orderNo : "";
        if (problem != "")
        {
            return PosFail(problem);
        }
        order.Refunded += amount;
        order.Status = order.Refunded == order.Amount ? "refunded" : order.Status;
        return Success(El("message", "Refund of $" + PosMoney(amount * 100) + " on order " + orderNo + " approved"));
    }

    private string PosCredit(XElement data)
    {
        decimal cents = PosNum(data, "Amount");
        string number = PosVal(data, "CardNumbers").Trim();
        if (cents <= 0 || number.Length < 4)
        {
            return PosFail(cents <= 0 ? "The credit must be more than $0.00" : "A card number is needed");
        }
        return Success(El("message", "Store credit of $" + PosMoney(cents) + " issued to " + PosVal(data, "FirstName") + " "
            + PosVal(data, "LastName") + " on card ending " + number.Substring(number.Length - 4)));
    }

    private static string PosFail(string message)
    {
        return Response(El("success", "false"), El("message", message));
    }

    private static string PosVal(XElement parent, string name)
    {
        return (string)parent?.Element(name) ?? "";
    }

    private static decimal PosNum(XElement parent, string name)
    {
        return PosNum(PosVal(parent, name));
    }

    private static decimal PosNum(string text)
    {
        return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : 0;
    }

    private static string PosMoney(decimal cents)
    {
        return (cents / 100).ToString("0.00", CultureInfo.InvariantCulture);
    }
}
