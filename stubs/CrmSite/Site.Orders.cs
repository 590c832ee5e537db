// Stand-in for the CRM web site that the desktop client talks to (index.php, ws=1, P1=method).
// Not the real site: in-memory state seeded from site-data.json, for running and testing the client on this machine.
// This file: orders (list, card data, status update) and the shipping charge.

using System.Globalization;
using System.Xml.Linq;

namespace CrmSite;

public partial class Site
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // ---- orders ----

    // P3/P4 = first/last day yyyy-MM-dd (empty: open), P5 = sort column, P6 = asc|desc.
    // P7=1 is the QuickBooks form: it also lists archived orders, and P11 (comma-joined order numbers) picks orders.
    // Both forms get the same <orderList> of OrderXml elements.
    public string GetOrderList(Form f)
    {
        DateTime? from = f["P3"] == "" ? null : DateTime.ParseExact(f["P3"], "yyyy-MM-dd", Inv);
        DateTime? to = f["P4"] == "" ? null : DateTime.ParseExact(f["P4"], "yyyy-MM-dd", Inv);
        HashSet<string> picked = f["P11"] == "" ? null : new HashSet<string>(f["P11"].Split(',').Select(s => s.Trim()));
        Func<Order, object> key = f["P5"] switch
        {
            "" or "id" => o => Data.Orders.IndexOf(o),
            "date_created" => o => o.Date,
            "order_no" => o => o.OrderNo.PadLeft(20),
            "amount" => o => o.Amount,
            "status" => o => o.Status,
            "success" => o => o.Success,
            "customer_remote_addr" => o => o.Ip,
            _ => throw new ArgumentException("Unknown sort column " + f["P5"])
        };
        IEnumerable<Order> orders = Data.Orders.Where(o => (from == null || o.Date.Date >= from) && (to == null || o.Date.Date <= to)
            && (f["P7"] == "1" || o.Status != "archived") && (picked == null || picked.Contains(o.OrderNo)));
        orders = f["P6"] == "desc" ? orders.OrderByDescending(key) : orders.OrderBy(key);
        return Response(new XElement("orderList", orders.Select(OrderXml)));
    }

    // One order as both order-list forms send it (also for other stand-in files that answer with orders).
    internal static XElement OrderXml(Order o)
    {
        return new XElement("order",
            El("orderNo", o.OrderNo), El("batchNo", o.BatchNo), El("transactionRef", o.TransactionRef),
            El("amount", o.Amount.ToString("0.00", Inv)), El("amount_card", o.AmountCard.ToString("0.00", Inv)),
            El("paymentMethod", o.PaymentMethod), El("date", Date(o.Date)), CData("receipt", o.Receipt),
            El("success", o.Success ? "1" : "0"), El("status", o.Status), El("ip", o.Ip), El("referer", o.Referer),
            El("browser", o.Browser),
            new XElement("customer",
                El("firstName", o.Customer.FirstName), El("middleName", o.Customer.MiddleName),
                El("lastName", o.Customer.LastName), El("phone", o.Customer.Phone), El("email", o.Customer.Email),
                AddressXml("billing", o.Customer.Billing), AddressXml("shipping", o.Customer.Shipping)),
            new XElement("itemList", o.Items.Select(i => new XElement("item",
                El("sku", i.Sku), El("upc", i.Upc), El("description", i.Description), El("type", i.Type),
                El("quantity", i.Quantity), El("rate", i.Rate.ToString("0.00", Inv)),
                El("ratePercent", i.RatePercent.ToString(Inv))))));
    }

    private static XElement AddressXml(string name, OrderAddress a)
    {
        return new XElement(name,
            El("firstName", a.FirstName), El("middleName", a.MiddleName), El("lastName", a.LastName),
            El("phone", a.Phone), El("email", a.Email), El("businessName", a.BusinessName),
            El("address1", a.Address1), El("city", a.City), El("state", a.State), El("zip", a.Zip), El("country", a.Country));
    }

    private Order FindOrder(string orderNo)
    {
        return Data.Orders.FirstOrDefault(o => o.OrderNo == orderNo) ?? throw new ArgumentException("Unknown order " + orderNo);
    }

    // P3 = order number: the card fields as stored; accountID only when the client encrypted them.
    public string GetOrderData(Form f)
    {
        Order o = FindOrder(f["P3"]);
        return Response(o.AccountId > 0 ? El("accountID", o.AccountId) : null, El("orderNo", o.OrderNo),
            El("type", o.CardType), El("number", o.CardNumber), El("expiration", o.CardExpiration));
    }

    // P3 = column (only status), P4 = value, P5[] = order numbers.
    public string UpdateOrder(Form f)
    {
        if (f["P3"] != "status")
        {
            return Error("Unknown order column " + f["P3"]);
        }
        List<Order> orders = f.All("P5").Select(FindOrder).ToList();
        orders.ForEach(o => o.Status = f["P4"]);
        return Success();
    }

    // ---- shipping charge ----

    // P3 = method abbreviation, P4 = zip, P5[]/P6[] = volume name/quantity, P7 = country (US or empty: domestic).
    public string GetShippingCharge(Form f)
    {
        bool domestic = f["P7"] == "" || f["P7"].Equals("US", StringComparison.OrdinalIgnoreCase);
        List<string> volumes = f.All("P5"), quantities = f.All("P6");
        decimal cost = 0;
        for (int i = 0; i < volumes.Count; i++)
        {
            ShippingRate rate = Data.ShippingRates.FirstOrDefault(r => r.Method == f["P3"] && r.Volume == volumes[i] && r.Volume != "");
            if (rate == null)
            {
                return Error("No rate for method " + f["P3"] + " and volume " + volumes[i]);
            }
            cost += int.Parse(i < quantities.Count ? quantities[i] : "", Inv) * (domestic ? rate.Domestic : rate.International);
        }
        return Response(El("cost", cost.ToString("0.00", Inv)));
    }
}
