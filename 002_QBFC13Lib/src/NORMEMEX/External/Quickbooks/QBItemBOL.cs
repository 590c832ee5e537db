/*
 * Looks up, reads, creates, changes and deletes QuickBooks item list entries through the QBFC13
 * SDK, mapping each SDK item record to a QBItemInfo. Every call that talks to QuickBooks passes
 * two delegates to QBDAL.ExecuteRequest. The first appends one request to the supplied message
 * set, runs DoRequests, reads the first response and throws with the status code and message when
 * the expected detail is missing. The second receives an error message string, logs it and marks
 * the call as failed. Queries run every record through WalkItem and key results by the lower-cased
 * item name. InsertOrUpdateItem chains a single-name lookup into either InsertItem or UpdateItem.
 */
using NORMEMEX.Common.Helper;
using NORMEMEX.External.Quickbooks;
using QBFC13Lib;
using System;
using System.Collections.Generic;

namespace NORMEMEX.External.Quickbooks
{
    /// <summary>
    /// Stateless helper: every member is static and nothing is kept between calls except an
    /// optional cache dictionary owned by the caller.
    /// </summary>
    public static class QBItemBOL
    {
        /// <summary>
        /// Returns one item for a name. An optional caller-owned cache is consulted first and
        /// filled on a hit. When no cache is passed, every call queries QuickBooks. The result is
        /// null when the query fails or finds nothing.
        /// </summary>
        public static QBItemInfo FindItemByNameOrNumber(
            string i_sName,
            Dictionary<string, QBItemInfo> i_oItemCache = null
        )
        {
            // The cache is keyed by the name exactly as the caller passed it. This differs from
            // the lower-cased keys that FindItemsByNameOrNumber builds, so "Widget" and "widget"
            // take separate cache entries.
            if (i_oItemCache != null && i_oItemCache.ContainsKey(i_sName))
            {
                return i_oItemCache[i_sName];
            }

            // A one-name query, so the returned dictionary holds at most one entry that this
            // method reads.
            Dictionary<string, QBItemInfo> results = FindItemsByNameOrNumber(new string[] { i_sName });
            if (results != null)
            {
                // The loop body returns on its first pass, so only the first value is used. It
                // exists only to pull a value out of a dictionary without knowing its lower-cased
                // key.
                foreach (var item in results.Values)
                {
                    if (i_oItemCache != null)
                    {
                        // Only hits are cached. A name that QuickBooks did not return is not
                        // recorded, so looking it up again repeats the query.
                        i_oItemCache.Add(i_sName, item);
                    }
                    return item;
                }
            }
            // Reached when the query failed (results is null) or returned an empty dictionary.
            return null;
        }

        /// <summary>
        /// Queries QuickBooks for the given full names in a single ItemQuery. Returns a dictionary
        /// keyed by lower-cased name, an empty dictionary for an empty input, or null when
        /// ExecuteRequest reports an error through the error delegate.
        /// </summary>
        public static Dictionary<string, QBItemInfo> FindItemsByNameOrNumber(ICollection<string> i_oNameOrNumberCollection)
        {
            LogHelper.Info("QBItemBOL.FindItemsByNameOrNumber()");
            // An empty collection returns straight away without opening a request. A null
            // collection is not checked here and fails on the Count access.
            if (i_oNameOrNumberCollection.Count == 0)
            {
                return new Dictionary<string, QBItemInfo>();
            }
            // Captured by both delegates. The error delegate replaces it with null, and that null
            // is what callers test for failure.
            var results = new Dictionary<string, QBItemInfo>();
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    // Exactly one request is appended, so the response for it is read later as
                    // element 0 of the response list.
                    IItemQuery itemQueryRq = i_oIMsgSetRequest.AppendItemQueryRq();
                    foreach (string sName in i_oNameOrNumberCollection)
                    {
                        // Names go into the FullNameList filter, so every name in the collection
                        // is matched by full name in the same request.
                        itemQueryRq.ORListQuery.FullNameList.Add(sName);
                    }

                    // Sends the whole message set built in this delegate and blocks until
                    // QuickBooks answers.
                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    // Detail is cast to the item-list interface. A null detail means QuickBooks
                    // sent no item records, and the else branch turns that into an exception
                    // carrying the status code and message.
                    var itemRetList = (IORItemRetList)oResponse.Detail;
                    if (itemRetList != null)
                    {
                        LogHelper.Info($"QBItemBOL.FindItemsByNameOrNumber() got {itemRetList.Count} items");
                        for (int i = 0; i < itemRetList.Count; i++)
                        {
                            var oORItemRet = itemRetList.GetAt(i);
                            var newItem = WalkItem(oORItemRet);

                            // Keys are lower-cased, so names that differ only by case collapse to
                            // one entry. If "Bolt" and "BOLT" both come back, the first one in
                            // response order is kept under "bolt" and the second is skipped.
                            // WalkItem never returns null, so the null test never skips a record.
                            if (newItem != null && !results.ContainsKey(newItem.NameOrNumber.ToLower()))
                            {
                                results.Add(newItem.NameOrNumber.ToLower(), newItem);
                            }
                        }
                    }
                    else
                    {
                        // The exception ends the request delegate early. The message text includes
                        // the SDK status code and status message for the log.
                        throw new Exception(
                            $"QBItemBOL.FindItemsByNameOrNumber() got null response. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}");
                    }
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.FindItemsByNameOrNumber() got error getting items: {i_sErrorMessage}");
                    // Null, not an empty dictionary, tells callers the query failed rather than
                    // found nothing.
                    results = null;
                }
            );

            return results;
        }

        /// <summary>
        /// Shortcut for GetAllItemsByName that drops records whose IsActive flag is false.
        /// </summary>
        public static Dictionary<string, QBItemInfo> GetAllActiveItemsByName()
        {
            return GetAllItemsByName(i_bActiveOnly: true);
        }

        /// <summary>
        /// Fetches every item QuickBooks returns for an unfiltered ItemQuery and keys them by
        /// lower-cased name. The optional flag drops inactive items. Returns null on a reported
        /// error.
        /// </summary>
        public static Dictionary<string, QBItemInfo> GetAllItemsByName(bool i_bActiveOnly = false)
        {
            LogHelper.Info("QBItemBOL.GetAllItemsByName()");
            var results = new Dictionary<string, QBItemInfo>();
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    // No filter is set on the query, so the request asks for the whole item list
                    // in one response.
                    i_oIMsgSetRequest.AppendItemQueryRq();

                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    var itemRetList = (IORItemRetList)oResponse.Detail;
                    if (itemRetList != null)
                    {
                        LogHelper.Info($"QBItemBOL.GetAllItemsByName() got {itemRetList.Count} items");
                        for (int i = 0; i < itemRetList.Count; i++)
                        {
                            var oORItemRet = itemRetList.GetAt(i);
                            QBItemInfo newItem = WalkItem(oORItemRet);

                            if (newItem != null)
                            {
                                // Inactive records are logged and skipped one by one. A record
                                // that WalkItem could not map keeps the default IsActive value of
                                // a fresh QBItemInfo.
                                if (i_bActiveOnly && !newItem.IsActive)
                                {
                                    LogHelper.Info($"QBItemBOL.GetAllItemsByName() skipping inactive item: {newItem.NameOrNumber}");
                                    continue;
                                }
                                // Same case-folding rule as FindItemsByNameOrNumber: the first
                                // record for a lower-cased name wins.
                                if(!results.ContainsKey(newItem.NameOrNumber.ToLower()))
                                {
                                    results.Add(newItem.NameOrNumber.ToLower(), newItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A missing item list raises an exception with the QuickBooks status, the
                        // same way the single-name query does.
                        throw new Exception(
                            $"QBItemBOL.GetAllItemsByName() got null response. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}");
                    }
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.GetAllItemsByName() got error getting items: {i_sErrorMessage}");
                    // Signals failure to the caller by returning null instead of a partly filled
                    // dictionary.
                    results = null;
                }
            );

            return results;
        }

        /// <summary>
        /// Maps one SDK item record to a QBItemInfo. It checks which of six kinds the record holds:
        /// Service, Inventory, Non Inventory, Other Charge, Discount or Sales Tax. The QBItemType
        /// string it sets is the same one the insert, update and delete switches dispatch on.
        /// </summary>
        public static QBItemInfo WalkItem(IORItemRet i_oORItemRet)
        {
            // Starts as a default-constructed QBItemInfo. A record of any other kind leaves this
            // untouched, so the method returns an empty object rather than null.
            var newItem = new QBItemInfo();

            if (i_oORItemRet.ItemServiceRet != null)
            {
                IItemServiceRet itemServiceRet = i_oORItemRet.ItemServiceRet;
                // Service price and description come from SalesOrPurchase when present, otherwise
                // from the sales side of SalesAndPurchase, otherwise 0 or "". For example, a
                // service with only SalesAndPurchase and a sales price of 12.50 gives Rate 12.50
                // and RatePercent 0, because PricePercent is read only from SalesOrPurchase. A
                // missing IsActive counts as active and a missing IsTaxIncluded as not included.
                newItem = new QBItemInfo
                {
                    QBItemType = "Service",
                    NameOrNumber = itemServiceRet.Name.GetValue().Trim(),
                    EditSequence = itemServiceRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemServiceRet.ListID.GetValue().ToString(),
                    Rate = itemServiceRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.Price?.GetValue() ?? itemServiceRet.ORSalesPurchase.SalesAndPurchase?.SalesPrice?.GetValue() ?? 0,
                    RatePercent = itemServiceRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.PricePercent?.GetValue() ?? 0,
                    Description = itemServiceRet.ORSalesPurchase.SalesOrPurchase?.Desc?.GetValue() ?? itemServiceRet.ORSalesPurchase.SalesAndPurchase?.SalesDesc?.GetValue() ?? "",
                    BarCodeValue = itemServiceRet.BarCodeValue != null ? itemServiceRet.BarCodeValue.GetValue().Trim() : "",
                    FullName = itemServiceRet.FullName != null ? itemServiceRet.FullName.GetValue().Trim() : "",
                    IsActive = itemServiceRet.IsActive != null ? itemServiceRet.IsActive.GetValue() : true,
                    IsTaxIncluded =
                        itemServiceRet.IsTaxIncluded != null ? itemServiceRet.IsTaxIncluded.GetValue() : false,
                    Type = itemServiceRet.Type != null ? itemServiceRet.Type.GetAsString().Trim() : ""
                };
            }
            else if (i_oORItemRet.ItemInventoryRet != null)
            {
                IItemInventoryRet itemInventoryRet = i_oORItemRet.ItemInventoryRet;
                // Inventory items read SalesPrice directly with no null test and leave RatePercent
                // unset. The sales description is not trimmed, unlike the other text fields.
                newItem = new QBItemInfo
                {
                    QBItemType = "Inventory",
                    NameOrNumber = itemInventoryRet.Name.GetValue().Trim(),
                    EditSequence = itemInventoryRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemInventoryRet.ListID.GetValue().ToString(),
                    Rate = itemInventoryRet.SalesPrice.GetValue(),
                    Description = itemInventoryRet.SalesDesc != null ? itemInventoryRet.SalesDesc.GetValue() : "",
                    BarCodeValue = itemInventoryRet.BarCodeValue != null
                        ? itemInventoryRet.BarCodeValue.GetValue().Trim()
                        : "",
                    FullName = itemInventoryRet.FullName != null ? itemInventoryRet.FullName.GetValue().Trim() : "",
                    IsActive = itemInventoryRet.IsActive != null ? itemInventoryRet.IsActive.GetValue() : true,
                    IsTaxIncluded =
                        itemInventoryRet.IsTaxIncluded != null ? itemInventoryRet.IsTaxIncluded.GetValue() : false,
                    Type = itemInventoryRet.Type != null ? itemInventoryRet.Type.GetAsString().Trim() : ""
                };
            }
            else if (i_oORItemRet.ItemNonInventoryRet != null)
            {
                IItemNonInventoryRet itemNonInventoryRet = i_oORItemRet.ItemNonInventoryRet;
                // Non Inventory uses the same SalesOrPurchase-then-SalesAndPurchase fallback as
                // Service, including the 0 and "" defaults.
                newItem = new QBItemInfo
                {
                    QBItemType = "Non Inventory",
                    NameOrNumber = itemNonInventoryRet.Name.GetValue().Trim(),
                    EditSequence = itemNonInventoryRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemNonInventoryRet.ListID.GetValue().ToString(),
                    Rate = itemNonInventoryRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.Price?.GetValue()
                        ?? itemNonInventoryRet.ORSalesPurchase.SalesAndPurchase?.SalesPrice?.GetValue() ?? 0,
                    RatePercent = itemNonInventoryRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.PricePercent?.GetValue() ?? 0,
                    Description = itemNonInventoryRet.ORSalesPurchase.SalesOrPurchase?.Desc?.GetValue()
                        ?? itemNonInventoryRet.ORSalesPurchase.SalesAndPurchase?.SalesDesc?.GetValue() ?? "",
                    BarCodeValue = itemNonInventoryRet.BarCodeValue != null
                        ? itemNonInventoryRet.BarCodeValue.GetValue().Trim()
                        : "",
                    FullName =
                        itemNonInventoryRet.FullName != null ? itemNonInventoryRet.FullName.GetValue().Trim() : "",
                    IsActive = itemNonInventoryRet.IsActive != null ? itemNonInventoryRet.IsActive.GetValue() : true,
                    IsTaxIncluded = itemNonInventoryRet.IsTaxIncluded != null
                        ? itemNonInventoryRet.IsTaxIncluded.GetValue()
                        : false,
                    Type = itemNonInventoryRet.Type != null ? itemNonInventoryRet.Type.GetAsString().Trim() : ""
                };
            }
            else if (i_oORItemRet.ItemOtherChargeRet != null)
            {
                IItemOtherChargeRet itemOtherChargeRet = i_oORItemRet.ItemOtherChargeRet;
                // Other Charge follows the same fallback order for description, price and percent
                // as Service and Non Inventory.
                newItem = new QBItemInfo
                {
                    QBItemType = "Other Charge",
                    NameOrNumber = itemOtherChargeRet.Name.GetValue().Trim(),
                    EditSequence = itemOtherChargeRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemOtherChargeRet.ListID.GetValue().ToString(),
                    Description = itemOtherChargeRet.ORSalesPurchase.SalesOrPurchase?.Desc?.GetValue() ?? itemOtherChargeRet.ORSalesPurchase.SalesAndPurchase?.SalesDesc?.GetValue() ?? "",
                    Rate = itemOtherChargeRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.Price?.GetValue() ?? itemOtherChargeRet.ORSalesPurchase.SalesAndPurchase?.SalesPrice?.GetValue() ?? 0,
                    RatePercent = itemOtherChargeRet.ORSalesPurchase.SalesOrPurchase?.ORPrice.PricePercent?.GetValue() ?? 0,
                    BarCodeValue = itemOtherChargeRet.BarCodeValue != null
                        ? itemOtherChargeRet.BarCodeValue.GetValue().Trim()
                        : "",
                    FullName = itemOtherChargeRet.FullName != null ? itemOtherChargeRet.FullName.GetValue().Trim() : "",
                    IsActive = itemOtherChargeRet.IsActive != null ? itemOtherChargeRet.IsActive.GetValue() : true,
                    IsTaxIncluded = itemOtherChargeRet.IsTaxIncluded != null
                        ? itemOtherChargeRet.IsTaxIncluded.GetValue()
                        : false,
                    Type = itemOtherChargeRet.Type != null ? itemOtherChargeRet.Type.GetAsString().Trim() : ""
                };
            }
            else if (i_oORItemRet.ItemDiscountRet != null)
            {
                IItemDiscountRet itemDiscountRet = i_oORItemRet.ItemDiscountRet;
                // A discount record holds either a fixed DiscountRate or a DiscountRatePercent.
                // Whichever is absent is mapped to 0, so at most one of Rate and RatePercent is
                // normally non-zero. IsTaxIncluded is fixed to true because the record has no such
                // field.
                newItem = new QBItemInfo
                {
                    QBItemType = "Discount",
                    NameOrNumber = itemDiscountRet.Name.GetValue().Trim(),
                    EditSequence = itemDiscountRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemDiscountRet.ListID.GetValue().ToString(),
                    Rate = itemDiscountRet.ORDiscountRate.DiscountRate != null
                        ? itemDiscountRet.ORDiscountRate.DiscountRate.GetValue()
                        : 0,
                    RatePercent = itemDiscountRet.ORDiscountRate.DiscountRatePercent != null
                        ? itemDiscountRet.ORDiscountRate.DiscountRatePercent.GetValue()
                        : 0,
                    Description = itemDiscountRet.ItemDesc != null ? itemDiscountRet.ItemDesc.GetValue().Trim() : "",
                    BarCodeValue =
                        itemDiscountRet.BarCodeValue != null ? itemDiscountRet.BarCodeValue.GetValue().Trim() : "",
                    FullName = itemDiscountRet.FullName != null ? itemDiscountRet.FullName.GetValue().Trim() : "",
                    IsActive = itemDiscountRet.IsActive != null ? itemDiscountRet.IsActive.GetValue() : true,
                    IsTaxIncluded = true, // Discount Item do not have this field
                    Type = itemDiscountRet.Type != null ? itemDiscountRet.Type.GetAsString().Trim() : ""
                };
            }
            else if (i_oORItemRet.ItemSalesTaxRet != null)
            {
                IItemSalesTaxRet itemSalesTaxRet = i_oORItemRet.ItemSalesTaxRet;
                // The sales tax rate is stored in RatePercent and Rate is fixed to 0. InsertItem
                // and UpdateItem read the tax rate back from RatePercent. FullName is left empty
                // for this kind.
                newItem = new QBItemInfo
                {
                    QBItemType = "Sales Tax",
                    NameOrNumber = itemSalesTaxRet.Name.GetValue().Trim(),
                    EditSequence = itemSalesTaxRet.EditSequence.GetValue().Trim(),
                    QuickBooksID = itemSalesTaxRet.ListID.GetValue().ToString(),
                    Rate = 0,
                    RatePercent = itemSalesTaxRet.TaxRate.GetValue(),
                    Description = itemSalesTaxRet.ItemDesc != null ? itemSalesTaxRet.ItemDesc.GetValue().Trim() : "",
                    BarCodeValue = itemSalesTaxRet.BarCodeValue != null
                        ? itemSalesTaxRet.BarCodeValue.GetValue().Trim()
                        : "",
                    FullName = "",
                    IsActive = itemSalesTaxRet.IsActive != null ? itemSalesTaxRet.IsActive.GetValue() : true,
                    IsTaxIncluded = true, // SalesTax Item do not have this field
                    Type = itemSalesTaxRet.Type != null ? itemSalesTaxRet.Type.GetAsString().Trim() : ""
                };
            }

            // ListID is copied into QuickBooksID and EditSequence is kept. UpdateItem needs both
            // of these to change the record later.
            return newItem;
        }

        /// <summary>
        /// Upserts by name. It looks the item up, inserts it when nothing is found, and otherwise
        /// copies the stored identity into the caller's object and updates. Returns the result of
        /// the insert or update, or false when the name is blank.
        /// </summary>
        public static bool InsertOrUpdateItem(QBItemInfo i_oItem)
        {
            // Blank or whitespace-only names are rejected before any QuickBooks call. A null name
            // throws here rather than returning false.
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:InsertOrUpdateItem() - cannot update or insert without a Name");
                return false;
            }

            LogHelper.Info($"QBItemBOL.InsertOrUpdateItem() Name: {i_oItem.NameOrNumber}");
            // No cache is passed, so each upsert makes a fresh lookup. A failed lookup also
            // returns null and therefore leads to an insert attempt.
            QBItemInfo oItem = FindItemByNameOrNumber(i_oItem.NameOrNumber);
            if (oItem == null)
            {
                return InsertItem(i_oItem);
            }

            // The stored name replaces the caller's spelling, so the update request carries the
            // name as QuickBooks returned it.
            i_oItem.NameOrNumber = oItem.NameOrNumber;
            // Bar code and description fall back to the stored values only when the caller left
            // them null. An empty string from the caller is kept and sent as is.
            i_oItem.BarCodeValue = i_oItem.BarCodeValue ?? oItem.BarCodeValue;
            i_oItem.Description = i_oItem.Description ?? oItem.Description;
            // FullName, ListID and EditSequence always come from the stored record. UpdateItem
            // sends ListID and EditSequence to identify the record being changed. QBItemType is
            // not copied, so the caller's type chooses which modify request is built.
            i_oItem.FullName = oItem.FullName;
            i_oItem.QuickBooksID = oItem.QuickBooksID;
            i_oItem.EditSequence = oItem.EditSequence;

            return UpdateItem(i_oItem);
        }

        /// <summary>
        /// Creates a new item of the kind named by QBItemType. On success it writes the new ListID
        /// back into QuickBooksID. Returns false for a blank name, an unsupported kind or a
        /// reported error.
        /// </summary>
        public static bool InsertItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:InsertItem() - cannot update or insert without a Name");
                return false;
            }
            // The kind is checked before opening a request, so an unsupported type is logged and
            // rejected without contacting QuickBooks. The inner switch has no default branch for
            // this reason.
            switch (i_oItem.QBItemType)
            {
                case "Service":
                case "Inventory":
                case "Non Inventory":
                case "Other Charge":
                case "Discount":
                case "Sales Tax":
                    break;
                default:
                    LogHelper.Error($"QBItemBOL:InsertItem() - cannot insert items of type {i_oItem.QBItemType}");
                    return false;
            }

            LogHelper.Info($"QBItemBOL.InsertItem() Name: {i_oItem.NameOrNumber}");
            bool bResult = false;
            // Cleared first so a failed insert leaves no stale ID on the object. Only a successful
            // response sets it again.
            i_oItem.QuickBooksID = null;
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    switch (i_oItem.QBItemType)
                    {
                        case "Service":
                        {
                            // Service items need IncomeAccount to be set, because its QuickBooksID
                            // is read as the income account reference.
                            IItemServiceAdd itemAddRq = i_oIMsgSetRequest.AppendItemServiceAddRq();
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            // Price and income account go into the SalesOrPurchase branch, the
                            // same branch WalkItem reads first.
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);
                            // For Service, description and bar code are sent whenever they are not
                            // null, even if they are empty strings.
                            if (i_oItem.Description != null)
                            {
                                itemAddRq.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);
                            itemAddRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            // Each case sends its own request and checks its own typed response,
                            // because the detail must be cast to the kind-specific return
                            // interface.
                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemServiceRet = (IItemServiceRet)oResponse.Detail;
                            // A null detail throws with the QuickBooks status. The message text
                            // suggests a duplicate name as one possible cause.
                            if (itemServiceRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            // The ListID that QuickBooks assigned becomes QuickBooksID, which
                            // UpdateItem and DeleteItem later send back.
                            i_oItem.QuickBooksID = itemServiceRet.ListID.GetValue();

                            break;
                        }
                        case "Inventory":
                        {
                            // Inventory items reference three accounts, so IncomeAccount,
                            // InventoryAssetAccount and COGSAccount must all be set on the object.
                            IItemInventoryAdd itemAddRq = i_oIMsgSetRequest.AppendItemInventoryAddRq();
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemAddRq.IncomeAccountRef.ListID.SetValue(i_oItem.IncomeAccount.QuickBooksID);
                            itemAddRq.AssetAccountRef.ListID.SetValue(i_oItem.InventoryAssetAccount.QuickBooksID);
                            itemAddRq.COGSAccountRef.ListID.SetValue(i_oItem.COGSAccount.QuickBooksID);
                            itemAddRq.SalesPrice.SetValue(i_oItem.Rate);

                            // Inventory and Non Inventory skip empty and whitespace-only
                            // description or bar code. Service, Other Charge, Discount and Sales
                            // Tax only skip null.
                            if (i_oItem.Description != null && i_oItem.Description.Trim() != "")
                            {
                                itemAddRq.SalesDesc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null && i_oItem.BarCodeValue.Trim() != "")
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);
                            itemAddRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemInventoryRet = (IItemInventoryRet)oResponse.Detail;
                            if (itemInventoryRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemInventoryRet.ListID.GetValue();

                            break;
                        }
                        case "Non Inventory":
                        {
                            // Non Inventory is built like Service: income account and price in the
                            // SalesOrPurchase branch.
                            IItemNonInventoryAdd itemAddRq = i_oIMsgSetRequest.AppendItemNonInventoryAddRq();
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);
                            if (i_oItem.Description != null && i_oItem.Description.Trim() != "")
                            {
                                itemAddRq.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null && i_oItem.BarCodeValue.Trim() != "")
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);
                            itemAddRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemNonInventoryRet = (IItemNonInventoryRet)oResponse.Detail;
                            if (itemNonInventoryRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemNonInventoryRet.ListID.GetValue();

                            break;
                        }
                        case "Other Charge":
                        {
                            // Other Charge mirrors the Service request, including the null-only
                            // check on description and bar code.
                            IItemOtherChargeAdd itemAddRq = i_oIMsgSetRequest.AppendItemOtherChargeAddRq();
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            itemAddRq.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);

                            if (i_oItem.Description != null)
                            {
                                itemAddRq.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);
                            itemAddRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemOtherChargeRet = (IItemOtherChargeRet)oResponse.Detail;
                            if (itemOtherChargeRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemOtherChargeRet.ListID.GetValue();

                            break;
                        }
                        case "Discount":
                        {
                            // A Discount item can have Rate or RatePercent but not both
                            IItemDiscountAdd itemAddRq = i_oIMsgSetRequest.AppendItemDiscountAddRq();
                            // Discount items reference their account through AccountRef, filled
                            // from IncomeAccount.
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemAddRq.AccountRef.ListID.SetValue(i_oItem.IncomeAccount.QuickBooksID);
                            // Each rate is sent only when non-zero. If both are 0, neither is
                            // sent. If both are non-zero, both SetValue calls run.
                            if (i_oItem.Rate != 0)
                            {
                                itemAddRq.ORDiscountRate.DiscountRate.SetValue(i_oItem.Rate);
                            }

                            if (i_oItem.RatePercent != 0)
                            {
                                itemAddRq.ORDiscountRate.DiscountRatePercent.SetValue(i_oItem.RatePercent);
                            }

                            if (i_oItem.Description != null)
                            {
                                itemAddRq.ItemDesc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            // IsTaxIncluded is not sent for Discount or Sales Tax. WalkItem fixes
                            // it to true when reading these kinds back.
                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);

                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemDiscountRet = (IItemDiscountRet)oResponse.Detail;
                            if (itemDiscountRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemDiscountRet.ListID.GetValue();
                            break;
                        }
                        case "Sales Tax":
                        {
                            // Sales Tax items can have TaxRate but not TaxRatePercent
                            IItemSalesTaxAdd itemAddRq = i_oIMsgSetRequest.AppendItemSalesTaxAddRq();
                            itemAddRq.Name.SetValue(i_oItem.NameOrNumber);
                            // The tax rate comes from RatePercent, matching how WalkItem stores
                            // TaxRate when reading a sales tax item.
                            itemAddRq.TaxRate.SetValue(i_oItem.RatePercent);
                            if (i_oItem.Description != null)
                            {
                                itemAddRq.ItemDesc.SetValue(i_oItem.Description);
                            }
                            if (i_oItem.BarCodeValue != null)
                            {
                                itemAddRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }
                            itemAddRq.IsActive.SetValue(i_oItem.IsActive);

                            IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponse = responseSet.ResponseList.GetAt(0);
                            var itemSalesTaxRet = (IItemSalesTaxRet)oResponse.Detail;
                            if (itemSalesTaxRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemSalesTaxRet.ListID.GetValue();
                            break;
                        }
                    }


                    // Reached only if the chosen case finished without throwing, so true means
                    // QuickBooks returned the new record.
                    bResult = true;
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.InsertItem() got error adding item: {i_sErrorMessage}");
                    // The error path forces false, so the caller sees false whenever
                    // ExecuteRequest calls this delegate.
                    bResult = false;
                });

            // QuickBooksID was set inside the delegate only on success and stays null on any
            // failure.
            return bResult;
        }

        /// <summary>
        /// Changes an existing item identified by QuickBooksID and EditSequence, then stores the
        /// ListID and the new EditSequence from the response. A second UpdateItem on the same
        /// object therefore sends the current sequence. Returns false for a blank name, an
        /// unsupported kind or a reported error.
        /// </summary>
        public static bool UpdateItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:UpdateItem() - cannot update or insert without a Name");
                return false;
            }

            // Same pre-check as InsertItem, so only the six mapped kinds reach a modify request.
            switch (i_oItem.QBItemType)
            {
                case "Service":
                case "Inventory":
                case "Non Inventory":
                case "Other Charge":
                case "Discount":
                case "Sales Tax":
                    break;
                default:
                    LogHelper.Error($"QBItemBOL:UpdateItem() - cannot update items of type {i_oItem.QBItemType}");
                    return false;
            }

            LogHelper.Info($"QBItemBOL.UpdateItem() {i_oItem.NameOrNumber}");
            bool bResult = false;
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    switch (i_oItem.QBItemType)
                    {
                        case "Service":
                        {
                            // Each case appends one modify request of the matching kind. The
                            // request is sent once, after the switch.
                            IItemServiceMod itemModRq = i_oIMsgSetRequest.AppendItemServiceModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            // EditSequence must be the value QuickBooks last returned for this
                            // record. An older value leads to a non-success status, and the null
                            // detail below becomes an exception.
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            // Unlike InsertItem, the modify requests set description and bar code
                            // without null or empty checks, passing whatever the object holds.
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            itemModRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Inventory":
                        {
                            IItemInventoryMod itemModRq = i_oIMsgSetRequest.AppendItemInventoryModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            itemModRq.SalesPrice.SetValue(i_oItem.Rate);
                            // Inventory modifies only price, description, bar code and flags. The
                            // account references set at insert time are not sent again.
                            itemModRq.SalesDesc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            itemModRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Non Inventory":
                        {
                            IItemNonInventoryMod itemModRq = i_oIMsgSetRequest.AppendItemNonInventoryModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            itemModRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Other Charge":
                        {
                            IItemOtherChargeMod itemModRq = i_oIMsgSetRequest.AppendItemOtherChargeModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            itemModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            itemModRq.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Discount":
                        {
                            // A Discount item can have Rate or RatePercent but not both
                            IItemDiscountMod itemModRq = i_oIMsgSetRequest.AppendItemDiscountModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            // A discount with both Rate and RatePercent at 0 changes neither rate,
                            // so the stored rate stays as it was.
                            if (i_oItem.Rate != 0)
                            {
                                itemModRq.ORDiscountRate.DiscountRate.SetValue(i_oItem.Rate);
                            }
                            if (i_oItem.RatePercent != 0)
                            {
                                itemModRq.ORDiscountRate.DiscountRatePercent.SetValue(i_oItem.RatePercent);
                            }
                            itemModRq.ItemDesc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            break;
                        }
                        case "Sales Tax":
                        {
                            // Sales Tax items can have TaxRate but not TaxRatePercent
                            IItemSalesTaxMod itemModRq = i_oIMsgSetRequest.AppendItemSalesTaxModRq();
                            itemModRq.Name.SetValue(i_oItem.NameOrNumber);
                            itemModRq.ListID.SetValue(i_oItem.QuickBooksID);
                            itemModRq.EditSequence.SetValue(i_oItem.EditSequence);
                            // RatePercent again supplies the sales tax rate.
                            itemModRq.TaxRate.SetValue(i_oItem.RatePercent);
                            itemModRq.ItemDesc.SetValue(i_oItem.Description);
                            itemModRq.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            itemModRq.IsActive.SetValue(i_oItem.IsActive);
                            break;
                        }
                    }

                    // One request was appended, so its response is element 0.
                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    // Kept as the untyped detail because the cast depends on the kind. The switch
                    // below casts it to the return interface matching QBItemType.
                    var itemRet = oResponse.Detail;
                    if (itemRet != null)
                    {
                        // Writing back the new EditSequence keeps the object usable for a further
                        // update without another lookup.
                        switch (i_oItem.QBItemType)
                        {
                            case "Service":
                                i_oItem.QuickBooksID = ((IItemServiceRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemServiceRet)itemRet).EditSequence.GetValue();
                                break;
                            case "Inventory":
                                i_oItem.QuickBooksID = ((IItemInventoryRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemInventoryRet)itemRet).EditSequence.GetValue();
                                break;
                            case "Non Inventory":
                                i_oItem.QuickBooksID = ((IItemNonInventoryRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemNonInventoryRet)itemRet).EditSequence.GetValue();
                                break;
                            case "Other Charge":
                                i_oItem.QuickBooksID = ((IItemOtherChargeRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemOtherChargeRet)itemRet).EditSequence.GetValue();
                                break;
                            case "Discount":
                                i_oItem.QuickBooksID = ((IItemDiscountRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemDiscountRet)itemRet).EditSequence.GetValue();
                                break;
                            case "Sales Tax":
                                i_oItem.QuickBooksID = ((IItemSalesTaxRet)itemRet).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemSalesTaxRet)itemRet).EditSequence.GetValue();
                                break;
                        }
                    }
                    else
                    {
                        // A null detail means QuickBooks rejected the change. The exception
                        // carries its status code and message.
                        throw new Exception(
                            $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to insert a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                    }

                    // Set only after the response was read and the identifiers were stored.
                    bResult = true;
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.UpdateItem() got error updating item: {i_sErrorMessage}");
                    bResult = false;
                });

            return bResult;
        }

        /// <summary>
        /// Deletes an item by its ListID using a generic list-delete request typed by QBItemType.
        /// Returns false for a blank name, an unsupported kind or a reported error.
        /// </summary>
        public static bool DeleteItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:DeleteItem() - cannot delete item without a Name");
                return false;
            }
            // The name is only checked for being present. The delete request identifies the record
            // by QuickBooksID, which must come from an earlier lookup or insert.
            switch (i_oItem.QBItemType)
            {
                case "Service":
                case "Inventory":
                case "Non Inventory":
                case "Other Charge":
                case "Discount":
                case "Sales Tax":
                    break;
                default:
                    LogHelper.Error($"QBItemBOL:DeleteItem() - cannot delete items of type {i_oItem.QBItemType}");
                    return false;
            }

            LogHelper.Info($"QBItemBOL.DeleteItem() {i_oItem.NameOrNumber}");
            bool bResult = false;
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    // A single ListDel request covers every item kind. The kind is chosen with
                    // ListDelType instead of a kind-specific request.
                    IListDel listDelRq = i_oIMsgSetRequest.AppendListDelRq();
                    // Each supported QBItemType string maps to exactly one ENListDelType value.
                    // The earlier pre-check guarantees that one case matches.
                    switch (i_oItem.QBItemType)
                    {
                        case "Service":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemService);
                            break;
                        case "Inventory":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemInventory);
                            break;
                        case "Non Inventory":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemNonInventory);
                            break;
                        case "Other Charge":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemOtherCharge);
                            break;
                        case "Discount":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemDiscount);
                            break;
                        case "Sales Tax":
                            listDelRq.ListDelType.SetValue(ENListDelType.ldtItemSalesTax);
                            break;
                    }

                    // The ListID must belong to a record of the kind chosen above.
                    listDelRq.ListID.SetValue(i_oItem.QuickBooksID);


                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    // Success is judged by status code 0 alone, since a delete response returns no
                    // item record to test for null.
                    if (oResponse.StatusCode != 0)
                    {
                        throw new Exception(
                            $"Item was not deleted. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}");
                    }
                    bResult = true;
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.DeleteItem() got error deleting item: {i_sErrorMessage}");
                    bResult = false;
                });

            // True only when QuickBooks reported status 0 for the delete.
            return bResult;
        }

    }
}
