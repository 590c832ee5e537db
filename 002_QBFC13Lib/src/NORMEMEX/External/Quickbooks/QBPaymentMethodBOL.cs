/*
 * Reads QuickBooks payment methods and resolves a free-form payment name to one of them.
 * GetAllPaymentMethodsByName runs one PaymentMethodQuery inside QBDAL.ExecuteRequest and builds a
 * dictionary keyed by lowercased method name; its error callback replaces that dictionary with
 * null. FindPaymentMethodByName maps the caller's name to a canonical QuickBooks name through a
 * fixed switch, lowercases it to match those keys, and looks it up in a fresh fetch of the active
 * methods, so every lookup makes its own QuickBooks request.
 */
using NORMEMEX.Common.Helper;
using System;
using System.Collections.Generic;

namespace NORMEMEX.External.Quickbooks
{
    public static class QBPaymentMethodBOL
    {
        //keys to get the payment method by.
        public const string CST_CASH = "cash";
        public const string CST_CHECK = "check";
        public const string CST_DISCOVER = "discover";
        public const string CST_AMERICAN_EXPRESS = "american express";
        public const string CST_MASTER_CARD = "mastercard";
        public const string CST_VISA = "visa";
        public const string CST_GIFT_CARD = "gift card";
        public const string CST_DEBIT_CARD = "debit card";



        /// <summary>
        /// Wrapper that passes true so inactive methods are filtered out; FindPaymentMethodByName
        /// uses it.
        /// </summary>
        public static Dictionary<string, QBPaymentMethodInfo> GetAllActivePaymentMethodsByName()
        {
            return GetAllPaymentMethodsByName(true);
        }

        /// <summary>
        /// Returns a dictionary keyed by Name.ToLower(), or null once the error callback has run.
        /// </summary>
        public static Dictionary<string, QBPaymentMethodInfo> GetAllPaymentMethodsByName(bool i_bActiveOnly = false)
        {
            LogHelper.Info("QBPaymentMethodBOL.GetAllPaymentMethodsByName()");
            Dictionary<string, QBPaymentMethodInfo> results = new Dictionary<string, QBPaymentMethodInfo>();
            QBDAL.ExecuteRequest(
                delegate(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest)
                {
                    // Only one query is appended, so the first entry of the response list, at
                    // index 0, is its answer.
                    i_oIMsgSetRequest.AppendPaymentMethodQueryRq();
                    QBFC13Lib.IMsgSetResponse oResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    QBFC13Lib.IResponse oIResponse = oResponse.ResponseList.GetAt(0);

                    QBFC13Lib.IPaymentMethodRetList paymentMethodRetList = oIResponse.Detail as QBFC13Lib.IPaymentMethodRetList;

                    if (paymentMethodRetList != null)
                    {
                        LogHelper.Info("QBPaymentMethodBOL.GetAllPaymentMethodsByName() got " + paymentMethodRetList.Count + " payment methods");
                        for (int x = 0; x < paymentMethodRetList.Count; x++)
                        {
                            QBFC13Lib.IPaymentMethodRet paymentMethodRet = paymentMethodRetList.GetAt(x);
                            QBPaymentMethodInfo paymentMethodInfo = new QBPaymentMethodInfo();
                            // Values are trimmed before storing; the name is lowercased later only
                            // to form the key, and the stored Name keeps its case.
                            paymentMethodInfo.QuickBooksID = paymentMethodRet.ListID.GetValue().Trim();
                            paymentMethodInfo.EditSequence = paymentMethodRet.EditSequence.GetValue().Trim();
                            paymentMethodInfo.Name = paymentMethodRet.Name.GetValue().Trim();
                            
                            #region active
                            // A missing IsActive element is treated as active, so such methods
                            // also pass the active-only filter.
                            paymentMethodInfo.IsActive = paymentMethodRet.IsActive != null ? paymentMethodRet.IsActive.GetValue() : true;
                            
                            
                            //skip not active payment methods
                            if (i_bActiveOnly && ! paymentMethodInfo.IsActive)
                            {
                                // Inactive methods are dropped only when i_bActiveOnly is true;
                                // the default call keeps them.
                                LogHelper.Info("QBPaymentMethodBOL.GetAllPaymentMethodsByName() skipping inactive method: " + paymentMethodInfo.Name);
                                continue; 
                            }
                            #endregion

                            //don't let us add the same payment method twice.
                            if (!results.ContainsKey(paymentMethodInfo.Name.ToLower()))
                            {                               
                                // Lowercasing makes the keys case-insensitive; if two methods
                                // differ only in case, the first one returned is kept and later
                                // ones are ignored.
                                results.Add(paymentMethodInfo.Name.ToLower(), paymentMethodInfo);
                            }
                        }
                    }
                    else
                    {
                        // A Detail that is not a payment-method list is reported as an exception
                        // whose text includes QuickBooks' status code and message.
                        throw new Exception("QBPaymentMethodBOL.GetAllPaymentMethodsByName() got null response. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage);
                    }
                },
                   delegate(string i_sErrorMessage)
                   {
                       LogHelper.Error("QBPaymentMethodBOL.GetAllPaymentMethodsByName() got error getting payment methods: " + i_sErrorMessage);
                       // Nulling the captured dictionary makes the method return null rather than
                       // whatever was collected, so callers must check for null, as
                       // FindPaymentMethodByName does.
                       results = null;
                   }
                );
            return results;
        }//end GetAllPaymentMethodsByName


        /// <summary>
        /// Returns the active method whose name matches the canonical name for i_sName, or null
        /// when none matches or the fetch failed; i_sName must not be null because it is trimmed
        /// directly.
        /// </summary>
        public static QBPaymentMethodInfo FindPaymentMethodByName(string i_sName)
        {
            LogHelper.Info("QBPaymentMethodBOL.FindPaymentMethodByName() Name: " + i_sName);
            //convert this name to a key
            string key =  i_sName.Trim().ToLower();
            // Matching is on the trimmed, lowercased input; for example, "  VISA " becomes "visa"
            // and maps to "Visa".
            switch(key)
            {
                case CST_CASH:
                    key = "Cash";
                    break;
                case CST_CHECK:
                    key = "Check";
                    break;
                case CST_AMERICAN_EXPRESS:
                case "amex":
                    key = "American Express";
                    break;
                case CST_DISCOVER:
                    key = "Discover";
                    break;
                case CST_MASTER_CARD:
                    key = "MasterCard";
                    break;
                case CST_VISA:
                    key = "Visa";
                    break;
                case CST_GIFT_CARD:
                // Diners, JCB and JCB enroute names are all filed under the Gift Card method.
                case "diners":
                case "jcb":
                case "jcbenroute":
                    key = "Gift Card";
                    break;

                case CST_DEBIT_CARD:
                // Any name not listed, including an empty one, falls through to Debit Card, so
                // unknown input returns the debit card entry rather than null when that method
                // exists.
                default:
                    key = "Debit Card";
                    break;

            }
            // The canonical name is lowercased again because the dictionary keys are
            // Name.ToLower(); for example, "MasterCard" becomes "mastercard".
            key =  key.ToLower();



            //get all the payment methods and return a search.
            Dictionary<string, QBPaymentMethodInfo> paymentMethods = GetAllActivePaymentMethodsByName();
            // A failed fetch (null) and a canonical name that is not among the active methods both
            // give null.
            if (paymentMethods != null && paymentMethods.ContainsKey(key))
            {
                return paymentMethods[key];
            }
            return null;
        }//end FindPaymentMethodByName
    }//end class QBPaymentMethodBOL
}
