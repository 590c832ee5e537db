/*
 * Queries and creates QuickBooks sales receipts. FindSalesReceiptsByRefNumber sends one
 * SalesReceiptQuery for a set of reference numbers and passes each returned receipt through
 * WalkSalesReceipt into a dictionary keyed by RefNumber. InsertSalesReceipt resolves or creates
 * the customer through QBCustomerBOL, then builds one SalesReceiptAdd with one line per item and
 * stores the returned reference number. Both do their QuickBooks work inside QBDAL.ExecuteRequest
 * and use its error callback to turn the result into null or false.
 */
using QBFC13Lib;
using NORMEMEX.Common.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORMEMEX.External.Quickbooks
{
    public static class QBSalesReceiptBOL
    {
        /// <summary>
        /// Returns receipts keyed by trimmed RefNumber, or null once the error callback has run; a
        /// null collection throws when Count is read.
        /// </summary>
        public static Dictionary<string, QBSalesReceiptInfo> FindSalesReceiptsByRefNumber(ICollection<string> i_oRefNumberCollection)
        {
            LogHelper.Info("QBSalesReceiptBOL.FindSalesReceiptsByRefNumber()");

            // Returns an empty dictionary before any request is built, so an empty collection
            // never reaches QuickBooks.
            if (i_oRefNumberCollection.Count == 0)
            {
                return new Dictionary<string, QBSalesReceiptInfo>();
            }

            Dictionary<string, QBSalesReceiptInfo> results = new Dictionary<string, QBSalesReceiptInfo>();
            QBDAL.ExecuteRequest(
                delegate(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest)
                {
                    ISalesReceiptQuery salesReceiptQueryRq = i_oIMsgSetRequest.AppendSalesReceiptQueryRq();
                    foreach (string refNumber in i_oRefNumberCollection)
                    {
                        // All reference numbers go into one query's RefNumberList, so every
                        // matching receipt comes back in a single response, read at index 0.
                        salesReceiptQueryRq.ORTxnQuery.RefNumberList.Add(refNumber);
                    }


                    QBFC13Lib.IMsgSetResponse oResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    QBFC13Lib.IResponse oIResponse = oResponse.ResponseList.GetAt(0);

                    QBFC13Lib.ISalesReceiptRetList oSalesReceiptRetList = oIResponse.Detail as QBFC13Lib.ISalesReceiptRetList;
                    if (oSalesReceiptRetList != null)
                    {
                        LogHelper.Info("QBSalesReceiptBOL.FindSalesReceiptsByRefNumber() got " + oSalesReceiptRetList.Count + " items");
                        for (int x = 0; x < oSalesReceiptRetList.Count; x++)
                        {
                            QBFC13Lib.ISalesReceiptRet oSalesReceiptRet = oSalesReceiptRetList.GetAt(x);
                            QBSalesReceiptInfo salesReceiptInfo = WalkSalesReceipt(oSalesReceiptRet);
                            // If several returned receipts share a reference number, only the
                            // first is kept.
                            if (salesReceiptInfo != null && !results.ContainsKey(salesReceiptInfo.RefNumber))
                            {
                                results.Add(salesReceiptInfo.RefNumber, salesReceiptInfo);
                            }
                        }
                    }
                    else
                    {
                        // A Detail that is not a receipt list is raised as an exception carrying
                        // QuickBooks' status code and message.
                        throw new Exception("QBSalesReceiptBOL.FindSalesReceiptsByRefNumber() got null response. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage);
                    }
                },
                   delegate(string i_sErrorMessage)
                   {
                       LogHelper.Error("QBSalesReceiptBOL.FindSalesReceiptsByRefNumber() got error getting items: " + i_sErrorMessage);
                       // Null tells the caller the fetch failed, as distinct from the empty
                       // dictionary returned for empty input.
                       results = null;
                   }
                );
            return results;
        }//end FindSalesReceiptsByRefNumber


        /// <summary>
        /// Copies only RefNumber, TxnDate, EditSequence and Memo; Memo is optional in the response
        /// and becomes an empty string when absent. Customer, ItemList and DepositToAccount keep
        /// the constructor defaults, and QuickBooksID is set to an empty string.
        /// </summary>
        public static QBSalesReceiptInfo WalkSalesReceipt(QBFC13Lib.ISalesReceiptRet i_oSalesReceiptRet)
        {  

            QBSalesReceiptInfo sales = new QBSalesReceiptInfo()
            {
                RefNumber = i_oSalesReceiptRet.RefNumber.GetValue().Trim(),

                TxnDate = i_oSalesReceiptRet.TxnDate.GetValue(),
                EditSequence = i_oSalesReceiptRet.EditSequence.GetValue().Trim(),               
                QuickBooksID = "",               

                Memo = i_oSalesReceiptRet.Memo != null ? i_oSalesReceiptRet.Memo.GetValue() : ""
            };

            // The result is never null, since a new object is always returned.
            return sales;
            
        }//end WalkSalesReceipt..
        

        /// <summary>
        /// Returns true only when QuickBooks accepted the receipt; on success, QuickBooksID holds
        /// the returned reference number.
        /// </summary>
        public static bool InsertSalesReceipt(QBSalesReceiptInfo i_oSalesReceipt)
        {
            bool bResult = false;          
            // Cleared so that a leftover value cannot be mistaken for the result of this call.
            i_oSalesReceipt.QuickBooksID = null;

            QBCustomerInfo customer = QBCustomerBOL.FindCustomerByName(i_oSalesReceipt.Customer.Name, null);

            if (customer != null)
            {
                LogHelper.Info("Found customer " + i_oSalesReceipt.Customer.Name + ". ID = " + customer.QuickBooksID);
            }
            else
            {
                LogHelper.Info("Could not find customer " + i_oSalesReceipt.Customer.Name + ". Creating customer..");
                QBCustomerBOL.InsertCustomer(i_oSalesReceipt.Customer);
                // Looked up again after insertion so the new customer's ListID can be used; if it
                // is still null, Customer.Name is sent as FullName.
                customer = QBCustomerBOL.FindCustomerByName(i_oSalesReceipt.Customer.Name, null);
            }
            

            QBDAL.ExecuteRequest(
                delegate(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest)
                {
                    QBFC13Lib.ISalesReceiptAdd salesReceipt = i_oIMsgSetRequest.AppendSalesReceiptAddRq();
                 
                    // Holds each appended line, so index i of this list matches ItemList[i].
                    List<ISalesReceiptLineAdd> salesReceiptLineAddList = new List<ISalesReceiptLineAdd>();

                    if (customer != null)
                    {
                        salesReceipt.CustomerRef.ListID.SetValue(customer.QuickBooksID);
                    }
                    else
                    {
                        salesReceipt.CustomerRef.FullName.SetValue(i_oSalesReceipt.Customer.Name);
                    }
                    salesReceipt.RefNumber.SetValue(i_oSalesReceipt.RefNumber);
                    salesReceipt.Memo.SetValue(i_oSalesReceipt.Memo);
                    salesReceipt.DepositToAccountRef.FullName.SetValue(i_oSalesReceipt.DepositToAccount.FullName);
                    salesReceipt.TxnDate.SetValue(i_oSalesReceipt.TxnDate);
                    salesReceipt.IsPending.SetValue(false);
                    // IsTaxIncluded is derived, not stored: it is true when any item's QBItemType
                    // is Sales Tax.
                    salesReceipt.IsTaxIncluded.SetValue(i_oSalesReceipt.IsTaxIncluded);

                    //add the items as receipt lines
                    for(int i = 0; i < i_oSalesReceipt.ItemList.Count; i++)
                    {
                        // Append adds a new line to the request, and its line object is stored at
                        // index i; for example, three items give three lines in the same order.
                        salesReceiptLineAddList.Add(salesReceipt.ORSalesReceiptLineAddList.Append().SalesReceiptLineAdd);
                        QBFC13Lib.ISalesReceiptLineAdd salesReceiptLineAdd = salesReceiptLineAddList[i];
                       

                        //item to sell
                        QBItemInfo item = i_oSalesReceipt.ItemList[i];
                        // An item's QuickBooksID takes priority over NameOrNumber; a null or empty
                        // ID falls back to the name.
                        if (!string.IsNullOrEmpty(item.QuickBooksID))
                        {
                            salesReceiptLineAdd.ItemRef.ListID.SetValue(item.QuickBooksID);
                        }
                        else
                        {
                            salesReceiptLineAdd.ItemRef.FullName.SetValue(item.NameOrNumber);
                        }

                        //price of item
                        salesReceiptLineAdd.ORRatePriceLevel.Rate.SetValue(item.Rate);
                        
                        //Quantity
                        salesReceiptLineAdd.Quantity.SetValue(item.Quantity);
                        // Rate, Quantity and Description are copied from the item unchanged;
                        // Quantity is an int, so only whole quantities are sent.
                        salesReceiptLineAdd.Desc.SetValue(item.Description);

                    }




                    #region submit
                    // Every field and line must be filled before this single DoRequests call; only
                    // the first response is read because only one request was appended.
                    QBFC13Lib.IMsgSetResponse oResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    QBFC13Lib.IResponse oIResponse = oResponse.ResponseList.GetAt(0);

                    QBFC13Lib.ISalesReceiptRet salesReceiptRet = oIResponse.Detail as QBFC13Lib.ISalesReceiptRet;

                    if (salesReceiptRet != null)
                    {
                        // As in QBReceivePaymentBOL, the returned RefNumber, not a transaction ID,
                        // is stored as QuickBooksID.
                        i_oSalesReceipt.QuickBooksID = salesReceiptRet.RefNumber.GetValue();
                    }
                    else
                    {
                        // Any Detail other than a SalesReceiptRet ends the callback with an
                        // exception that names the status code, the message and the RefNumber.
                        throw new Exception("ItemRet was null. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage + "\r\nDid you try to add a duplicate receipt for order # <" + i_oSalesReceipt.RefNumber + "> ?");
                    }
                    #endregion

                    // Set only after the response check above has passed.
                    bResult = true;
                },
                delegate(string i_sErrorMessage)
                {
                    LogHelper.Error("QBSalesReceiptBOL.InsertSalesReceipt() got error adding item: " + i_sErrorMessage);
                    bResult = false;
                }
               );
            return bResult;
        }//end InsertSalesReceipt

    }//end class QBSalesReceiptBOL
}
