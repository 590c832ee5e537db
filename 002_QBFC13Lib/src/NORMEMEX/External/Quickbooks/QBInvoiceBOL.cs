/*
 * Creates a QuickBooks invoice from a QBInvoiceInfo. The customer is resolved by name through
 * QBCustomerBOL and added when missing. It is then referenced by ListID, or by full name if it
 * still cannot be found. One invoice line is appended per item in ItemList, and on success the
 * returned RefNumber is written into the invoice's QuickBooksID. Whether tax is included is worked
 * out from the item types rather than stored.
 */
using QBFC13Lib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORMEMEX.External.Quickbooks
{
    public static class QBInvoiceBOL
    {
        public static QBInvoiceInfo FindInvoiceByCustomer(QBCustomerInfo i_oCustomer)
        {
            return null;
        }

        /// <summary>
        /// Returns true only when QuickBooks returns the created invoice. The customer lookup and
        /// any customer insert go out as separate requests before the invoice request. The outcome
        /// of InsertCustomer is not checked; the second lookup decides how the customer is
        /// referenced.
        /// </summary>
        public static bool InsertInvoice(QBInvoiceInfo i_oInvoice)
        {
            bool bResult = false;

            // Cleared first so that a failed add leaves QuickBooksID null.
            i_oInvoice.QuickBooksID = null;

            QBCustomerInfo customer = QBCustomerBOL.FindCustomerByName(i_oInvoice.Customer.Name);
            if (customer != null)
            {
                NORMEMEX.Common.Helper.LogHelper.Info("Found customer " + i_oInvoice.Customer.Name + ". ID = " + customer.QuickBooksID);
            }
            else
            {
                NORMEMEX.Common.Helper.LogHelper.Info("Could not find customer " + i_oInvoice.Customer.Name + ". Creating customer..");
                QBCustomerBOL.InsertCustomer(i_oInvoice.Customer);
                // Looked up again after the insert so that, when the add succeeded, customer holds
                // the stored record and its ListID.
                customer = QBCustomerBOL.FindCustomerByName(i_oInvoice.Customer.Name);
            }

            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                IInvoiceAdd invoiceAddRq = i_oIMsgSetRequest.AppendInvoiceAddRq();
                List<IInvoiceLineAdd> invoiceLineAddList = new List<IInvoiceLineAdd>();

                // Billing fields of the found customer are trimmed and null ones set to ""; those
                // fields are not among the values this request sends.
                if (customer != null)
                {
                    invoiceAddRq.CustomerRef.ListID.SetValue(customer.QuickBooksID);

                    customer.BillingAddress.Addr1 = customer.BillingAddress.Addr1 != null ? customer.BillingAddress.Addr1.Trim() : "";
                    customer.BillingAddress.City = customer.BillingAddress.City != null ? customer.BillingAddress.City.Trim() : "";
                    customer.BillingAddress.State = customer.BillingAddress.State != null ? customer.BillingAddress.State.Trim() : "";
                    customer.BillingAddress.PostalCode = customer.BillingAddress.PostalCode != null ? customer.BillingAddress.PostalCode.Trim() : "";
                    customer.BillingAddress.Country = customer.BillingAddress.Country != null ? customer.BillingAddress.Country.Trim() : "";
                    customer.BillingAddress.Note = customer.BillingAddress.Note != null ? customer.BillingAddress.Note.Trim() : "";
                }
                else
                {
                    // Fallback when the customer could not be found or created: the reference is
                    // given by full name instead of ListID.
                    invoiceAddRq.CustomerRef.FullName.SetValue(i_oInvoice.Customer.Name);
                }
                invoiceAddRq.PONumber.SetValue(i_oInvoice.PONumber);
                invoiceAddRq.Memo.SetValue(i_oInvoice.Memo);
                invoiceAddRq.TxnDate.SetValue(i_oInvoice.TxnDate);
                // A null ARAccount leaves the account reference out of the request.
                if (i_oInvoice.ARAccount != null)
                {
                    invoiceAddRq.ARAccountRef.FullName.SetValue(i_oInvoice.ARAccount.FullName);
                }
                invoiceAddRq.IsPending.SetValue(false);
                invoiceAddRq.IsTaxIncluded.SetValue(i_oInvoice.IsTaxIncluded);

                // invoiceLineAddList and ItemList indexes stay aligned because exactly one line is
                // appended per item, in order.
                for (int i = 0; i < i_oInvoice.ItemList.Count; i++)
                {
                    invoiceLineAddList.Add(invoiceAddRq.ORInvoiceLineAddList.Append().InvoiceLineAdd);

                    QBItemInfo itemInfo = i_oInvoice.ItemList[i];
                    // An empty QuickBooksID selects a reference by NameOrNumber: an item with
                    // QuickBooksID "" and NameOrNumber "Widget" is referenced by the full name
                    // "Widget".
                    if (itemInfo.QuickBooksID != "")
                    {
                        invoiceLineAddList[i].ItemRef.ListID.SetValue(itemInfo.QuickBooksID);
                    }
                    else
                    {
                        invoiceLineAddList[i].ItemRef.FullName.SetValue(itemInfo.NameOrNumber);
                    }
                    invoiceLineAddList[i].ORRatePriceLevel.Rate.SetValue(itemInfo.Rate);
                    invoiceLineAddList[i].Quantity.SetValue(itemInfo.Quantity);
                    invoiceLineAddList[i].Desc.SetValue(itemInfo.Description);
                }

                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                IInvoiceRet invoiceRet = (IInvoiceRet)response.Detail;
                if (invoiceRet != null)
                {
                    // Stores the invoice's RefNumber from the response in QuickBooksID.
                    i_oInvoice.QuickBooksID = invoiceRet.RefNumber.GetValue();
                }
                else
                {
                    throw new Exception("ItemRet was null. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage + "\r\nDid you try to add a duplicate receipt for order # <" + i_oInvoice.PONumber + "> ?");
                }
                bResult = true;
            }, delegate(string i_sErrorMessage)
            {
                NORMEMEX.Common.Helper.LogHelper.Error("QBInvoiceBOL.InsertInvoice() got error adding item: " + i_sErrorMessage);

                bResult = false;
            }
            );
            return bResult;
        }
    }

    public class QBInvoiceInfo
    {
        public QBInvoiceInfo()
        {
            this.Customer = new QBCustomerInfo();
            this.ItemList = new List<QBItemInfo>();
            this.ARAccount = null;
            this.PONumber = "";
            // TxnDate defaults to the local time at construction, so an invoice built and sent
            // later keeps that earlier date unless the caller sets it.
            this.TxnDate = DateTime.Now;
            this.Memo = "";
        }

        public string QuickBooksID { get; set; }
        public string EditSequence { get; set; }

        public string PONumber { get; set; }
        public DateTime TxnDate { get; set; }
        public string Memo { get; set; }
        public QBAccountInfo ARAccount { get; set; }

        public QBCustomerInfo Customer { get; set; }
        public List<QBItemInfo> ItemList { get; set; }

        /// <summary>
        /// True as soon as any item's QBItemType equals "Sales Tax" exactly (case-sensitive), and
        /// false for a null or empty ItemList. InsertInvoice sends this value as IsTaxIncluded.
        /// </summary>
        public bool IsTaxIncluded
        {
            get
            {
                if (this.ItemList != null)
                {
                    foreach (QBItemInfo itemInfo in this.ItemList)
                    {
                        if (itemInfo.QBItemType == "Sales Tax")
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
