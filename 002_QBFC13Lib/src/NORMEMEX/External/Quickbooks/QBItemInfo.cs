/*
 * Serializable data holder for one QuickBooks item, carrying its account links, pricing and a line
 * quantity. QBSalesReceiptBOL reads the ID or name, rate, quantity and description of each item to
 * build one receipt line per item.
 */
using System;
using NORMEMEX.Common.Helper;


namespace NORMEMEX.External.Quickbooks
{
    /// <summary>
    /// This object represents an item in the Quickbooks database
    /// </summary>
    [Serializable]
    public class QBItemInfo
    {
        /// <summary>
        /// Item-type labels; QBSalesReceiptInfo.IsTaxIncluded compares QBItemType with
        /// CST_TYPE_SALES_TAX by exact, case-sensitive string equality.
        /// </summary>
        public const string CST_TYPE_SERVICE = "Service";
        public const string CST_TYPE_INVENTORY = "Inventory";
        public const string CST_TYPE_NON_INVENTORY = "Non Inventory";
        public const string CST_TYPE_OTHER_CHARGE = "Other Charge";
        public const string CST_TYPE_DISCOUNT = "Discount";
        public const string CST_TYPE_SUBTOTAL = "Subtotal";
        public const string CST_TYPE_PAYMENT = "Payment";
        public const string CST_TYPE_SALES_TAX = "Sales Tax";

        public string QBItemType { get; set; }
        public string NameOrNumber { get; set; }
        public QBAccountInfo IncomeAccount { get; set; }
        public QBAccountInfo InventoryAssetAccount { get; set; }
        public QBAccountInfo COGSAccount { get; set; }

        public string Description { get; set; }
        public double Rate { get; set; }
        public string EditSequence { get; set; }
        /// <summary>
        /// When this is non-empty, QBSalesReceiptBOL references the item by this ID; when it is
        /// null or empty, it falls back to NameOrNumber.
        /// </summary>
        public string QuickBooksID { get; set; }       

        public string ManufacturerPartNumber { get; set; }
        public string BarCodeValue { get; set; }
        public string FullName { get; set; }
        public bool IsActive { get; set; }
        public bool IsTaxIncluded { get; set; }
        public string Type { get; set; }
        public double RatePercent { get; set; }      

        /// <summary>
        /// Whole-unit count written to the receipt line alongside Rate.
        /// </summary>
        public int Quantity { get; set; }

    }//end class QBItemInfo
}
