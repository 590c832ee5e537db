// Stand-in for the QuickBooks host program, which cannot be had here: one proxy class for every request,
// answer and field object of QBFC13Lib (IMsgSetRequest, IAccountQuery, ICustomerAdd, IResponse, IAccountRet,
// IQBStringType, ...). A request object makes a field object when one is first read; an answer object gives
// null for a field it lacks, as QuickBooks leaves out empty fields.
using System.Reflection;

namespace QuickbooksStandIn;

public class QBObject : DispatchProxy
{
    public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
    public readonly List<object> Items = new List<object>();
    private bool _bRequest;

    public static Type QBType(string i_sName) => Type.GetType("QBFC13Lib." + i_sName + ", NORMEMEX.External.Quickbooks", true);

    public static object New(Type i_oType, bool i_bRequest, Dictionary<string, object> i_oFields = null)
    {
        QBObject o = (QBObject)Create(i_oType, typeof(QBObject));
        o._bRequest = i_bRequest;
        foreach (var kv in i_oFields ?? new Dictionary<string, object>())
            o.Fields[kv.Key] = kv.Value;
        return o;
    }

    protected override object Invoke(MethodInfo i_oMethod, object[] i_oArgs)
    {
        string sName = i_oMethod.Name;
        switch (sName)
        {
            case "SetValue": Fields["Value"] = i_oArgs[0]; return null;
            case "GetValue": case "GetAsString": return Fields["Value"];
            case "Add": Items.Add(i_oArgs[0]); return null;           // IBSTRList
            case "GetAt": return Items[(int)i_oArgs[0]];
            case "get_Count": return Items.Count;
            case "set_OnError": return null;
        }
        if (sName.StartsWith("Append"))                               // a list line, or a request of a message set
        {
            QBObject oItem = (QBObject)New(i_oMethod.ReturnType, true);
            if (sName != "Append")
                oItem.Fields["Rq"] = sName.Substring(6, sName.Length - 8);
            Items.Add(oItem);
            return oItem;
        }
        sName = sName.Substring(4);                                   // get_Name
        if (!Fields.TryGetValue(sName, out object oValue) && _bRequest)
            Fields[sName] = oValue = New(i_oMethod.ReturnType, true);
        return oValue;
    }

    /// <summary>The values set on a request, by path ("BillAddress.City").</summary>
    public Dictionary<string, object> Values(string i_sPrefix = "", Dictionary<string, object> o_oValues = null)
    {
        o_oValues = o_oValues ?? new Dictionary<string, object>();
        foreach (var kv in Fields)
        {
            if (kv.Value is QBObject oField && oField.Fields.ContainsKey("Value"))
                o_oValues[i_sPrefix + kv.Key] = oField.Fields["Value"];
            else if (kv.Value is QBObject oGroup)
                oGroup.Values(i_sPrefix + kv.Key + ".", o_oValues);
        }
        return o_oValues;
    }

    /// <summary>The names a query lists (FullNameList, RefNumberList).</summary>
    public List<string> Names() => Items.OfType<string>().Concat(Fields.Values.OfType<QBObject>().SelectMany(o => o.Names())).ToList();

    /// <summary>An answer object of the given interface filled from a record of values by path.</summary>
    public static object Ret(Type i_oType, Dictionary<string, object> i_oRecord, string i_sPrefix = "")
    {
        QBObject o = (QBObject)New(i_oType, false);
        foreach (PropertyInfo oProperty in i_oType.GetProperties())
        {
            Type oFieldType = oProperty.PropertyType;
            if (oFieldType.GetMethod("SetValue") != null || oFieldType.GetMethod("GetAsString") != null)
            {
                if (i_oRecord.TryGetValue(i_sPrefix + oProperty.Name, out object oValue) && oValue != null && !"".Equals(oValue))
                    o.Fields[oProperty.Name] = New(oFieldType, false, new Dictionary<string, object> { { "Value", oValue } });
            }
            else if (oFieldType.IsInterface && i_oRecord.Keys.Any(k => k.StartsWith(i_sPrefix + oProperty.Name + ".")))
                o.Fields[oProperty.Name] = Ret(oFieldType, i_oRecord, i_sPrefix + oProperty.Name + ".");
        }
        return o;
    }
}
