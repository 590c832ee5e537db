using NORMEMEX.Common.Helper;
using NORMEMEX.External.Quickbooks;
using QBFC13Lib;
using System;
using System.Collections.Generic;

namespace NORMEMEX.External.Quickbooks
{
    public static class QBItemBOL
    {
        public static QBItemInfo FindItemByNameOrNumber(
            string i_sName,
            Dictionary<string, QBItemInfo> i_oItemCache = null
        )
        {
            if (i_oItemCache != null && i_oItemCache.ContainsKey(i_sName))
            {
                return i_oItemCache[i_sName];
            }

            Dictionary<string, QBItemInfo> results = FindItemsByNameOrNumber(new string[] { i_sName });
            if (results != null)
            {
                foreach (var newItem in results.Values)
                {
                    if (i_oItemCache != null)
                    {
                        i_oItemCache.Add(i_sName, newItem);
                    }
                    return newItem;
                }
            }
            return null;
        }

        public static Dictionary<string, QBItemInfo> FindItemsByNameOrNumber(ICollection<string> i_oNameOrNumberCollection)
        {
            LogHelper.Info("QBItemBOL.FindItemsByNameOrNumber()");
            if (i_oNameOrNumberCollection.Count == 0)
            {
                return new Dictionary<string, QBItemInfo>();
            }
            var results = new Dictionary<string, QBItemInfo>();
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    IItemQuery itemQueryRq = i_oIMsgSetRequest.AppendItemQueryRq();
                    foreach (string sName in i_oNameOrNumberCollection)
                    {
                        itemQueryRq.ORListQuery.FullNameList.Add(sName);
                    }

                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    var itemRetList = (IORItemRetList)oResponse.Detail;
                    if (itemRetList != null)
                    {
                        LogHelper.Info($"QBItemBOL.FindItemsByNameOrNumber() got {itemRetList.Count} items");
                        for (int i = 0; i < itemRetList.Count; i++)
                        {
                            var oORItemRet = itemRetList.GetAt(i);
                            var newItem = WalkItem(oORItemRet);

                            if (newItem != null && !results.ContainsKey(newItem.NameOrNumber.ToLower()))
                            {
                                results.Add(newItem.NameOrNumber.ToLower(), newItem);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(
                            $"QBItemBOL.FindItemsByNameOrNumber() got null response. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}");
                    }
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.FindItemsByNameOrNumber() got error getting items: {i_sErrorMessage}");
                    results = null;
                }
            );

            return results;
        }

        public static Dictionary<string, QBItemInfo> GetAllActiveItemsByName()
        {
            return GetAllItemsByName(i_bActiveOnly: true);
        }

        public static Dictionary<string, QBItemInfo> GetAllItemsByName(bool i_bActiveOnly = false)
        {
            LogHelper.Info("QBItemBOL.GetAllItemsByName()");
            var results = new Dictionary<string, QBItemInfo>();
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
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
                                if (i_bActiveOnly && !newItem.IsActive)
                                {
                                    LogHelper.Info($"QBItemBOL.GetAllItemsByName() skipping inactive item: {newItem.NameOrNumber}");
                                    continue;
                                }
                                if(!results.ContainsKey(newItem.NameOrNumber.ToLower()))
                                {
                                    results.Add(newItem.NameOrNumber.ToLower(), newItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(
                            $"QBItemBOL.GetAllItemsByName() got null response. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}");
                    }
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.GetAllItemsByName() got error getting items: {i_sErrorMessage}");
                    results = null;
                }
            );

            return results;
        }

        public static QBItemInfo WalkItem(IORItemRet i_oORItemRet)
        {
            var newItem = new QBItemInfo();

            if (i_oORItemRet.ItemServiceRet != null)
            {
                IItemServiceRet itemServiceRet = i_oORItemRet.ItemServiceRet;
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

            return newItem;
        }

        public static bool InsertOrUpdateItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:InsertOrUpdateItem() - cannot update or insert without a Name");
                return false;
            }

            LogHelper.Info($"QBItemBOL.InsertOrUpdateItem() Name: {i_oItem.NameOrNumber}");
            QBItemInfo oItem = FindItemByNameOrNumber(i_oItem.NameOrNumber);
            if (oItem == null)
            {
                return InsertItem(i_oItem);
            }

            i_oItem.NameOrNumber = oItem.NameOrNumber;
            i_oItem.BarCodeValue = i_oItem.BarCodeValue ?? oItem.BarCodeValue;
            i_oItem.Description = i_oItem.Description ?? oItem.Description;
            i_oItem.FullName = oItem.FullName;
            i_oItem.QuickBooksID = oItem.QuickBooksID;
            i_oItem.EditSequence = oItem.EditSequence;

            return UpdateItem(i_oItem);
        }

        public static bool InsertItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:InsertItem() - cannot update or insert without a Name");
                return false;
            }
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
            i_oItem.QuickBooksID = null;
            QBDAL.ExecuteRequest(
                delegate (QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
                {
                    switch (i_oItem.QBItemType)
                    {
                        case "Service":
                        {
                            IItemServiceAdd f = i_oIMsgSetRequest.AppendItemServiceAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            f.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);
                            if (i_oItem.Description != null)
                            {
                                f.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemServiceRet = (IItemServiceRet)oResponseA.Detail;
                            if (itemServiceRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemServiceRet.ListID.GetValue();

                            break;
                        }
                        case "Inventory":
                        {
                            IItemInventoryAdd f = i_oIMsgSetRequest.AppendItemInventoryAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.IncomeAccountRef.ListID.SetValue(i_oItem.IncomeAccount.QuickBooksID);
                            f.AssetAccountRef.ListID.SetValue(i_oItem.InventoryAssetAccount.QuickBooksID);
                            f.COGSAccountRef.ListID.SetValue(i_oItem.COGSAccount.QuickBooksID);
                            f.SalesPrice.SetValue(i_oItem.Rate);

                            if (i_oItem.Description != null && i_oItem.Description.Trim() != "")
                            {
                                f.SalesDesc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null && i_oItem.BarCodeValue.Trim() != "")
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemInventoryRet = (IItemInventoryRet)oResponseA.Detail;
                            if (itemInventoryRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemInventoryRet.ListID.GetValue();

                            break;
                        }
                        case "Non Inventory":
                        {
                            IItemNonInventoryAdd f = i_oIMsgSetRequest.AppendItemNonInventoryAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            f.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);
                            if (i_oItem.Description != null && i_oItem.Description.Trim() != "")
                            {
                                f.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null && i_oItem.BarCodeValue.Trim() != "")
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemNonInventoryRet = (IItemNonInventoryRet)oResponseA.Detail;
                            if (itemNonInventoryRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemNonInventoryRet.ListID.GetValue();

                            break;
                        }
                        case "Other Charge":
                        {
                            IItemOtherChargeAdd f = i_oIMsgSetRequest.AppendItemOtherChargeAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(
                                i_oItem.IncomeAccount.QuickBooksID);
                            f.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(i_oItem.Rate);

                            if (i_oItem.Description != null)
                            {
                                f.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemOtherChargeRet = (IItemOtherChargeRet)oResponseA.Detail;
                            if (itemOtherChargeRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemOtherChargeRet.ListID.GetValue();

                            break;
                        }
                        case "Discount":
                        {
                            // A Discount item can have Rate or RatePercent but not both
                            IItemDiscountAdd f = i_oIMsgSetRequest.AppendItemDiscountAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.AccountRef.ListID.SetValue(i_oItem.IncomeAccount.QuickBooksID);
                            if (i_oItem.Rate != 0)
                            {
                                f.ORDiscountRate.DiscountRate.SetValue(i_oItem.Rate);
                            }

                            if (i_oItem.RatePercent != 0)
                            {
                                f.ORDiscountRate.DiscountRatePercent.SetValue(i_oItem.RatePercent);
                            }

                            if (i_oItem.Description != null)
                            {
                                f.ItemDesc.SetValue(i_oItem.Description);
                            }

                            if (i_oItem.BarCodeValue != null)
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }

                            f.IsActive.SetValue(i_oItem.IsActive);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemDiscountRet = (IItemDiscountRet)oResponseA.Detail;
                            if (itemDiscountRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemDiscountRet.ListID.GetValue();
                            break;
                        }
                        case "Sales Tax":
                        {
                            // Sales Tax items can have TaxRate but not TaxRatePercent
                            IItemSalesTaxAdd f = i_oIMsgSetRequest.AppendItemSalesTaxAddRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.TaxRate.SetValue(i_oItem.RatePercent);
                            if (i_oItem.Description != null)
                            {
                                f.ItemDesc.SetValue(i_oItem.Description);
                            }
                            if (i_oItem.BarCodeValue != null)
                            {
                                f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            }
                            f.IsActive.SetValue(i_oItem.IsActive);

                            IMsgSetResponse responseSetA = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                            IResponse oResponseA = responseSetA.ResponseList.GetAt(0);
                            var itemSalesTaxRet = (IItemSalesTaxRet)oResponseA.Detail;
                            if (itemSalesTaxRet == null)
                            {
                                throw new Exception(
                                    $"ItemRet was null. Status Code = {oResponseA.StatusCode}. Message = {oResponseA.StatusMessage}\r\nDid you try to add a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                            }

                            i_oItem.QuickBooksID = itemSalesTaxRet.ListID.GetValue();
                            break;
                        }
                    }


                    bResult = true;
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.InsertItem() got error adding item: {i_sErrorMessage}");
                    bResult = false;
                });

            return bResult;
        }

        public static bool UpdateItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:UpdateItem() - cannot update or insert without a Name");
                return false;
            }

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
                            IItemServiceMod f = i_oIMsgSetRequest.AppendItemServiceModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Inventory":
                        {
                            IItemInventoryMod f = i_oIMsgSetRequest.AppendItemInventoryModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            f.SalesPrice.SetValue(i_oItem.Rate);
                            f.SalesDesc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Non Inventory":
                        {
                            IItemNonInventoryMod f = i_oIMsgSetRequest.AppendItemNonInventoryModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Other Charge":
                        {
                            IItemOtherChargeMod f = i_oIMsgSetRequest.AppendItemOtherChargeModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(i_oItem.Rate);
                            f.ORSalesPurchaseMod.SalesOrPurchaseMod.Desc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            f.IsTaxIncluded.SetValue(i_oItem.IsTaxIncluded);
                            break;
                        }
                        case "Discount":
                        {
                            // A Discount item can have Rate or RatePercent but not both
                            IItemDiscountMod f = i_oIMsgSetRequest.AppendItemDiscountModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            if (i_oItem.Rate != 0)
                            {
                                f.ORDiscountRate.DiscountRate.SetValue(i_oItem.Rate);
                            }
                            if (i_oItem.RatePercent != 0)
                            {
                                f.ORDiscountRate.DiscountRatePercent.SetValue(i_oItem.RatePercent);
                            }
                            f.ItemDesc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            break;
                        }
                        case "Sales Tax":
                        {
                            // Sales Tax items can have TaxRate but not TaxRatePercent
                            IItemSalesTaxMod f = i_oIMsgSetRequest.AppendItemSalesTaxModRq();
                            f.Name.SetValue(i_oItem.NameOrNumber);
                            f.ListID.SetValue(i_oItem.QuickBooksID);
                            f.EditSequence.SetValue(i_oItem.EditSequence);
                            f.TaxRate.SetValue(i_oItem.RatePercent);
                            f.ItemDesc.SetValue(i_oItem.Description);
                            f.BarCode.BarCodeValue.SetValue(i_oItem.BarCodeValue);
                            f.IsActive.SetValue(i_oItem.IsActive);
                            break;
                        }
                    }

                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
                    var itemRetA = oResponse.Detail;
                    if (itemRetA != null)
                    {
                        switch (i_oItem.QBItemType)
                        {
                            case "Service":
                                i_oItem.QuickBooksID = ((IItemServiceRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemServiceRet)itemRetA).EditSequence.GetValue();
                                break;
                            case "Inventory":
                                i_oItem.QuickBooksID = ((IItemInventoryRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemInventoryRet)itemRetA).EditSequence.GetValue();
                                break;
                            case "Non Inventory":
                                i_oItem.QuickBooksID = ((IItemNonInventoryRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemNonInventoryRet)itemRetA).EditSequence.GetValue();
                                break;
                            case "Other Charge":
                                i_oItem.QuickBooksID = ((IItemOtherChargeRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemOtherChargeRet)itemRetA).EditSequence.GetValue();
                                break;
                            case "Discount":
                                i_oItem.QuickBooksID = ((IItemDiscountRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemDiscountRet)itemRetA).EditSequence.GetValue();
                                break;
                            case "Sales Tax":
                                i_oItem.QuickBooksID = ((IItemSalesTaxRet)itemRetA).ListID.GetValue();
                                i_oItem.EditSequence = ((IItemSalesTaxRet)itemRetA).EditSequence.GetValue();
                                break;
                        }
                    }
                    else
                    {
                        throw new Exception(
                            $"ItemRet was null. Status Code = {oResponse.StatusCode}. Message = {oResponse.StatusMessage}\r\nDid you try to insert a duplicate item of name <{i_oItem.NameOrNumber}> ?");
                    }

                    bResult = true;
                },
                delegate (string i_sErrorMessage)
                {
                    LogHelper.Error($"QBItemBOL.UpdateItem() got error updating item: {i_sErrorMessage}");
                    bResult = false;
                });

            return bResult;
        }

        public static bool DeleteItem(QBItemInfo i_oItem)
        {
            if (i_oItem.NameOrNumber.Trim() == "")
            {
                LogHelper.Error("QBItemBOL:DeleteItem() - cannot delete item without a Name");
                return false;
            }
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
                    IListDel f = i_oIMsgSetRequest.AppendListDelRq();
                    switch (i_oItem.QBItemType)
                    {
                        case "Service":
                            f.ListDelType.SetValue(ENListDelType.ldtItemService);
                            break;
                        case "Inventory":
                            f.ListDelType.SetValue(ENListDelType.ldtItemInventory);
                            break;
                        case "Non Inventory":
                            f.ListDelType.SetValue(ENListDelType.ldtItemNonInventory);
                            break;
                        case "Other Charge":
                            f.ListDelType.SetValue(ENListDelType.ldtItemOtherCharge);
                            break;
                        case "Discount":
                            f.ListDelType.SetValue(ENListDelType.ldtItemDiscount);
                            break;
                        case "Sales Tax":
                            f.ListDelType.SetValue(ENListDelType.ldtItemSalesTax);
                            break;
                    }

                    f.ListID.SetValue(i_oItem.QuickBooksID);


                    IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    IResponse oResponse = responseSet.ResponseList.GetAt(0);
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

            return bResult;
        }

    }
}
