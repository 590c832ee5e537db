/*
 * Records a customer payment against an invoice in QuickBooks. InsertReceivePayment first resolves
 * the customer through QBCustomerBOL and creates it when the lookup finds nothing. It then builds
 * one ReceivePaymentAdd request inside QBDAL.ExecuteRequest, applies the whole amount to a single
 * invoice, sends it and stores the returned reference number on the input object. The boolean
 * result reports success, and the error callback sets it to false.
 */
using NORMEMEX.Common.Helper;
using System;
using System.Linq;

namespace NORMEMEX.External.Quickbooks
{
    public static class QBReceivePaymentBOL
    {
        public static bool InsertReceivePayment(QBReceivePaymentInfo i_oReceivePayment)
        {
            bool bResult = false;          
            // Cleared first, so a non-null QuickBooksID after the call shows that this call's add
            // succeeded.
            i_oReceivePayment.QuickBooksID = null;

            QBCustomerInfo customer = QBCustomerBOL.FindCustomerByName(i_oReceivePayment.Customer.Name, null);

            if (customer != null)
            {
                LogHelper.Info("Found customer " + i_oReceivePayment.Customer.Name + ". ID = " + customer.QuickBooksID);
            }
            else
            {
                LogHelper.Info("Could not find customer " + i_oReceivePayment.Customer.Name + ". Creating customer..");
                QBCustomerBOL.InsertCustomer(i_oReceivePayment.Customer);
                // Looked up again after insertion to get the new ListID; if it is still null, the
                // request names the customer by FullName instead.
                customer = QBCustomerBOL.FindCustomerByName(i_oReceivePayment.Customer.Name, null);
            }


            QBDAL.ExecuteRequest(
                delegate(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest)
                {
                    QBFC13Lib.IReceivePaymentAdd receivePmt = i_oIMsgSetRequest.AppendReceivePaymentAddRq();

                    if (customer != null)
                    {
                        receivePmt.CustomerRef.ListID.SetValue(customer.QuickBooksID);
                    }
                    else
                    {
                        receivePmt.CustomerRef.FullName.SetValue(i_oReceivePayment.Customer.Name);
                    }
                    receivePmt.TotalAmount.SetValue(Convert.ToDouble(i_oReceivePayment.Amount));
                    receivePmt.PaymentMethodRef.FullName.SetValue(i_oReceivePayment.PaymentMethod.Name);
                    receivePmt.RefNumber.SetValue(i_oReceivePayment.RefNumber);
                    receivePmt.Memo.SetValue(i_oReceivePayment.Memo);
                    receivePmt.TxnDate .SetValue(i_oReceivePayment.TxnDate);
                    // ARAccount is optional, but DepositToAccount, PaymentMethod and Invoice are
                    // dereferenced without checks and must be set; the constructor leaves
                    // DepositToAccount and Invoice null.
                    if (i_oReceivePayment.ARAccount != null)
                    {
                        receivePmt.ARAccountRef.FullName.SetValue(i_oReceivePayment.ARAccount.FullName);
                    }
                    receivePmt.DepositToAccountRef.FullName.SetValue(i_oReceivePayment.DepositToAccount.FullName);


                    // Exactly one applied-transaction entry is added, so the full payment amount
                    // goes to the invoice identified by Invoice.QuickBooksID.
                    QBFC13Lib.IAppliedToTxnAdd appToInvoice = receivePmt.ORApplyPayment.AppliedToTxnAddList.Append();
                    appToInvoice.TxnID.SetValue(i_oReceivePayment.Invoice.QuickBooksID);
                    appToInvoice.PaymentAmount.SetValue(Convert.ToDouble(i_oReceivePayment.Amount));



                    #region submit
                    QBFC13Lib.IMsgSetResponse oResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    QBFC13Lib.IResponse oIResponse = oResponse.ResponseList.GetAt(0);

                    QBFC13Lib.IReceivePaymentRet recvPmtRet = oIResponse.Detail as QBFC13Lib.IReceivePaymentRet;

                    if (recvPmtRet != null)
                    {
                        // The value stored is the returned RefNumber, not a transaction ID.
                        i_oReceivePayment.QuickBooksID = recvPmtRet.RefNumber.GetValue();//Reference Number
                    }
                    else
                    {
                        // Any Detail other than a ReceivePaymentRet ends the callback with an
                        // exception that includes the status code, the message and the RefNumber.
                        throw new Exception("ItemRet was null. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage + "\r\nDid you try to add a duplicate receipt for order # <" + i_oReceivePayment.RefNumber + "> ?");
                    }
                    #endregion



                  
                    // Reached only after a successful response, because the exception above skips
                    // this line.
                    bResult = true;
                },
                delegate(string i_sErrorMessage)
                {
                    LogHelper.Error("QBReceivePaymentBOL.InsertReceivePayment() got error adding item: " + i_sErrorMessage);
                    bResult = false;
                }
               );
            return bResult;
        }//end InsertReceivePayment
    }//end class QBReceivePaymentBOL
}
