/*
 * Serializable holder for one sales receipt. The constructor starts it with a new customer, an
 * empty item list and the current local time, and IsTaxIncluded is computed from the items rather
 * than stored.
 */
using System;
using System.Collections.Generic;

namespace NORMEMEX.External.Quickbooks
{
    [Serializable]
    public class QBSalesReceiptInfo
    {
        public QBSalesReceiptInfo()
        {
             Customer = new QBCustomerInfo();
             ItemList = new List<QBItemInfo>();
             DepositToAccount = null;
             RefNumber = null;
             TxnDate = DateTime.Now;
             Memo = "";
        }

       
        public string QuickBooksID { get; set; }
        public string EditSequence { get; set; }
        public string RefNumber { get; set; }
        public DateTime TxnDate { get; set; }
        public string Memo { get; set; }
        public QBAccountInfo DepositToAccount { get; set; }
        public QBCustomerInfo Customer { get; set; }
        public List<QBItemInfo> ItemList { get; set; }

        /// <summary>
        /// True as soon as any item's QBItemType equals CST_TYPE_SALES_TAX exactly; for example,
        /// items of types Service and Sales Tax give true, while a null or empty ItemList gives
        /// false.
        /// </summary>
        public bool IsTaxIncluded
        {
            get
            {
                if(this.ItemList != null)
                {
                    foreach(QBItemInfo item in this.ItemList)
                    {
                        if(item.QBItemType == QBItemInfo.CST_TYPE_SALES_TAX)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
