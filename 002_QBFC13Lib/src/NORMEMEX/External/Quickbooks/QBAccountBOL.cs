/*
 * Reads QuickBooks account records through QBDAL.ExecuteRequest, which requires QBDAL.Init to have
 * succeeded first, and copies each returned account into a QBAccountInfo. Results are dictionaries
 * keyed by the lowercased account Name. FindAccountByName sits on top of FindAccountsByName and
 * can use a cache that the caller owns. GetAllAccountsByName sends the query with no name filter
 * and can drop inactive accounts. A failed query comes back as null, not as an exception, because
 * the error callback replaces the result with null.
 */
using System;
using System.Collections.Generic;

using QBFC13Lib;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.External.Quickbooks {
  /// <summary>
  /// Value holder for one account. Optional fields that QuickBooks leaves out come through as ""
  /// for strings, true for IsActive and 0 for the balances.
  /// </summary>
  public class QBAccountInfo {
    public string QuickBooksID { get; set; }
    public string EditSequence { get; set; }

    public string Name { get; set; }
    public bool IsActive { get; set; }
    public string BankNumber { get; set; }
    public string AccountNumber { get; set; }
    public string FullName { get; set; }
    public string Desc { get; set; }
    public string Type { get; set; }

    public double Balance { get; set; }
    public double TotalBalance { get; set; }

  }

  public static class QBAccountBOL {
    /// <summary>
    /// The cache is keyed by i_sName exactly as passed, so the lookup is case-sensitive: "Sales"
    /// and "sales" are separate cache entries, though both map to the same account. Only hits are
    /// cached, so a name that is missing or fails is queried again on every call. The result is
    /// null when nothing is found or the query fails.
    /// </summary>
    public static QBAccountInfo FindAccountByName(string i_sName, Dictionary<string, QBAccountInfo> i_oAccountCache = null) {
      if (i_oAccountCache != null && i_oAccountCache.ContainsKey(i_sName)) {
        return i_oAccountCache[i_sName];
      }
      Dictionary<string, QBAccountInfo> accounts = FindAccountsByName(new[] { i_sName });
      if (accounts != null) {
        // The lowercased key in the query result can differ from i_sName, so the first value is
        // taken instead of indexing by name. For example, "Sales" gives {"sales": info}, and the
        // cache then stores "Sales" -> info.
        foreach (QBAccountInfo account in accounts.Values) {
          if (i_oAccountCache != null) {
            i_oAccountCache.Add(i_sName, account);
          }
          return account;
        }
      }
      return null;
    }

    /// <summary>
    /// An empty collection returns an empty dictionary without contacting QuickBooks. A null
    /// collection throws at Count before any request is made.
    /// </summary>
    public static Dictionary<string, QBAccountInfo> FindAccountsByName(ICollection<string> i_oNameCollection) {
      LogHelper.Info("QBAccountBOL.FindAccountsByName()");
      if (i_oNameCollection.Count == 0) {
        return new Dictionary<string, QBAccountInfo>();
      }
      Dictionary<string, QBAccountInfo> results = new Dictionary<string, QBAccountInfo>();
      QBDAL.ExecuteRequest((i_oQBSessionManager, i_oIMsgSetRequest) => {
        QBFC13Lib.IAccountQuery oIAccountQuery = i_oIMsgSetRequest.AppendAccountQueryRq();
        foreach (string sName in i_oNameCollection) {
          // Each name is added to the query's full-name filter, so QuickBooks returns only
          // accounts whose full names match.
          oIAccountQuery.ORAccountListQuery.FullNameList.Add(sName);
        }
        IMsgSetResponse oIMsgSetResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
        // Only one query was appended to the request set, so its response is the first one in the
        // list.
        IResponse oIResponse = oIMsgSetResponse.ResponseList.GetAt(0);
        IAccountRetList oIAccountRetList = (IAccountRetList)oIResponse.Detail;

        if (oIAccountRetList != null) {
          LogHelper.Info("QBAccountBOL.FindAccountsByName() got " + oIAccountRetList.Count + " accounts");
          for (int i = 0; i < oIAccountRetList.Count; i++) {
            IAccountRet oIAccountRet = oIAccountRetList.GetAt(i);
            QBAccountInfo oQBAccountInfo = new QBAccountInfo();


            // ListID, EditSequence and Name are read without null checks, while the optional
            // fields below are each checked.
            oQBAccountInfo.QuickBooksID = oIAccountRet.ListID.GetValue().Trim();
            oQBAccountInfo.EditSequence = oIAccountRet.EditSequence.GetValue().Trim();
            oQBAccountInfo.Name = oIAccountRet.Name.GetValue().Trim();
            oQBAccountInfo.AccountNumber = (oIAccountRet.AccountNumber != null ? oIAccountRet.AccountNumber.GetValue().Trim() : "");
            oQBAccountInfo.Desc = (oIAccountRet.Desc != null ? oIAccountRet.Desc.GetValue().Trim() : "");
            oQBAccountInfo.FullName = (oIAccountRet.FullName != null ? oIAccountRet.FullName.GetValue().Trim() : "");
            // If QuickBooks omits IsActive, the account is treated as active.
            oQBAccountInfo.IsActive = (oIAccountRet.IsActive != null ? oIAccountRet.IsActive.GetValue() : true);
            oQBAccountInfo.Type = (oIAccountRet.Type != null ? oIAccountRet.Type.GetAsString() : "");
            oQBAccountInfo.Balance = (oIAccountRet.Balance != null ? oIAccountRet.Balance.GetValue() : 0);
            oQBAccountInfo.TotalBalance = (oIAccountRet.TotalBalance != null ? oIAccountRet.TotalBalance.GetValue() : 0);
            oQBAccountInfo.BankNumber = (oIAccountRet.BankNumber != null ? oIAccountRet.BankNumber.GetValue() : "");

            // The key is the lowercased leaf Name, not FullName. Two accounts that share a name
            // under different parents collide, and only the first one returned is kept.
            if (!results.ContainsKey(oQBAccountInfo.Name.ToLower())) {
              results.Add(oQBAccountInfo.Name.ToLower(), oQBAccountInfo);
            }
          }
        }
        else {
          // ExecuteRequest catches this exception and passes its message to the error callback
          // below, so the caller gets null.
          throw new Exception("QBAccountBOL.FindAccountsByName() got null response. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage);
        }
      }, (i_sErrorMessage) => {
        LogHelper.Error("QBAccountBOL.FindAccountsByName() got error getting accounts: " + i_sErrorMessage);
        // Null tells the caller the request failed, which an empty dictionary would not.
        results = null;
      });
      return results;
    }

    public static Dictionary<string, QBAccountInfo> GetAllActiveAccountsByName() {
      return GetAllAccountsByName(true);
    }
    /// <summary>
    /// Builds the same name-keyed dictionary as FindAccountsByName, but no FullNameList filter is
    /// added to the query.
    /// </summary>
    public static Dictionary<string, QBAccountInfo> GetAllAccountsByName(bool i_bActiveOnly = false) {
      LogHelper.Info("QBAccountBOL.GetAllAccountsByName()");
      Dictionary<string, QBAccountInfo> results = new Dictionary<string, QBAccountInfo>();
      QBDAL.ExecuteRequest((i_oQBSessionManager, i_oIMsgSetRequest) => {
        i_oIMsgSetRequest.AppendAccountQueryRq();
        IMsgSetResponse oIMsgSetResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
        IResponse oIResponse = oIMsgSetResponse.ResponseList.GetAt(0);
        IAccountRetList oIAccountRetList = (IAccountRetList)oIResponse.Detail;

        if (oIAccountRetList != null) {
          LogHelper.Info("QBAccountBOL.GetAllAccountsByName() got " + oIAccountRetList.Count + " accounts");
          for (int i = 0; i < oIAccountRetList.Count; i++) {
            IAccountRet oIAccountRet = oIAccountRetList.GetAt(i);
            QBAccountInfo oQBAccountInfo = new QBAccountInfo();

            oQBAccountInfo.QuickBooksID = oIAccountRet.ListID.GetValue().Trim();
            oQBAccountInfo.EditSequence = oIAccountRet.EditSequence.GetValue().Trim();
            oQBAccountInfo.Name = oIAccountRet.Name.GetValue().Trim();
            oQBAccountInfo.AccountNumber = (oIAccountRet.AccountNumber != null ? oIAccountRet.AccountNumber.GetValue().Trim() : "");
            oQBAccountInfo.Desc = (oIAccountRet.Desc != null ? oIAccountRet.Desc.GetValue().Trim() : "");
            oQBAccountInfo.FullName = (oIAccountRet.FullName != null ? oIAccountRet.FullName.GetValue().Trim() : "");
            oQBAccountInfo.IsActive = (oIAccountRet.IsActive != null ? oIAccountRet.IsActive.GetValue() : true);
            oQBAccountInfo.Type = (oIAccountRet.Type != null ? oIAccountRet.Type.GetAsString() : "");
            oQBAccountInfo.Balance = (oIAccountRet.Balance != null ? oIAccountRet.Balance.GetValue() : 0);
            oQBAccountInfo.TotalBalance = (oIAccountRet.TotalBalance != null ? oIAccountRet.TotalBalance.GetValue() : 0);
            oQBAccountInfo.BankNumber = (oIAccountRet.BankNumber != null ? oIAccountRet.BankNumber.GetValue() : "");

            // Inactive accounts are skipped only when i_bActiveOnly is set. Skipped accounts never
            // reach the dictionary, so they cannot take a name key.
            if (i_bActiveOnly && !oQBAccountInfo.IsActive) {
              LogHelper.Info("QBAccountBOL.GetAllAccountsByName() skipping inactive account: " + oQBAccountInfo.Name);
              continue;
            }

            // For duplicate lowercased names, the first account kept wins.
            if (!results.ContainsKey(oQBAccountInfo.Name.ToLower())) {
              results.Add(oQBAccountInfo.Name.ToLower(), oQBAccountInfo);
            }
          }
        }
        else {
          throw new Exception("QBAccountBOL.GetAllAccountsByName() got null response. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage);
        }
      }, (i_sErrorMessage) => {
        LogHelper.Error("QBAccountBOL.GetAllAccountsByName() got error getting accounts: " + i_sErrorMessage);
        results = null;
      });
      return results;
    }

  }
}
