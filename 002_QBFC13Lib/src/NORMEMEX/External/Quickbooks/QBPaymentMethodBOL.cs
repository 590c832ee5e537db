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



        public static Dictionary<string, QBPaymentMethodInfo> GetAllActivePaymentMethodsByName()
        {
            return GetAllActivePaymentMethodsByName(true);
        }

        public static Dictionary<string, QBPaymentMethodInfo> GetAllActivePaymentMethodsByName(bool i_bActiveOnly = false)
        {
            LogHelper.Info("QBAccountBOL.GetAllActivePaymentMethodsByName()");
            Dictionary<string, QBPaymentMethodInfo> results = new Dictionary<string, QBPaymentMethodInfo>();
            QBDAL.ExecuteRequest(
                delegate(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest)
                {
                    i_oIMsgSetRequest.AppendPaymentMethodQueryRq();
                    QBFC13Lib.IMsgSetResponse oResponse = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);
                    QBFC13Lib.IResponse oIResponse = oResponse.ResponseList.GetAt(0);

                    QBFC13Lib.IPaymentMethodRetList listAccount = oIResponse.Detail as QBFC13Lib.IPaymentMethodRetList;

                    if (listAccount != null)
                    {
                        LogHelper.Info("QBAccountBOL.GetAllActivePaymentMethodsByName() got " + listAccount.Count + " accounts");
                        for (int x = 0; x < listAccount.Count; x++)
                        {
                            QBFC13Lib.IPaymentMethodRet acctInfo = listAccount.GetAt(x);
                            QBPaymentMethodInfo ai = new QBPaymentMethodInfo();
                            ai.QuickBooksID = acctInfo.ListID.GetValue().Trim();
                            ai.EditSequence = acctInfo.EditSequence.GetValue().Trim();
                            ai.Name = acctInfo.Name.GetValue().Trim();
                            
                            #region active
                            ai.IsActive = acctInfo.IsActive != null ? acctInfo.IsActive.GetValue() : true;
                            
                            
                            //skip not active accounts
                            if (i_bActiveOnly && ! ai.IsActive)
                            {
                                LogHelper.Info("QBAccountBOL.GetAllActivePaymentMethodsByName() skipping inactive method: " + ai.Name);
                                continue; 
                            }
                            #endregion

                            //don't let us add the same account twice.
                            if (!results.ContainsKey(ai.Name.ToLower()))
                            {                               
                                results.Add(ai.Name.ToLower(), ai);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("QBAccountBOL.GetAllActivePaymentMethodsByName() got null response. Status Code = " + oIResponse.StatusCode + ". Message = " + oIResponse.StatusMessage);
                    }
                },
                   delegate(string i_sErrorMessage)
                   {
                       LogHelper.Error("QBAccountBOL.GetAllActivePaymentMethodsByName() got error getting accounts: " + i_sErrorMessage);
                       results = null;
                   }
                );
            return results;
        }//end GetAllActivePaymentMethodsByName


        public static QBPaymentMethodInfo FindPaymentMethodByName(string i_sName)
        {
            LogHelper.Info("QBAccountBOL.FindPaymentMethodByName() Name: " + i_sName);
            //convert this name to a key
            string key =  i_sName.Trim().ToLower();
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
                case "diners":
                case "jcb":
                case "jcbenroute":
                    key = "Gift Card";
                    break;

                case CST_DEBIT_CARD:
                default:
                    key = "Debit Card";
                    break;

            }
            key =  key.ToLower();



            //get all the payment methods and return a search.
            Dictionary<string, QBPaymentMethodInfo> accounts = GetAllActivePaymentMethodsByName();
            if (accounts != null && accounts.ContainsKey(key))
            {
                return accounts[key];
            }
            return null;
        }//end FindPaymentMethodByName
    }//end class QBPaymentMethodBOL
}
