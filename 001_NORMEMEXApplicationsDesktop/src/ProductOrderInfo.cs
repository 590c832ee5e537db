/*
 * Holds an order's details as plain strings, each starting as empty text, with every setter
 * turning null into an empty string. The Status value drives three read-only flags that test it
 * against fixed text. At most one flag is true at a time, and none is true when Status holds any
 * other value.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductOrderInfo
    {
        private string _sOrderNo = "";
        private string _sTransactionReference = "";
        private string _sAmountCard = "";
        private string _sAmount = "";
        private string _sPaymentMethod = "";
        private string _sDate = "";
        private string _sReceipt = "";
        private string _sSuccess = "";
        private string _sStatus = "";
        private string _sIP = "";
        private string _sReferer = "";
        private string _sBrowser = "";

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "Processed" or " processed" sets no
        /// flag; for example, assigning Status = null stores "" and all three flags read false.
        /// </summary>
        public bool IsInProcess { get { return (_sStatus == "in-process"); } }
        public bool IsProcessed { get { return (_sStatus == "processed"); } }
        public bool IsArchived { get { return (_sStatus == "archived"); } }

        public ProductOrderInfo()
        {

        }

        /// <summary>
        /// Null input is stored as "", so code using these properties can call string methods on
        /// the value without a null check.
        /// </summary>
        public string OrderNo { get { return _sOrderNo; } set { _sOrderNo = (value == null) ? "" : value; } }
        public string TransactionReference { get { return _sTransactionReference; } set { _sTransactionReference = (value == null) ? "" : value; } }
        public string AmountCard { get { return _sAmountCard; } set { _sAmountCard = (value == null) ? "" : value; } }
        public string Amount { get { return _sAmount; } set { _sAmount = (value == null) ? "" : value; } }
        public string PaymentMethod { get { return _sPaymentMethod; } set { _sPaymentMethod = (value == null) ? "" : value; } }
        public string Date { get { return _sDate; } set { _sDate = (value == null) ? "" : value; } }
        public string Receipt { get { return _sReceipt; } set { _sReceipt = (value == null) ? "" : value; } }
        public string Success { get { return _sSuccess; } set { _sSuccess = (value == null) ? "" : value; } }
        public string Status { get { return _sStatus; } set { _sStatus = (value == null) ? "" : value; } }
        public string IP { get { return _sIP; } set { _sIP = (value == null) ? "" : value; } }
        public string Referer { get { return _sReferer; } set { _sReferer = (value == null) ? "" : value; } }
        public string Browser { get { return _sBrowser; } set { _sBrowser = (value == null) ? "" : value; } }
    }
}
