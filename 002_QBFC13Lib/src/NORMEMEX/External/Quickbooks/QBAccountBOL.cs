using System;
using System.Collections.Generic;

using QBFC13Lib;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.External.Quickbooks {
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
    public static QBAccountInfo FindAccountByName(string i_sName, Dictionary<string, QBAccountInfo> i_oAccountCache = null) {
      if (i_oAccountCache != null && i_oAccountCache.ContainsKey(i_sName)) {
        return i_oAccountCache[i_sName];
      }
      Dictionary<string, QBAccountInfo> accounts = FindAccountsByName(new[] { i_sName });
      if (accounts != null) {
        foreach (QBAccountInfo account in accounts.Values) {
          if (i_oAccountCache != null) {
            i_oAccountCache.Add(i_sName, account);
          }
          return account;
        }
      }
      return null;
    }

    public static Dictionary<string, QBAccountInfo> FindAccountsByName(ICollection<string> i_oNameCollection) {
      LogHelper.Info("QBAccountBOL.FindAccountsByName()");
      if (i_oNameCollection.Count == 0) {
        return new Dictionary<string, QBAccountInfo>();
      }
      Dictionary<string, QBAccountInfo> results = new Dictionary<string, QBAccountInfo>();
      QBDAL.ExecuteRequest((i_oQBSessionManager, i_oIMsgSetRequest) => {
        QBFC13Lib.IAccountQuery i_oIAccountQuery = i_oIMsgSetRequest.AppendAccountQueryRq();
        foreach (string i_sName in i_oNameCollection) {
          i_oIAccountQuery.ORAccountListQuery.FullNameList.Add(i_sName);
        }
        IMsgSetResponse i_oIMsgSetResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
        IResponse i_oIResponse = i_oIMsgSetResponse.ResponseList.GetAt(0);
        IAccountRetList i_oIAccountRetList = (IAccountRetList)i_oIResponse.Detail;

        if (i_oIAccountRetList != null) {
          LogHelper.Info("QBAccountBOL.FindAccountsByName() got " + i_oIAccountRetList.Count + " accounts");
          for (int i = 0; i < i_oIAccountRetList.Count; i++) {
            IAccountRet i_oIAccountRet = i_oIAccountRetList.GetAt(i);
            QBAccountInfo i_oQBAccountInfo = new QBAccountInfo();


            i_oQBAccountInfo.QuickBooksID = i_oIAccountRet.ListID.GetValue().Trim();
            i_oQBAccountInfo.EditSequence = i_oIAccountRet.EditSequence.GetValue().Trim();
            i_oQBAccountInfo.Name = i_oIAccountRet.Name.GetValue().Trim();
            i_oQBAccountInfo.AccountNumber = (i_oIAccountRet.AccountNumber != null ? i_oIAccountRet.AccountNumber.GetValue().Trim() : "");
            i_oQBAccountInfo.Desc = (i_oIAccountRet.Desc != null ? i_oIAccountRet.Desc.GetValue().Trim() : "");
            i_oQBAccountInfo.FullName = (i_oIAccountRet.FullName != null ? i_oIAccountRet.FullName.GetValue().Trim() : "");
            i_oQBAccountInfo.IsActive = (i_oIAccountRet.IsActive != null ? i_oIAccountRet.IsActive.GetValue() : true);
            i_oQBAccountInfo.Type = (i_oIAccountRet.Type != null ? i_oIAccountRet.Type.GetAsString() : "");
            i_oQBAccountInfo.Balance = (i_oIAccountRet.Balance != null ? i_oIAccountRet.Balance.GetValue() : 0);
            i_oQBAccountInfo.TotalBalance = (i_oIAccountRet.TotalBalance != null ? i_oIAccountRet.TotalBalance.GetValue() : 0);
            i_oQBAccountInfo.BankNumber = (i_oIAccountRet.BankNumber != null ? i_oIAccountRet.BankNumber.GetValue() : "");

            if (!results.ContainsKey(i_oQBAccountInfo.Name.ToLower())) {
              results.Add(i_oQBAccountInfo.Name.ToLower(), i_oQBAccountInfo);
            }
          }
        }
        else {
          throw new Exception("QBAccountBOL.FindAccountsByName() got null response. Status Code = " + i_oIResponse.StatusCode + ". Message = " + i_oIResponse.StatusMessage);
        }
      }, (i_sErrorMessage) => {
        LogHelper.Error("QBAccountBOL.FindAccountsByName() got error getting accounts: " + i_sErrorMessage);
        results = null;
      });
      return results;
    }

    public static Dictionary<string, QBAccountInfo> GetAllActiveAccountsByName() {
      return GetAllAccountsByName(true);
    }
    public static Dictionary<string, QBAccountInfo> GetAllAccountsByName(bool i_bActiveOnly = false) {
      LogHelper.Info("QBAccountBOL.GetAllAccountsByName()");
      Dictionary<string, QBAccountInfo> results = new Dictionary<string, QBAccountInfo>();
      QBDAL.ExecuteRequest((i_oQBSessionManager, i_oIMsgSetRequest) => {
        QBFC13Lib.IAccountQuery i_oIAccountQuery = i_oIMsgSetRequest.AppendAccountQueryRq();
        IMsgSetResponse i_oIMsgSetResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
        IResponse i_oIResponse = i_oIMsgSetResponse.ResponseList.GetAt(0);
        IAccountRetList i_oIAccountRetList = (IAccountRetList)i_oIResponse.Detail;

        if (i_oIAccountRetList != null) {
          LogHelper.Info("QBAccountBOL.GetAllAccountsByName() got " + i_oIAccountRetList.Count + " accounts");
          for (int i = 0; i < i_oIAccountRetList.Count; i++) {
            IAccountRet i_oIAccountRet = i_oIAccountRetList.GetAt(i);
            QBAccountInfo i_oQBAccountInfo = new QBAccountInfo();

            i_oQBAccountInfo.QuickBooksID = i_oIAccountRet.ListID.GetValue().Trim();
            i_oQBAccountInfo.EditSequence = i_oIAccountRet.EditSequence.GetValue().Trim();
            i_oQBAccountInfo.Name = i_oIAccountRet.Name.GetValue().Trim();
            i_oQBAccountInfo.AccountNumber = (i_oIAccountRet.AccountNumber != null ? i_oIAccountRet.AccountNumber.GetValue().Trim() : "");
            i_oQBAccountInfo.Desc = (i_oIAccountRet.Desc != null ? i_oIAccountRet.Desc.GetValue().Trim() : "");
            i_oQBAccountInfo.FullName = (i_oIAccountRet.FullName != null ? i_oIAccountRet.FullName.GetValue().Trim() : "");
            i_oQBAccountInfo.IsActive = (i_oIAccountRet.IsActive != null ? i_oIAccountRet.IsActive.GetValue() : true);
            i_oQBAccountInfo.Type = (i_oIAccountRet.Type != null ? i_oIAccountRet.Type.GetAsString() : "");
            i_oQBAccountInfo.Balance = (i_oIAccountRet.Balance != null ? i_oIAccountRet.Balance.GetValue() : 0);
            i_oQBAccountInfo.TotalBalance = (i_oIAccountRet.TotalBalance != null ? i_oIAccountRet.TotalBalance.GetValue() : 0);
            i_oQBAccountInfo.BankNumber = (i_oIAccountRet.BankNumber != null ? i_oIAccountRet.BankNumber.GetValue() : "");

            if (i_bActiveOnly && !i_oQBAccountInfo.IsActive) {
              LogHelper.Info("QBAccountBOL.GetAllAccountsByName() skipping inactive account: " + i_oQBAccountInfo.Name);
              continue;
            }

            if (!results.ContainsKey(i_oQBAccountInfo.Name.ToLower())) {
              results.Add(i_oQBAccountInfo.Name.ToLower(), i_oQBAccountInfo);
            }
          }
        }
        else {
          throw new Exception("QBAccountBOL.GetAllAccountsByName() got null response. Status Code = " + i_oIResponse.StatusCode + ". Message = " + i_oIResponse.StatusMessage);
        }
      }, (i_sErrorMessage) => {
        LogHelper.Error("QBAccountBOL.GetAllAccountsByName() got error getting accounts: " + i_sErrorMessage);
        results = null;
      });
      return results;
    }

  }
}
