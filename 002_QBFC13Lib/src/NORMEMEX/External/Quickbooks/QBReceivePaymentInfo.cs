/*
 * Input and result holder for one received payment: the constructor sets defaults,
 * InsertReceivePayment reads the fields, and it writes QuickBooksID back.
 */
using System;

namespace NORMEMEX.External.Quickbooks
{
    public class QBReceivePaymentInfo
    {
        public QBReceivePaymentInfo()
        {
             Customer = new QBCustomerInfo();
             PaymentMethod = new QBPaymentMethodInfo();
             Amount = 0;
             // DepositToAccount and Invoice start null and must be assigned before
             // InsertReceivePayment, which dereferences both.
             DepositToAccount = null;
             ARAccount = null;
             RefNumber = "";
             // TxnDate defaults to local time at construction.
             TxnDate = DateTime.Now;
             Memo = "";
        }

        public string QuickBooksID { get; set; }
        public string EditSequence { get; set; }
        public decimal Amount { get; set; }
        public string RefNumber { get; set; }
        public DateTime TxnDate { get; set; }
        public string Memo { get; set; }
        public QBPaymentMethodInfo PaymentMethod { get; set; }
        public QBAccountInfo ARAccount { get; set; }
        public QBAccountInfo DepositToAccount { get; set; }
        public QBCustomerInfo Customer { get; set; }

        public QBInvoiceInfo Invoice { get; set; }
    }
}
