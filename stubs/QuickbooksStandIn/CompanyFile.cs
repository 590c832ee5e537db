// Stand-in for the QuickBooks host program, which cannot be had here: the open company file, in memory.
// Accounts are seeded with the five QBConfig expects by default (and one more); customers, items and sales
// receipts are added, changed and deleted by requests. Every answer is computed from this state and the
// request: a query that finds nothing answers status 1 and no detail, an add, change or delete that
// QuickBooks would refuse answers a non-zero status, a message and no detail.
using System.Text.RegularExpressions;

namespace QuickbooksStandIn;

public static class CompanyFile
{
    public static readonly Dictionary<string, List<Dictionary<string, object>>> Lists = new Dictionary<string, List<Dictionary<string, object>>>();
    private static readonly Type _oSessionClass = SessionManager.Emit();   // made once, when the stand-in is first used
    private static int _iNextID;
    private static readonly Dictionary<string, int> _oMaxLength = new Dictionary<string, int> { { "MiddleName", 5 } };

    static CompanyFile()
    {
        Reset();
    }

    public static void Reset()
    {
        lock (Lists)
        {
            _iNextID = 0;
            foreach (string sList in new[] { "Account", "Customer", "Item", "SalesReceipt" })
                Lists[sList] = new List<Dictionary<string, object>>();
            foreach (string[] oAccount in new[] { new[] { "Sales", "Income" }, new[] { "Merchandise Sales", "Income" }, new[] { "Inventory Asset", "OtherCurrentAsset" },
                new[] { "Cost of Goods Sold", "CostOfGoodsSold" }, new[] { "Undeposited Funds", "OtherCurrentAsset" }, new[] { "Accounts Receivable", "AccountsReceivable" } })
                Add("Account", new Dictionary<string, object> { { "Name", oAccount[0] }, { "FullName", oAccount[0] }, { "Type", oAccount[1] }, { "IsActive", true } });
        }
    }

    public static Dictionary<string, object> Add(string i_sList, Dictionary<string, object> i_oRecord)
    {
        i_oRecord["ListID"] = (++_iNextID).ToString("X") + "-1400000000";
        i_oRecord["EditSequence"] = "1400000000";
        if (!i_oRecord.ContainsKey("FullName"))
            i_oRecord["FullName"] = i_oRecord.GetValueOrDefault("Name") ?? "";
        Lists[i_sList].Add(i_oRecord);
        return i_oRecord;
    }

    public static Dictionary<string, object> Find(string i_sList, string i_sField, object i_oValue) =>
        Lists[i_sList].FirstOrDefault(r => string.Equals(r.GetValueOrDefault(i_sField) as string, i_oValue as string, StringComparison.OrdinalIgnoreCase));

    public static object Answer(QBObject i_oMsgSetRequest)
    {
        QBObject oResponseList = (QBObject)QBObject.New(QBObject.QBType("IResponseList"), false);
        lock (Lists)
        {
            foreach (QBObject oRequest in i_oMsgSetRequest.Items)
                oResponseList.Items.Add(Response(oRequest));
        }
        return QBObject.New(QBObject.QBType("IMsgSetResponse"), false, new Dictionary<string, object> { { "ResponseList", oResponseList } });
    }

    private static object Status(int i_iCode, string i_sMessage, object i_oDetail = null) =>
        QBObject.New(QBObject.QBType("IResponse"), false, new Dictionary<string, object> { { "StatusCode", i_iCode }, { "StatusMessage", i_sMessage }, { "Detail", i_oDetail } });

    private static object Ret(string i_sKind, Dictionary<string, object> i_oRecord) => QBObject.Ret(QBObject.QBType("I" + i_sKind + "Ret"), i_oRecord);

    private static object Response(QBObject i_oRequest)
    {
        if ((string)i_oRequest.Fields["Rq"] == "ListDel")
            return Delete(i_oRequest.Values());
        Match m = Regex.Match((string)i_oRequest.Fields["Rq"], "^(Account|Customer|Item|SalesReceipt)(.*)(Query|Add|Mod)$");
        if (!m.Success || (m.Groups[3].Value == "Mod" && m.Groups[1].Value != "Customer" && m.Groups[1].Value != "Item"))
            return Status(3250, "This feature is not enabled or not available in this version of QuickBooks.");
        string sList = m.Groups[1].Value, sKind = sList + m.Groups[2].Value, sKey = sList == "SalesReceipt" ? "RefNumber" : "Name";
        // a change names its groups ...Mod (ORSalesPurchaseMod.SalesOrPurchaseMod.Desc); answers carry the bar code as BarCodeValue
        Dictionary<string, object> oValues = i_oRequest.Values().ToDictionary(kv => kv.Key.Replace("Mod.", ".").Replace("BarCode.", ""), kv => kv.Value);

        if (m.Groups[3].Value == "Query")
        {
            List<string> oNames = i_oRequest.Names();
            List<Dictionary<string, object>> oFound = Lists[sList].Where(r => oNames.Count == 0 || oNames.Contains(r[sKey] as string, StringComparer.OrdinalIgnoreCase)).ToList();
            if (oFound.Count == 0)
                return Status(1, "A query request did not find a matching object in QuickBooks");
            QBObject oRetList = (QBObject)QBObject.New(QBObject.QBType(sList == "Item" ? "IORItemRetList" : "I" + sList + "RetList"), false);
            foreach (Dictionary<string, object> oRecord in oFound)
                oRetList.Items.Add(sList != "Item" ? Ret(sList, oRecord)
                    : QBObject.New(QBObject.QBType("IORItemRet"), false, new Dictionary<string, object> { { oRecord["#Kind"] + "Ret", Ret((string)oRecord["#Kind"], oRecord) } }));
            return Status(0, "Status OK", oRetList);
        }

        List<Dictionary<string, object>> oLines = new List<Dictionary<string, object>>();
        foreach (QBObject oLine in i_oRequest.Fields.Values.OfType<QBObject>().SelectMany(o => o.Items.OfType<QBObject>()))
            oLines.Add(oLine.Values());
        foreach (var kv in oLines.Prepend(oValues).SelectMany(r => r))
        {
            Match oRef = Regex.Match(kv.Key, @"(Customer|Item|Account)Ref\.(ListID|FullName)$");
            if (oRef.Success && Find(oRef.Groups[1].Value, oRef.Groups[2].Value, kv.Value) == null)
                return Status(3140, "There is an invalid reference to QuickBooks " + oRef.Groups[1].Value + " \"" + kv.Value + "\" in the " + sKind + ".");
        }
        foreach (var kv in oValues.Where(kv => kv.Value is string s && s.Length > _oMaxLength.GetValueOrDefault(kv.Key, int.MaxValue)))
            return Status(3070, "The string \"" + kv.Value + "\" in the field \"" + kv.Key + "\" is too long.");
        Dictionary<string, object> oSame = sKey == "Name" ? Find(sList, "Name", oValues.GetValueOrDefault("Name")) : null;

        if (m.Groups[3].Value == "Mod")
        {
            Dictionary<string, object> oRecord = Find(sList, "ListID", oValues.GetValueOrDefault("ListID"));
            if (oRecord == null || (sList == "Item" && (string)oRecord["#Kind"] != sKind))
                return Status(3120, "Object \"" + oValues.GetValueOrDefault("ListID") + "\" specified in the request cannot be found.");
            if (!Equals(oRecord["EditSequence"], oValues.GetValueOrDefault("EditSequence")))
                return Status(3200, "The provided edit sequence \"" + oValues.GetValueOrDefault("EditSequence") + "\" is out-of-date.");
            if (oSame != null && oSame != oRecord)
                return Status(3100, "The name \"" + oValues["Name"] + "\" of the list element is already in use.");
            foreach (var kv in oValues.Where(kv => kv.Key != "EditSequence"))
                oRecord[kv.Key] = kv.Value;
            oRecord["FullName"] = oRecord["Name"];
            oRecord["EditSequence"] = (long.Parse((string)oRecord["EditSequence"]) + 1).ToString();
            return Status(0, "Status OK", Ret(sKind, oRecord));
        }

        if (oSame != null)
            return Status(3100, "The name \"" + oValues["Name"] + "\" of the list element is already in use.");
        if (oValues.GetValueOrDefault(sKey) as string is null or "")
            return Status(3180, "There was an error when saving a " + sKind + ": its " + sKey + " is missing.");
        oValues["#Kind"] = sKind;
        oValues["#Lines"] = oLines;
        return Status(0, "Status OK", Ret(sKind, Add(sList, oValues)));
    }

    /// <summary>ListDel: QuickBooks refuses to delete a customer or item that a sales receipt uses.</summary>
    private static object Delete(Dictionary<string, object> i_oValues)
    {
        string sKind = i_oValues["ListDelType"].ToString().Substring(3), sList = sKind.StartsWith("Item") ? "Item" : sKind;   // ldtItemInventory
        Dictionary<string, object> oRecord = Find(sList, "ListID", i_oValues.GetValueOrDefault("ListID"));
        if (oRecord == null || (sList == "Item" && (string)oRecord["#Kind"] != sKind))
            return Status(3120, "Object \"" + i_oValues.GetValueOrDefault("ListID") + "\" specified in the request cannot be found.");
        if (Lists["SalesReceipt"].SelectMany(r => ((List<Dictionary<string, object>>)r["#Lines"]).Prepend(r)).SelectMany(r => r).Any(kv =>
            (kv.Key.EndsWith(sList + "Ref.ListID") && Equals(kv.Value, oRecord["ListID"])) || (kv.Key.EndsWith(sList + "Ref.FullName") && Equals(kv.Value, oRecord["FullName"]))))
            return Status(3170, "There was an error when deleting " + sKind + " \"" + oRecord["FullName"] + "\": it is used in transactions.");
        Lists[sList].Remove(oRecord);
        return Status(0, "Status OK");
    }
}
