/*
 * Holds the five account roles that postings need, each with a default account name, in a static
 * dictionary keyed by title. Init builds that dictionary lazily, and every public member calls
 * Init first. Account names can be overwritten from the per-user registry key given by each item's
 * RegistryName, and written back the same way. Validate checks every configured name against a
 * lowercased account dictionary and stores the outcome in IsValidated. Changing a name afterwards
 * does not clear IsValidated.
 */
using System;
using System.Collections.Generic;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.External.Quickbooks {
  public class QBConfigItem {
    public string Title { get; set; }
    public string Description { get; set; }
    public string AccountName { get; set; }
    /// <summary>
    /// Strips spaces from the title, so "Inventory Asset" becomes "QuickbooksInventoryAsset". A
    /// null Title throws.
    /// </summary>
    public string RegistryName {
      get {
        return "Quickbooks" + Title.Replace(" ", "");
      }
    }
  }

  public class QBConfig {

    /// <summary>
    /// Written only by Validate and by the IsValidated setter.
    /// </summary>
    private static bool __bIsValidated = false;
    private static Dictionary<string, QBConfigItem> __oConfigByTitle = null;

    public static bool IsValidated {
      get { return QBConfig.__bIsValidated; }
      set { QBConfig.__bIsValidated = value; }
    }

    public static void Init() {
      // Locking on the type object and rechecking null inside the lock means concurrent first
      // calls build the dictionary once. Later reads and writes of the items are not locked.
      lock(typeof(QBConfig)) {
        if(__oConfigByTitle == null) {
          QBConfigItem[] accountsToConfigure = new[] {
            new QBConfigItem() { Title = "Income", Description = "where sales receipts are recorded", AccountName = "sales" },
            new QBConfigItem() { Title = "Inventory Asset", Description = "required to create inventory items", AccountName = "inventory asset" },
            new QBConfigItem() { Title = "COGS", Description = "required to create inventory items", AccountName = "cost of goods sold" },
            new QBConfigItem() { Title = "Deposit", Description = "where sales receipt funds are deposited", AccountName = "undeposited funds" },
            new QBConfigItem() { Title = "Accounts Receivable", Description = "for invoicing", AccountName = "accounts receivable" }
          };
          __oConfigByTitle = new Dictionary<string, QBConfigItem>();
          foreach (QBConfigItem oQBConfigItem in accountsToConfigure) {
            __oConfigByTitle.Add(oQBConfigItem.Title, oQBConfigItem);
          }
        }
      }
    }

    public static void LoadFromRegistry() {
      Init();
      foreach(QBConfigItem oQBConfigItem in GetAccountsToConfigure()) {
        // The current AccountName is passed to GetUserKey with the registry key, and whatever
        // GetUserKey returns replaces it.
        oQBConfigItem.AccountName = NORMEMEX.Common.Helper.RegistryHelper.GetUserKey(oQBConfigItem.RegistryName, oQBConfigItem.AccountName);
      }
    }

    public static void SaveToRegistry() {
      Init();
      foreach (QBConfigItem oQBConfigItem in GetAccountsToConfigure()) {
        NORMEMEX.Common.Helper.RegistryHelper.SetUserKey(oQBConfigItem.RegistryName, oQBConfigItem.AccountName);
      }
    }

    // r/w regular account names
    public static string IncomeAccountName {
      get {
        // Titles must match Init's Title strings exactly, case included. A mismatch reads "" and
        // writes nothing instead of failing.
        return GetAccountNameByTitle("Income");
      }
      set {
        SetAccountNameByTitle("Income", value);
      }
    }
    public static string InventoryAssetAccountName {
      get {
        return GetAccountNameByTitle("Inventory Asset");
      }
      set {
        SetAccountNameByTitle("Inventory Asset", value);
      }
    }
    public static string COGSAccountName {
      get {
        return GetAccountNameByTitle("COGS");
      }
      set {
        SetAccountNameByTitle("COGS", value);
      }
    }
    public static string DepositAccountName {
      get {
        return GetAccountNameByTitle("Deposit");
      }
      set {
        SetAccountNameByTitle("Deposit", value);
      }
    }
    public static string ARAccountName {
      get {
        return GetAccountNameByTitle("Accounts Receivable");
      }
      set {
        SetAccountNameByTitle("Accounts Receivable", value);
      }
    }

    // w/ Lists
    public static ICollection<QBConfigItem> GetAccountsToConfigure() {
      Init();
      // Returns the live collection of the shared items, so setting AccountName on one of them
      // changes the configuration itself.
      return __oConfigByTitle.Values;
    }

    // simple methods
    public static string GetAccountNameByTitle(string i_sTitle) {
      Init();
      if (__oConfigByTitle.ContainsKey(i_sTitle)) {
        return __oConfigByTitle[i_sTitle].AccountName;
      }
      return "";
    }
    public static void SetAccountNameByTitle(string i_sTitle, string i_sAccountName) {
      Init();
      if (__oConfigByTitle.ContainsKey(i_sTitle)) {
        __oConfigByTitle[i_sTitle].AccountName = i_sAccountName;
      }
    }


    /// <summary>
    /// Starts at true and flips to false on any miss, but keeps looping so every missing account is
    /// logged. For example, with keys {"sales","cost of goods sold"}, the three other default names
    /// are each logged and the result is false. A null accountList or AccountName throws.
    /// </summary>
    public static bool Validate(Dictionary<string, QBAccountInfo> accountList) {
      Init();
      __bIsValidated = true;
      foreach(QBConfigItem oQBConfigItem in GetAccountsToConfigure()) {
        if(!accountList.ContainsKey(oQBConfigItem.AccountName.ToLower())) {
          LogHelper.Error("Account '" + oQBConfigItem.AccountName + "' not found");
          __bIsValidated = false;
        }
      }
      return __bIsValidated;
    }
  }
}
