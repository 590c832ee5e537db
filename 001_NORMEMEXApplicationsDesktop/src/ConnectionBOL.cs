/*
 * Wraps each desktop operation as a single form POST to the logged-in website's index.php
 * endpoint, then turns the XML reply into a string, model objects, a count or an exception. The
 * operations cover contacts, point-of-sale orders and products, login and logging, chat, order
 * queries and updates, and shipping. Login must run first: it picks the URL scheme stored in
 * Session.Instance.UseSSL, which MakeUrl reads for every later request. Every other request also
 * reads the site address and connection ID from Session.Instance.LoggedWebsite, so that ID must
 * already be stored there. Many methods write their parsed results back into Session.Instance,
 * such as contacts, products, chats, orders and shipping options, and a null reply is usually
 * raised as ConnectionException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop {
    /// <summary>
    /// Has no fields of its own. Everything it remembers between calls, such as the scheme, account
    /// ID, plugin flags and cached lists, is read from or written to the Session.Instance
    /// singleton.
    /// </summary>
    public class ConnectionBOL {
        #region CRM

        /// <summary>
        /// Builds the endpoint URL by passing the scheme to StringHelper.MakeUrl and appending
        /// "/index.php". The scheme is "https" or "http" depending on Session.Instance.UseSSL,
        /// which Login sets. Changing that flag after login changes the target of every later
        /// request.
        /// </summary>
        private static string MakeUrl(string i_sWebsiteAddress) {
            if (Session.Instance.UseSSL)
                return StringHelper.MakeUrl("https", i_sWebsiteAddress, true)+ "/index.php";
            else
                return StringHelper.MakeUrl("http", i_sWebsiteAddress, true) + "/index.php";
        }

        /// <summary>
        /// Sends a batch of contacts in one request. It returns true only when the reply's success
        /// node has some value other than the literal "false". Any other outcome raises an
        /// exception, so callers never actually see false.
        /// </summary>
        public static bool CRMPostContact(string i_ContactBatch) {
            // The batch travels web-safe base64 encoded in P3, so its raw characters do not need
            // form escaping.
            string base64 = StringHelper.Base64EncodeWebSafe(i_ContactBatch);

            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "PostContact");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", base64);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            // ExtractNodeValue returns null when no success node is found. That case falls through
            // to the "well formated response" exception instead of being treated as success.
            string sResponseNode = XmlHelper.ExtractNodeValue(response, "success", false);
            if (sResponseNode != null) {
                // The match is exact and case-sensitive. "False" or "0" would not take this branch
                // and would count as success.
                if (sResponseNode == "false") {
                    string sErrorNode = XmlHelper.ExtractNodeValue(response, "error", false);
                    throw new Exception(sErrorNode);
                }
                else // success == true
                    return true;
            }
            else {
                throw new Exception("Was unable to get a well formated response");
            }
        }

        /// <summary>
        /// Returns the account ID used to decrypt card fields. A positive value cached on
        /// Session.Instance is reused without a request; otherwise the server is asked and the
        /// result is cached. o_sError is set only on the connection-failure path, right before that
        /// path throws.
        /// </summary>
        public static long CRMGetAccountID(out string o_sError) {
            o_sError = "";
            // Login resets AccountID to -1, so the first call after each login always goes to the
            // server.
            if (Session.Instance.AccountID > 0)
                return Session.Instance.AccountID;
                
            o_sError = "";
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetAccountID");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null) {
                o_sError = "Could not connect to server";
                throw new ConnectionException("Could not connect to server");
            }
            string res = XmlHelper.GetValue(response, "data");
            // A missing or non-numeric data node is parsed with 0 as the fallback, so the method
            // returns 0.
            long lAccountID = StringHelper.ParseInt64(res, 0);
            // Only positive IDs are cached. After a 0 result the next call asks the server again
            // instead of reusing the bad value.
            if (lAccountID > 0)
                Session.Instance.AccountID = lAccountID;
            return lAccountID;
        }

        /// <summary>
        /// Looks up contacts by email through the same server action that CRMGetDesktopContactList
        /// uses, but sends only P9 and no paging or sort keys. The parsed list replaces the
        /// session's contacts and is also returned. A server-side error is reported through
        /// o_sError and an empty list rather than thrown; only a failed connection throws.
        /// </summary>
        public static List<ContactInfo> CRMSearchContact(string i_sEmail, out string o_sError) {
            o_sError = "";
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetDesktopContactList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P9", i_sEmail);
            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null) {
                o_sError = "Could not connect to server";
                throw new ConnectionException("Could not connect to server");
            }


            // When an error node is present, the session's contact list is cleared and SearchError
            // records the text before the empty list is returned. Screens that read
            // Session.Instance therefore see no stale results.
            string visibleStatus = XmlHelper.GetValue(response, "error");
            List<ContactInfo> contactList = new List<ContactInfo>();
            if (visibleStatus != null) {
                o_sError = visibleStatus;
                contactList = new List<ContactInfo>();
                Session.Instance.SearchError = visibleStatus;
                Session.Instance.SetContacts(contactList);
                return contactList;
            }
            // The data node holds base64 text, so it has to be decoded before XmlHelper and
            // LoadXml can read the contact XML inside it.
            string sData = XmlHelper.GetValue(response, "data");

            // we need to base64 decode here
            sData = StringHelper.Base64DecodeWebSafe(sData);

            //get Contacts from xml
            string sAccountID = XmlHelper.GetValue(sData, "id");
            long lAccountID = 0;
            // The account ID comes from an id element inside the decoded data and is shared by
            // every contact in the reply. IDisSet stays false when that text is missing or not a
            // whole number, and then card fields are left exactly as received.
            bool IDisSet = long.TryParse(sAccountID, out lAccountID);

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sData);
            contactList = new List<ContactInfo>();
            // Each Contact element becomes one ContactInfo. Child elements are matched by
            // lowercase name, and names with no case are ignored. A field whose element is absent
            // keeps whatever default ContactInfo gives it.
            foreach (XmlNode contactNode in xDoc.GetElementsByTagName("Contact")) {
                ContactInfo listEntry = new ContactInfo();
                foreach (XmlNode node in contactNode.ChildNodes) {

                    switch (node.Name.ToLower()) {
                        case "email":
                            listEntry.Email = XmlHelper.GetValue(node);
                            break;
                        case "full_name":
                            listEntry.FullName = XmlHelper.GetValue(node);
                            break;
                        case "first_name":
                            listEntry.FirstName = XmlHelper.GetValue(node);
                            break;
                        case "last_name":
                            listEntry.LastName = XmlHelper.GetValue(node);
                            break;
                        case "phone":
                            listEntry.Phone = XmlHelper.GetValue(node);
                            break;
                        case "phone_cell":
                            listEntry.Cell = XmlHelper.GetValue(node);
                            break;
                        case "address":
                            listEntry.Address = XmlHelper.GetValue(node);
                            break;
                        case "address_city":
                            listEntry.City = XmlHelper.GetValue(node);
                            break;
                        case "address_state":
                            listEntry.State = XmlHelper.GetValue(node);
                            break;
                        case "address_zip":
                            listEntry.Zip = XmlHelper.GetValue(node);
                            break;
                        case "address_country":
                            listEntry.Country = XmlHelper.GetValue(node);
                            break;
                        case "contact_group":
                            listEntry.ContactGroup = XmlHelper.GetValue(node);
                            break;
                        case "notes":
                            listEntry.Notes = XmlHelper.GetValue(node);
                            break;
                        case "date_created":
                            // date_created carries a Unix timestamp in seconds, which DateHelper
                            // turns into a DateTime for DateJoined.
                            listEntry.DateJoined = DateHelper.UnixTimeStampToDateTime(XmlHelper.GetValue(node));
                            break;
                        case "billing_first_name":
                            listEntry.BillingFirstName = XmlHelper.GetValue(node);
                            break;
                        case "billing_middle_name":
                            listEntry.BillingMiddleName = XmlHelper.GetValue(node);
                            break;
                        case "billing_last_name":
                            listEntry.BillingLastName = XmlHelper.GetValue(node);
                            break;
                        case "billing_phone":
                            listEntry.BillingPhone = XmlHelper.GetValue(node);
                            break;
                        case "billing_business_name":
                            listEntry.BillingBusName = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_1":
                            listEntry.BillingAddress1 = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_2":
                            listEntry.BillingAddress2 = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_city":
                            listEntry.BillingCity = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_state":
                            listEntry.BillingState = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_zip":
                            listEntry.BillingZip = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_country":
                            listEntry.BillingCountry = XmlHelper.GetValue(node);
                            break;
                        case "shipping_first_name":
                            listEntry.ShippingFirstName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_middle_name":
                            listEntry.ShippingMiddleName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_last_name":
                            listEntry.ShippingLastName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_dob":
                            listEntry.ShippingDOB = XmlHelper.GetValue(node);
                            break;
                        case "shipping_phone":
                            listEntry.ShippingPhone = XmlHelper.GetValue(node);
                            break;
                        case "shipping_business_name":
                            listEntry.ShippingBusName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_1":
                            listEntry.ShippingAddress1 = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_2":
                            listEntry.ShippingAddress2 = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_city":
                            listEntry.ShippingCity = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_state":
                            listEntry.ShippingState = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_zip":
                            listEntry.ShippingZip = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_country":
                            listEntry.ShippingCountry = XmlHelper.GetValue(node);
                            break;
                        case "shipping_method":
                            listEntry.ShippingMethod = XmlHelper.GetValue(node);
                            break;
                        // The type, number and expiration elements hold card data that is still
                        // encrypted at this point. It is decrypted after the whole contact has
                        // been read.
                        case "type":
                            listEntry.CCtype = XmlHelper.GetValue(node);
                            break;
                        case "number":
                            listEntry.CCNumber = XmlHelper.GetValue(node);
                            break;
                        case "expiration":
                            listEntry.CCExpiration = XmlHelper.GetValue(node);
                            break;
                        default:
                            break;
                    }
                }

                //decode credit card info
                if (IDisSet) {
                    // Each card field is decrypted with the account ID only when it is not the
                    // empty string. The three assignments run in order, so if the number fails to
                    // decrypt, the type already holds plain text while the number and expiration
                    // keep their encrypted values.
                    try {
                        if (listEntry.CCtype != "")
                            listEntry.CCtype = CreditCardHelper.DataDecrypt(listEntry.CCtype, lAccountID);
                        if (listEntry.CCNumber != "")
                            listEntry.CCNumber = CreditCardHelper.DataDecrypt(listEntry.CCNumber, lAccountID);
                        if (listEntry.CCExpiration != "")
                            listEntry.CCExpiration = CreditCardHelper.DataDecrypt(listEntry.CCExpiration, lAccountID);
                    }
                    catch (Exception ex) {
                        // A decryption failure is only logged. The contact is still added below,
                        // so one bad record does not stop the rest of the list.
                        LogHelper.Error("ConnectionBOL.CRMSearchContact got exception: " + ex.Message);
                    }
                }
                contactList.Add(listEntry);
            }
            // The finished list replaces the session's contacts, and that same list instance is
            // also returned.
            Session.Instance.SetContacts(contactList);
            return contactList;
        }

        /// <summary>
        /// Deletes the contact identified by email. The reply is judged only by whether it has an
        /// error node; there is no success check, so any non-null reply without one counts as done.
        /// </summary>
        public static void CRMDeleteContact(string i_sEmail) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "DeleteContact");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_sEmail.ToString());
            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null)
                throw new ConnectionException("Could not connect to server"); 

            string visibleStatus = XmlHelper.GetValue(response, "error");
            if (visibleStatus != null)
                throw new Exception(visibleStatus);
        }

        /// <summary>
        /// Returns the whole raw reply instead of one extracted node, so the caller can parse the
        /// group list itself. The only failure raised here is a missing reply.
        /// </summary>
        public static string CRMGetContactGroupList() {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetContactGroupList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "get");
            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null)
                throw new ConnectionException("Could not connect to server"); 
            return response; // we want full response not just data node
        }


        /// <summary>
        /// Fetches one page of contact export data. i_sPage is passed through unchanged in P4, and
        /// the caller drives the paging.
        /// </summary>
        public static string CRMExportContacts(string i_sRequestHeader, string i_sPage) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "DesktopExport");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_sRequestHeader);
            dictPost.Add("P4", i_sPage);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            
            if (response == null)
                throw new ConnectionException("Could not connect to server"); 

            string visibleStatus = XmlHelper.GetValue(response, "error");
            if (visibleStatus != null)
                throw new Exception(visibleStatus);

            // The header is included only when i_sRequestHeader is exactly the string "true". With
            // header "email,name" and data "a,b", the result is "email,name\r\na,b"; any other
            // value returns the data node alone.
            if (i_sRequestHeader == "true") {
                string sHeader = XmlHelper.GetValue(response, "header");
                string sData = XmlHelper.GetValue(response, "data");
                return sHeader + "\r\n" + sData;
            }
            else {
                string sData = XmlHelper.GetValue(response, "data");
                return sData;
            }
        }

        /// <summary>
        /// Loads one page of contacts into the session. i_iStartIndex and i_iAmountRequested select
        /// the page, i_sGroupID filters by group, and the sort keys order the results. It returns
        /// the total contact count when i_RequestTotal is true, and -1 otherwise.
        /// </summary>
        public static int CRMGetDesktopContactList(int i_iStartIndex, int i_iAmountRequested, string i_sGroupID, bool i_RequestTotal, string i_sSortBy, string i_sSortDirection, string i_sEmail = "") {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetDesktopContactList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_iStartIndex.ToString());
            dictPost.Add("P4", i_iAmountRequested.ToString());
            dictPost.Add("P5", i_sGroupID.ToString());
            dictPost.Add("P6", i_sSortBy);
            dictPost.Add("P7", i_sSortDirection);
            // P8 tells the server whether to include a total element. The parse at the end of the
            // method relies on that element being present only when this flag was "1".
            if (i_RequestTotal)
                dictPost.Add("P8", "1");
            else
                dictPost.Add("P8", "0");
            // i_sEmail defaults to an empty string. P9 is therefore always sent, so the server
            // gets the key even when no email filter is wanted.
            dictPost.Add("P9", i_sEmail.ToString());
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            List<ContactInfo> contactList = new List<ContactInfo>();
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            string visibleStatus = XmlHelper.GetValue(response, "error");
            if (visibleStatus != null) {
                // On a server error the session's contact list is cleared to an empty list before
                // the exception is thrown, so stale results are not left on screen.
                Session.Instance.SetContacts(contactList);
                throw new Exception(visibleStatus);
            }

            string sData = XmlHelper.GetValue(response, "data");

            // we need to base64 decode here
            sData = StringHelper.Base64DecodeWebSafe(sData);

            //get Contacts from xml
            string sAccountID = "";
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sData);
            foreach (XmlNode contactNode in xDoc.GetElementsByTagName("Contact")) {
                ContactInfo listEntry = new ContactInfo();
                foreach (XmlNode node in contactNode.ChildNodes) {

                    switch (node.Name.ToLower()) {
                        case "email":
                            listEntry.Email = XmlHelper.GetValue(node);
                            break;
                        case "full_name":
                            listEntry.FullName = XmlHelper.GetValue(node);
                            break;
                        case "first_name":
                            listEntry.FirstName = XmlHelper.GetValue(node);
                            break;
                        case "last_name":
                            listEntry.LastName = XmlHelper.GetValue(node);
                            break;
                        case "phone":
                            listEntry.Phone = XmlHelper.GetValue(node);
                            break;
                        case "phone_cell":
                            listEntry.Cell = XmlHelper.GetValue(node);
                            break;
                        case "address":
                            listEntry.Address = XmlHelper.GetValue(node);
                            break;
                        case "address_city":
                            listEntry.City = XmlHelper.GetValue(node);
                            break;
                        case "address_state":
                            listEntry.State = XmlHelper.GetValue(node);
                            break;
                        case "address_zip":
                            listEntry.Zip = XmlHelper.GetValue(node);
                            break;
                        case "address_country":
                            listEntry.Country = XmlHelper.GetValue(node);
                            break;
                        case "contact_group":
                            listEntry.ContactGroup = XmlHelper.GetValue(node);
                            break;
                        case "notes":
                            listEntry.Notes = XmlHelper.GetValue(node);
                            break;
                        case "date_created":
                            listEntry.DateJoined = DateHelper.UnixTimeStampToDateTime(XmlHelper.GetValue(node));
                            break;
                        case "billing_first_name":
                            listEntry.BillingFirstName = XmlHelper.GetValue(node);
                            break;
                        case "billing_middle_name":
                            listEntry.BillingMiddleName = XmlHelper.GetValue(node);
                            break;
                        case "billing_last_name":
                            listEntry.BillingLastName = XmlHelper.GetValue(node);
                            break;
                        case "billing_phone":
                            listEntry.BillingPhone = XmlHelper.GetValue(node);
                            break;
                        case "billing_business_name":
                            listEntry.BillingBusName = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_1":
                            listEntry.BillingAddress1 = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_2":
                            listEntry.BillingAddress2 = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_city":
                            listEntry.BillingCity = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_state":
                            listEntry.BillingState = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_zip":
                            listEntry.BillingZip = XmlHelper.GetValue(node);
                            break;
                        case "billing_address_country":
                            listEntry.BillingCountry = XmlHelper.GetValue(node);
                            break;
                        case "shipping_first_name":
                            listEntry.ShippingFirstName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_middle_name":
                            listEntry.ShippingMiddleName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_last_name":
                            listEntry.ShippingLastName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_dob":
                            listEntry.ShippingDOB = XmlHelper.GetValue(node);
                            break;
                        case "shipping_phone":
                            listEntry.ShippingPhone = XmlHelper.GetValue(node);
                            break;
                        case "shipping_business_name":
                            listEntry.ShippingBusName = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_1":
                            listEntry.ShippingAddress1 = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_2":
                            listEntry.ShippingAddress2 = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_city":
                            listEntry.ShippingCity = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_state":
                            listEntry.ShippingState = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_zip":
                            listEntry.ShippingZip = XmlHelper.GetValue(node);
                            break;
                        case "shipping_address_country":
                            listEntry.ShippingCountry = XmlHelper.GetValue(node);
                            break;
                        case "shipping_method":
                            listEntry.ShippingMethod = XmlHelper.GetValue(node);
                            break;
                        case "account_id":
                            // Unlike CRMSearchContact, this reply carries the decryption key per
                            // contact as an account_id child. It is collected here rather than
                            // used as a ContactInfo field.
                            sAccountID = XmlHelper.GetValue(node);
                            break;
                        case "type":
                            listEntry.CCtype = XmlHelper.GetValue(node);
                            break;
                        case "number":
                            listEntry.CCNumber = XmlHelper.GetValue(node);
                            break;
                        case "expiration":
                            listEntry.CCExpiration = XmlHelper.GetValue(node);
                            break;
                        default:
                            break;
                    }
                }
                // A missing or non-numeric account_id parses to 0. Card fields are then left
                // encrypted, because decryption only runs for a positive ID.
                long lAccountID = StringHelper.ParseInt64(sAccountID, 0);
                // decode CC info
                if (lAccountID > 0) {
                    try {
                        if (listEntry.CCtype != "")
                            listEntry.CCtype = CreditCardHelper.DataDecrypt(listEntry.CCtype, lAccountID);
                        if (listEntry.CCNumber != "")
                            listEntry.CCNumber = CreditCardHelper.DataDecrypt(listEntry.CCNumber, lAccountID);
                        if (listEntry.CCExpiration != "")
                            listEntry.CCExpiration = CreditCardHelper.DataDecrypt(listEntry.CCExpiration, lAccountID);
                    }
                    catch (Exception ex) {
                        LogHelper.Error("ConnectionBOL.CRMGetDesktopContactList got exception: " + ex.Message);
                    }
                }
                contactList.Add(listEntry);

            }
            // The session list is replaced before the total is read, so the page is stored even
            // when only the count is still pending.
            Session.Instance.SetContacts(contactList);
            if (i_RequestTotal == true) {
                // The count comes from the first total element anywhere in the decoded data. For
                // example, a total element holding "240" with 25 requested per page means the
                // caller has 10 pages to fetch.
                int iTotalContacts = int.Parse(XmlHelper.GetValue(xDoc.GetElementsByTagName("total").Item(0)));
                return iTotalContacts;
            }
            return -1;
        }

        #endregion CRM

        #region POS

        #region Order
        /// <summary>
        /// Asks the server to void a payment by transaction reference, order number and amount, and
        /// returns the server's message. Only a success value of exactly "false" is treated as
        /// failure, and that message is then prefixed with "Error: ". A reply with no success node
        /// returns the message, which may be null.
        /// </summary>
        public static string POSVoidOrder(string i_sTransactionReference, string i_sOrderNo, string i_sAmount) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "void");
            dictPost.Add("P4", i_sTransactionReference);
            dictPost.Add("P5", i_sOrderNo);
            dictPost.Add("P6", i_sAmount);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            string success = XmlHelper.GetValue(response, "success");
            string message = XmlHelper.GetValue(response, "message");

            // This is the only order call that prefixes the message. POSRefundOrder and
            // POSIssueCredit throw the bare server text.
            if (success == "false")
                throw new Exception("Error: " + message);
            return message;
        }

        /// <summary>
        /// Same request shape as POSVoidOrder with action "refund" in P3. It returns the server
        /// message, or throws it unchanged when success is exactly "false".
        /// </summary>
        public static string POSRefundOrder(string i_sTransactionReference, string i_sOrderNo, string i_sAmount) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "refund");
            dictPost.Add("P4", i_sTransactionReference);
            dictPost.Add("P5", i_sOrderNo);
            dictPost.Add("P6", i_sAmount);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); 

            string success = XmlHelper.GetValue(response, "success");
            string message = XmlHelper.GetValue(response, "message");

            if (success == "false")
                throw new Exception(message);
            return message;
        }

        /// <summary>
        /// Sends a caller-built XML document as P4 with action "credit". It follows the same
        /// success and message rules as POSRefundOrder.
        /// </summary>
        public static string POSIssueCredit(string i_sXml) {
            string sURL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //package data into dictionary
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "credit");
            dictPost.Add("P4", i_sXml);
            //sent post request
            string response = HttpHelper.SendPostRequest(sURL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post

            string success = XmlHelper.GetValue(response, "success");
            string message = XmlHelper.GetValue(response, "message");
            if (success == "false")
                throw new Exception(message);
            return message;
        }
        #endregion Order

        #region Product
        /// <summary>
        /// Replaces Session.Instance.ProductList with the site's full catalogue, fetched 25
        /// products per request. Category names are fetched only with the first page; later pages
        /// reuse them to turn each product's category IDs into readable names.
        /// </summary>
        public static void POSGetProducts() {
            // Clearing first means a repeated call rebuilds the list rather than appending
            // duplicates.
            Session.Instance.ProductList.Clear();
            int iStart = 0;
            int iLimit = 25;
            bool bGetCategories = true;
            bool bContinue = true;
            Dictionary<string, string> dictCategories = new Dictionary<string, string>();
            // Each pass requests the next window: start 0, then 25, then 50, and so on. The loop
            // ends only when a page parses to no products, so a short final page still triggers
            // one more request, which comes back empty.
            while (bContinue) {
                //get connection string
                string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

                //Encode and send request
                Dictionary<string, string> dictPost = new Dictionary<string, string>();
                dictPost.Add("ws", "1");
                dictPost.Add("P1", "DesktopGetProducts");
                dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
                dictPost.Add("P3", iStart.ToString());
                dictPost.Add("P4", iLimit.ToString());
                //Get categories list
                if (bGetCategories)
                    dictPost.Add("P5", "1");
                else
                    dictPost.Add("P5", "0");
                // Any pass can throw. Products from earlier pages stay in
                // Session.Instance.ProductList, so a failure partway leaves a partial catalogue.
                string response = HttpHelper.SendPostRequest(URL, dictPost);
                if (response == null)
                    throw new ConnectionException("Could not connect to server"); //was unable to send post

                //load returned product list into this instance
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(response);

                //Get Category Xml
                if (bGetCategories) {
                    // Categories are required on the first page. A reply without a CategoryArray
                    // node stops the whole load before any products are added.
                    string sCategories = XmlHelper.GetValue(response, "CategoryArray");
                    if (sCategories == null)
                        throw new ConnectionException("Could not retrieve categories. Please contact help@vendor.example");
                    //Load categories into Dictionary
                    string sCategoryID = "";
                    string sCategoryName = "";
                    foreach (XmlNode catNode in xDoc.GetElementsByTagName("CategoryItem")) {
                        foreach (XmlNode childNode in catNode.ChildNodes) {
                            switch (childNode.Name) {
                                case "CategoryID":
                                    sCategoryID = XmlHelper.GetValue(childNode);
                                    break;
                                case "CategoryName":
                                    sCategoryName = XmlHelper.GetValue(childNode);
                                    break;
                            }
                        }
                        // Only the first name seen for a category ID is kept, so repeated
                        // CategoryItem entries cannot overwrite it.
                        if (!dictCategories.ContainsKey(sCategoryID)) {
                            dictCategories.Add(sCategoryID, sCategoryName);
                        }
                    }
                    // Cleared here so later pages send P5 "0" and skip this parsing block.
                    bGetCategories = false; //done getting categories
                }


                List<ProductInfo> productList = new List<ProductInfo>(); //parsed list

                foreach (XmlNode prodNode in xDoc.GetElementsByTagName("ProductInfo")) {
                    ProductInfo prod = new ProductInfo();
                    foreach (XmlNode item in prodNode.ChildNodes) {
                        switch (item.Name) {
                            case "ProductID": prod.ProductID = XmlHelper.GetValue(item); break;
                            case "ProductName": prod.ProductName = XmlHelper.GetValue(item); break;
                            case "ProductSKU": prod.ProductSKU = XmlHelper.GetValue(item); break;
                            case "ProductCategory": prod.ProductCategory = XmlHelper.GetValue(item); break;
                            case "ProductPrice":
                                string sPrice = XmlHelper.GetValue(item);
                                // ProductPrice arrives as whole cents and is divided by 100.
                                // "1999" becomes 19.99, and text that does not parse becomes 0.00.
                                prod.ProductPrice = Math.Round((decimal)StringHelper.ParseInt32(sPrice, 0) / 100, 2);
                                break;
                            case "ProductWeight": prod.ProductWeight = XmlHelper.GetValue(item); break;
                        }
                    }
                    // ProductCategory arrives as pipe-separated category IDs and is rewritten into
                    // comma-separated names. IDs missing from the category dictionary are dropped
                    // without notice.
                    if (prod.ProductCategory != null) {
                        string[] sValues = prod.ProductCategory.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        prod.ProductCategory = "";
                        foreach (string s in sValues)
                            if (dictCategories.ContainsKey(s))
                                prod.ProductCategory += dictCategories[s] + ", ";
                        // Trim must run before Trim(',') to tidy the built string. With IDs "3|7"
                        // mapped to "Shoes" and "Sale", the built text "Shoes, Sale, " becomes
                        // "Shoes, Sale," and then "Shoes, Sale". In the other order the comma
                        // would not be at the end and would remain.
                        prod.ProductCategory = prod.ProductCategory.Trim();
                        prod.ProductCategory = prod.ProductCategory.Trim(new char[] { ',' });
                    }
                    productList.Add(prod);
                }

                // An empty page is the only stop condition. A non-empty page advances iStart by
                // the page size before the next request.
                if (productList.Count > 0) {
                    Session.Instance.ProductList.AddRange(productList);
                    iStart += iLimit;
                }
                else { // empty?
                    return;
                }
            }
        }
        #endregion Product

        #region Promo and Shipping
        /// <summary>
        /// Sends the "calculate" action with no P4 payload and returns the raw reply for the caller
        /// to read the promo codes from. Only an error node or a missing reply raises an exception.
        /// </summary>
        public static string POSGetPromoCodes() {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //Encode and send request
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "calculate");
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post

            //Check for error
            string sError = XmlHelper.GetValue(response, "error");
            if (sError != null)
                throw new Exception(sError);
            return response;
        }

        /// <summary>
        /// Uses the same "calculate" action as POSGetPromoCodes, but sends the caller's order XML
        /// in P4. It returns the full reply, from which the caller reads shipping and tax.
        /// </summary>
        public static string POSGetShippingAndTax(string sXml) {
            string sURL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //package data into dictionary
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "calculate");
            dictPost.Add("P4", sXml);
            //sent post request
            string response = HttpHelper.SendPostRequest(sURL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post

            //Check for error
            string sError = XmlHelper.GetValue(response, "error");
            if (sError != null)
                throw new Exception(sError);

            return response;
        }
        #endregion Promo and Shipping

        #region SubmitOrder
        /// <summary>
        /// Submits a caller-built order XML and returns the full reply. Unlike the other POS calls,
        /// success must be exactly "true" here; any other value or a missing success node is
        /// treated as failure.
        /// </summary>
        public static string POSSubmitOrder(string sXml) {
            string sURL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //package data into dictionary
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "submit");
            dictPost.Add("P4", sXml);
            //sent post request
            string response = HttpHelper.SendPostRequest(sURL, dictPost);
            // An empty reply is treated the same as no reply, because a blank body gives nothing
            // from which to confirm the order went through.
            if (response == null || response == "")
                throw new ConnectionException("was unable to connect to server or timed out.");

            //check for success node
            string success = XmlHelper.GetValue(response, "success");
            string message = XmlHelper.GetValue(response, "message");

            // When the server sent a message, that text is raised. Otherwise a generic warning
            // asks the user to check the order section, because the order's state on the server is
            // unknown at this point.
            if (success != "true") {
                if (message != null)
                    throw new Exception(message); // some other error probably email exists
                else
                    throw new Exception("An issue was found while submitting the order. Please review the status in the order section before continuing");
            }
            return response;
        }
        #endregion
        #region Contact
        /// <summary>
        /// Searches contacts for the point-of-sale screen and returns them without touching the
        /// session's contact list. Card fields are decrypted with the account ID taken from the
        /// session or fetched through CRMGetAccountID.
        /// </summary>
        public static List<ContactInfo> POSSearchContacts(string i_SearchString) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "POSMethods");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "searchcontact");
            dictPost.Add("P4", i_SearchString);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            // As in POSSubmitOrder, an empty body counts as a connection failure.
            if (response == null || response == "")
                throw new ConnectionException("Could not connect to server");

            List<ContactInfo> contactList = new List<ContactInfo>();

            string sError = "";
            long lAccountID;
            // The account ID is resolved after the search reply arrives. A CRMGetAccountID lookup
            // here makes a second request, and that request can itself throw ConnectionException.
            if (Session.Instance.AccountID > 0) {
                lAccountID = Session.Instance.AccountID;
            }
            else {
                lAccountID = CRMGetAccountID(out sError);
            }

            // The reply is parsed directly as XML with no base64 step, unlike the CRM contact
            // calls, which decode their data node first.
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(response);
            foreach (XmlNode node in xDoc.GetElementsByTagName("Contact")) {
                ContactInfo contact = new ContactInfo();
                foreach (XmlNode item in node.ChildNodes) {
                    switch (item.Name.ToLower()) {
                        case "email":
                            contact.Email = XmlHelper.GetValue(item);
                            break;
                        case "full_name":
                            contact.FullName = XmlHelper.GetValue(item);
                            break;
                        case "first_name":
                            contact.FirstName = XmlHelper.GetValue(item);
                            break;
                        case "last_name":
                            contact.LastName = XmlHelper.GetValue(item);
                            break;
                        case "phone":
                            contact.Phone = XmlHelper.GetValue(item);
                            break;
                        case "phone_cell":
                            contact.Cell = XmlHelper.GetValue(item);
                            break;
                        case "address":
                            contact.Address = XmlHelper.GetValue(item);
                            break;
                        case "address_city":
                            contact.City = XmlHelper.GetValue(item);
                            break;
                        case "address_state":
                            contact.State = XmlHelper.GetValue(item);
                            break;
                        case "address_zip":
                            contact.Zip = XmlHelper.GetValue(item);
                            break;
                        case "address_country":
                            contact.Country = XmlHelper.GetValue(item);
                            break;
                        case "contact_group":
                            contact.ContactGroup = XmlHelper.GetValue(item);
                            break;
                        case "notes":
                            contact.Notes = XmlHelper.GetValue(item);
                            break;
                        case "date_created":
                            contact.DateJoined = DateHelper.UnixTimeStampToDateTime(XmlHelper.GetValue(item));
                            break;
                        case "billing_first_name":
                            contact.BillingFirstName = XmlHelper.GetValue(item);
                            break;
                        case "billing_middle_name":
                            contact.BillingMiddleName = XmlHelper.GetValue(item);
                            break;
                        case "billing_last_name":
                            contact.BillingLastName = XmlHelper.GetValue(item);
                            break;
                        case "billing_phone":
                            contact.BillingPhone = XmlHelper.GetValue(item);
                            break;
                        case "billing_business_name":
                            contact.BillingBusName = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_1":
                            contact.BillingAddress1 = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_2":
                            contact.BillingAddress2 = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_city":
                            contact.BillingCity = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_state":
                            contact.BillingState = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_zip":
                            contact.BillingZip = XmlHelper.GetValue(item);
                            break;
                        case "billing_address_country":
                            contact.BillingCountry = XmlHelper.GetValue(item);
                            break;
                        case "shipping_first_name":
                            contact.ShippingFirstName = XmlHelper.GetValue(item);
                            break;
                        case "shipping_middle_name":
                            contact.ShippingMiddleName = XmlHelper.GetValue(item);
                            break;
                        case "shipping_last_name":
                            contact.ShippingLastName = XmlHelper.GetValue(item);
                            break;
                        case "shipping_dob":
                            contact.ShippingDOB = XmlHelper.GetValue(item);
                            break;
                        case "shipping_phone":
                            contact.ShippingPhone = XmlHelper.GetValue(item);
                            break;
                        case "shipping_business_name":
                            contact.ShippingBusName = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_1":
                            contact.ShippingAddress1 = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_2":
                            contact.ShippingAddress2 = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_city":
                            contact.ShippingCity = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_state":
                            contact.ShippingState = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_zip":
                            contact.ShippingZip = XmlHelper.GetValue(item);
                            break;
                        case "shipping_address_country":
                            contact.ShippingCountry = XmlHelper.GetValue(item);
                            break;
                        case "shipping_method":
                            contact.ShippingMethod = XmlHelper.GetValue(item);
                            break;
                        case "type":
                            contact.CCtype = XmlHelper.GetValue(item);
                            break;
                        case "number":
                            contact.CCNumber = XmlHelper.GetValue(item);
                            break;
                        case "expiration":
                            contact.CCExpiration = XmlHelper.GetValue(item);
                            break;
                        default:
                            break;
                    }
                }
                // Decryption runs only for a positive account ID, so a failed lookup, which
                // returns 0, leaves every card field encrypted.
                if (lAccountID > 0) {
                    try {
                        if (contact.CCtype != "")
                            contact.CCtype = CreditCardHelper.DataDecrypt(contact.CCtype, lAccountID);
                        if (contact.CCNumber != "")
                            contact.CCNumber = CreditCardHelper.DataDecrypt(contact.CCNumber, lAccountID);
                        if (contact.CCExpiration != "")
                            contact.CCExpiration = CreditCardHelper.DataDecrypt(contact.CCExpiration, lAccountID);
                    }
                    catch (Exception ex) {
                        LogHelper.Error("ConnectionBOL.CRMSearchContact got exception: " + ex.Message);
                    }
                }
                contactList.Add(contact);
            }
            return contactList;
        }
        #endregion Contact
        #endregion POS

        #region Shared
        /// <summary>
        /// Authenticates against the given website and returns the connection ID that every later
        /// call sends as P2. It also decides the session's URL scheme and resets the plugin flags
        /// and cached account ID. A reply without a connection ID raises ConnectionLoginException,
        /// carrying the server's error text when it sent one.
        /// </summary>
        public static string Login(SessionUser i_oSessionUser, SessionWebsite i_oSessionWebsite) {
            //get connection string
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "Login");
            dictPost.Add("P2", i_oSessionUser.Login);
            dictPost.Add("P3", i_oSessionUser.Password);
            dictPost.Add("P4", "0");
            // HTTPS is tried first. UseSSL is set before MakeUrl so that the first URL uses that
            // scheme.
            Session.Instance.UseSSL = true;
            string URL = MakeUrl(i_oSessionWebsite.WebsiteAddress);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            // On no reply, the same request is retried over plain HTTP. UseSSL then stays false,
            // so every later call in the session uses HTTP as well.
            if (response == null) {
                // try without SSL, only use ssl for login for now
                Session.Instance.UseSSL = false;
                URL = MakeUrl(i_oSessionWebsite.WebsiteAddress);
                response = HttpHelper.SendPostRequest(URL, dictPost);
                if (response == null)
                    throw new ConnectionException("Could not connect to server");
            }

            // The connection ID is what marks the login as successful. A reply with one is
            // accepted even when it has no pluginList.
            string connectionID = XmlHelper.GetValue(response, "connectionId");
            
            //if have connection ID
            if (connectionID != null) {
                //INI
                string plugins = XmlHelper.GetValue(response, "pluginList");
                // The flags and AccountID are reset only when a plugin list came back; without one
                // they keep their values from before.
                if (plugins != null) {
                    Session.Instance.HasArticle = false;
                    Session.Instance.HasBlog = false;
                    Session.Instance.HasChat = false;
                    Session.Instance.HasEvent = false;
                    Session.Instance.HasMember = false;
                    Session.Instance.HasProduct = false;
                    Session.Instance.HasContactStorage = false;
                    Session.Instance.HasProductPOS = false;
                    Session.Instance.HasProductQuickbooks = false;
                    // -1 is not positive, so the next CRMGetAccountID call fetches a fresh ID for
                    // this site instead of reusing one cached from an earlier login.
                    Session.Instance.AccountID = -1;
                    // The list is lowercased and split on commas, with empty entries dropped,
                    // before matching. "Blog,,CHAT" sets HasBlog and HasChat, and names that are
                    // not listed are ignored.
                    string[] sPluginArray = plugins.ToLower().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string sPlugin in sPluginArray) {
                        switch (sPlugin) {
                            case "article": Session.Instance.HasArticle = true; break;
                            case "blog": Session.Instance.HasBlog = true; break;
                            case "chat": Session.Instance.HasChat = true; break;
                            case "event": Session.Instance.HasEvent = true; break;
                            case "member": Session.Instance.HasMember = true; break;
                            case "product": Session.Instance.HasProduct = true; break;
                            case "contactstorage": Session.Instance.HasContactStorage = true; break;
                            case "productpos": Session.Instance.HasProductPOS = true; break;
                            case "productquickbooks": Session.Instance.HasProductQuickbooks = true; break;

                            default: break;
                        }
                    }
                }
                return connectionID;
            }
            else {
                string error = XmlHelper.GetValue(response, "error");

                //if given error
                if (error != null)
                    throw new ConnectionLoginException(error);

                //else no error and not have connection ID
                else
                    throw new ConnectionLoginException("Bad response from server. Please try again later.");
            }
        }

        /// <summary>
        /// Tells the server the session is ending, sending the stored login and password along with
        /// the connection ID. The reply is not read, so this never reports a server-side failure;
        /// it can only fail through an exception raised during the request.
        /// </summary>
        public static void Logout() {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //Encode and send request
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "Logout");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", Session.Instance.LoggedUser.Login);
            dictPost.Add("P4", Session.Instance.LoggedUser.Password);
            dictPost.Add("P5", "0");
            HttpHelper.SendPostRequest(URL, dictPost);
        }

        /// <summary>
        /// PostSecureLog and PostSystemLog differ only in the destination name passed to PostLog in
        /// P3.
        /// </summary>
        public static bool PostSecureLog(string i_sMessage, string i_sLevel) {
            return PostLog(i_sMessage, i_sLevel, "SecureLog");
        }

        public static bool PostSystemLog(string i_sMessage, string i_sLevel) {
            return PostLog(i_sMessage, i_sLevel, "SystemLog");
        }

        /// <summary>
        /// Check for Success Node = true/false and parse error
        /// </summary>
        /// <param name="i_sMessage"></param>
        /// <param name="i_sLevel"></param>
        /// <param name="i_sDestination"></param>
        /// <returns></returns>
        private static bool PostLog(string i_sMessage, string i_sLevel, string i_sDestination) {
            // Sends the level and message to the named log destination. It returns true only after
            // a success node that is not "false"; otherwise it throws, using the server's error
            // text when present.
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "Log");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_sDestination);
            dictPost.Add("P4", i_sLevel);
            dictPost.Add("P5", i_sMessage);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            //if success != true then error
            string sSuccess = XmlHelper.GetValue(response, "success");
            // Comparison ignores case and surrounding spaces, so " FALSE " fails. A missing
            // success node also counts as failure, unlike CRMPostContact, which reports a missing
            // node with its own message.
            if (sSuccess == null || sSuccess.ToLower().Trim() == "false") {
                string sError = XmlHelper.GetValue(response, "error");
                if (sError != null) {
                    throw new Exception(sError);
                }
                else
                    throw new Exception("Bad response from server. Please try again later.");
            }
            return true;
        }
        #endregion Shared

        #region Chat
        /// <summary>
        /// Sends one or more chat messages in one request and returns true, or throws. The body is
        /// built by hand because the repeated P4[] keys, which the server reads as an array, cannot
        /// be held in the Dictionary overload of SendPostRequest.
        /// </summary>
        public static bool PostMessage(string i_sChatID, IEnumerable<string> i_oMessageList) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            StringBuilder sbPostString = new StringBuilder();
            sbPostString.Append("ws=1");
            sbPostString.Append("&P1=PostMessage");
            sbPostString.Append("&P2=" + Session.Instance.LoggedWebsite.ConnectionID);
            sbPostString.Append("&P3=" + i_sChatID);
            int count = 0;
            foreach(string sMessage in i_oMessageList) {
                // Blank or whitespace-only messages are skipped. Each remaining message is
                // URL-encoded because it is pasted straight into the form body.
                if(sMessage.Trim() != "") {
                    sbPostString.Append("&P4[]=" + System.Net.WebUtility.UrlEncode(sMessage));
                    count += 1;
                }
            }
            // When every message was blank, no request is sent and the call still reports success.
            if(count == 0) {
                return true;
            }
            string response = HttpHelper.SendPostRequest(URL, sbPostString.ToString());
            if(response == null)
                throw new ConnectionException("Could not connect to server");

            string sSuccess = XmlHelper.GetValue(response, "success");
            // Same success rule as PostLog: a missing success node, or "false" in any case, raises
            // the server's error or a generic message.
            if(sSuccess == null || sSuccess.ToLower().Trim() == "false") {
                string sError = XmlHelper.GetValue(response, "error");
                if(sError != null) {
                    throw new Exception(sError);
                }
                else
                    throw new Exception("Bad response from server. Please try again later.");
            }
            return true;
        }

        /// <summary>
        /// Convenience overload that wraps the single ID in a one-item list and reuses the list
        /// version.
        /// </summary>
        public static bool ApproveChat(string i_sChatID) {
            return ApproveChat(new List<string>(new string[] { i_sChatID }));
        }

        /// <summary>
        /// Approves several chats in one request. The IDs go into P3 as one comma-joined string,
        /// and only an error node counts as failure.
        /// </summary>
        public static bool ApproveChat(List<string> i_oChatIDList) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "ApproveChat");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            StringBuilder sbParam = new StringBuilder();
            // Every ID is followed by a comma, so ["12","15"] becomes "12,15," and an empty list
            // sends an empty P3.
            foreach (string chatID in i_oChatIDList) {
                sbParam.Append(chatID);
                sbParam.Append(",");
            }
            dictPost.Add("P3", sbParam.ToString());
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            string sError = XmlHelper.GetValue(response, "error");
            if (sError != null) {
                throw new Exception(sError);
            }
            return true;
        }

        /// <summary>
        /// Single-ID form that delegates to the list version of HangUpChat.
        /// </summary>
        public static bool HangUpChat(string i_sChatID) {
            return HangUpChat(new List<string>(new string[] { i_sChatID }));
        }

        /// <summary>
        /// Ends several chats in one request. It builds P3 the same way as ApproveChat, with each
        /// ID followed by a comma, and treats only an error node as failure.
        /// </summary>
        public static bool HangUpChat(List<string> i_oChatIDList) {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //Encode and send request
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "HangUpChat");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            StringBuilder sbParam = new StringBuilder();
            foreach (string chatID in i_oChatIDList) {
                sbParam.Append(chatID);
                sbParam.Append(",");
            }
            dictPost.Add("P3", sbParam.ToString());
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            string sError = XmlHelper.GetValue(response, "error");
            if (sError != null) {
                throw new Exception(sError);
            }
            return true;
        }

        /// <summary>
        /// Polls the server for chat activity and stores the results on Session.Instance. Messages,
        /// chats and connections are each read from every element with the matching name anywhere
        /// in the reply. The agent's ChatAnswerMode is sent in P6.
        /// </summary>
        public static void GetNextChat() {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetNextChat");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "1");
            dictPost.Add("P4", "1");
            dictPost.Add("P5", "1");
            dictPost.Add("P6", Session.Instance.LoggedUser.ChatAnswerMode);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            string sError = XmlHelper.GetValue(response, "error");
            if (sError != null) {
                throw new Exception(sError);
            }

            //load returned chat data into this instance
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(response);

            List<ChatMessageInfo> messageList = new List<ChatMessageInfo>();
            // Each message element becomes a ChatMessageInfo built from its body, chat, date and
            // from children, and any other children are ignored.
            foreach (XmlNode messageNode in xDoc.GetElementsByTagName("message")) {
                ChatMessageInfo message = new ChatMessageInfo();
                foreach (XmlNode node in messageNode.ChildNodes) {
                    switch (node.Name.ToLower()) {
                        case "body":
                            message.Body = XmlHelper.GetValue(node);
                            break;
                        case "chat":
                            message.ChatID = XmlHelper.GetValue(node);
                            break;
                        case "date":
                            message.Date = XmlHelper.GetValue(node);
                            break;
                        case "from":
                            message.From = XmlHelper.GetValue(node);
                            break;
                    }
                }
                messageList.Add(message);
            }

            //parse new chats
            List<ChatInfo> chatList = new List<ChatInfo>();
            foreach (XmlNode chatNode in xDoc.GetElementsByTagName("chat")) {
                ChatInfo chat = new ChatInfo();
                // Status is read from the chat element's status attribute rather than from a child
                // node.
                chat.Status = XmlHelper.GetAttributeValue(chatNode, "status");
                foreach (XmlNode item in chatNode.ChildNodes) {
                    switch (item.Name.ToLower()) {
                        case "id":
                            chat.ID = XmlHelper.GetValue(item);
                            break;
                        case "date":
                            chat.Date = XmlHelper.GetValue(item);
                            break;
                    }
                }
                chatList.Add(chat);
            }
            // Chats are stored before the messages are added, and connections are stored last. A
            // failure while reading connections therefore leaves the chats and messages already
            // updated.
            Session.Instance.SetChats(chatList);
            Session.Instance.AddMessages(messageList);

            //parse new connections
            List<ChatConnectionInfo> connectionList = new List<ChatConnectionInfo>();
            foreach (XmlNode connectionNode in xDoc.GetElementsByTagName("connection")) {
                ChatConnectionInfo connection = new ChatConnectionInfo();
                foreach (XmlNode item in connectionNode.ChildNodes) {
                    switch (item.Name.ToLower()) {
                        case "isagent":
                            // isagent is read through GetValueBoolean, unlike the other connection
                            // fields, which stay strings.
                            connection.IsAgent = XmlHelper.GetValueBoolean(item);
                            break;
                        case "date":
                            connection.Date = XmlHelper.GetValue(item);
                            break;
                        case "ip":
                            connection.IP = XmlHelper.GetValue(item);
                            break;
                        case "userlogin":
                            connection.UserLogin = XmlHelper.GetValue(item);
                            break;
                        case "userfullname":
                            connection.UserFullName = XmlHelper.GetValue(item);
                            break;
                    }
                }
                connectionList.Add(connection);
            }
            Session.Instance.SetConnections(connectionList);
        }
        #endregion Chat

        #region Orders

        #region Query
        /// <summary>
        /// Fetches orders sorted by the given column and direction, optionally limited by start and
        /// end date strings. The list is stored on Session.Instance and also returned. Empty date
        /// strings are still sent, so P3 and P4 are always present.
        /// </summary>
        public static List<ProductOrderInfo> GetOrderList(string i_sSortBy, string i_sSortDirection, string i_sDateStart = "", string i_sEndDate = "") {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetOrderList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_sDateStart);
            dictPost.Add("P4", i_sEndDate);
            dictPost.Add("P5", i_sSortBy);
            dictPost.Add("P6", i_sSortDirection);
            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            //load returned order list into this instance
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(response);

            List<ProductOrderInfo> orderList = new List<ProductOrderInfo>();
            foreach (XmlNode orderNode in xDoc.GetElementsByTagName("order")) {
                ProductOrderInfo order = new ProductOrderInfo();
                foreach (XmlNode item in orderNode.ChildNodes) {
                    switch (item.Name.ToLower()) {
                        case "orderno": order.OrderNo = XmlHelper.GetValue(item); break;
                        case "transactionref": order.TransactionReference = XmlHelper.GetValue(item); break;
                        case "amount": order.Amount = XmlHelper.GetValue(item); break;
                        case "amount_card": order.AmountCard = XmlHelper.GetValue(item); break;
                        case "paymentmethod": order.PaymentMethod = XmlHelper.GetValue(item); break;
                        case "date": order.Date = XmlHelper.GetValue(item); break;
                        case "receipt": order.Receipt = XmlHelper.GetValue(item); break;
                        case "success": order.Success = XmlHelper.GetValue(item); break;
                        case "status": order.Status = XmlHelper.GetValue(item); break;
                        case "ip": order.IP = XmlHelper.GetValue(item); break;
                        case "referer": order.Referer = XmlHelper.GetValue(item); break;
                        case "browser": order.Browser = XmlHelper.GetValue(item); break;
                    }
                }
                orderList.Add(order);
            }
            // The same list instance is stored in the session and returned to the caller.
            Session.Instance.SetOrders(orderList);
            return orderList;
        }

        /// <summary>
        /// Uses the same GetOrderList action but returns the raw XML for exactly the given order
        /// numbers. The dates are sent empty, with the list sorted by id ascending and the numbers
        /// comma-joined into P11. P7 to P9 carry fixed values that both GetOrderListAsXML overloads
        /// share.
        /// </summary>
        public static string GetOrderListAsXML(ICollection<string> i_oOrderNoCollection) {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetOrderList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", "");
            dictPost.Add("P4", "");
            dictPost.Add("P5", "id");
            dictPost.Add("P6", "asc");
            dictPost.Add("P7", "1");
            dictPost.Add("P8", "0");
            dictPost.Add("P9", "0");
            // String.Join puts no comma at the end, so {"A1","B2"} becomes "A1,B2". An empty
            // collection sends an empty P11.
            dictPost.Add("P11", String.Join(",",i_oOrderNoCollection));

            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            return response;
        }
        /// <summary>
        /// Date-range form of GetOrderListAsXML. It sends no P11, so the dates alone select the
        /// orders, and returns the raw XML.
        /// </summary>
        public static string GetOrderListAsXML(DateTime i_oDateStart, DateTime i_oDateEnd) {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetOrderList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            // Both dates are sent as four-digit year, two-digit month and two-digit day joined by
            // hyphens. Any time-of-day part of the DateTime values is dropped.
            dictPost.Add("P3", i_oDateStart.ToString("yyyy-MM-dd"));
            dictPost.Add("P4", i_oDateEnd.ToString("yyyy-MM-dd"));
            dictPost.Add("P5", "id");
            dictPost.Add("P6", "asc");
            dictPost.Add("P7", "1");
            dictPost.Add("P8", "0");
            dictPost.Add("P9", "0");

            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            return response;
        }


        /// <summary>
        /// Call to get order CC Data
        /// If request fails check to make sure it is not timing out and increase timeout.
        /// </summary>
        /// <param name="i_sOrderNo"></param>
        /// <returns></returns>
        public static ProductCardInfo GetOrderData(string i_sOrderNo) {
            //get connection string
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            // Fetches the card details for one order and returns them decrypted when the reply
            // includes a numeric accountID.
            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetOrderData");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            dictPost.Add("P3", i_sOrderNo);

            string response = HttpHelper.SendPostRequest(URL, dictPost);
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            // NUL characters are turned into spaces before any XML parsing, because NUL is not a
            // legal character in an XML document.
            response = response.Replace('\0', ' ');
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            // get owner ID for decryption
            string sAccountID = XmlHelper.ExtractNodeValue(response, "accountID", false);
            long lAccountID;
            // When accountID is missing or not numeric, the card fields are returned exactly as
            // the server sent them.
            bool IDisSet = long.TryParse(sAccountID, out lAccountID);

            //get card property values
            ProductCardInfo card = new ProductCardInfo();
            card.OrderNo = XmlHelper.ExtractNodeValue(response, "orderNo", false);
            card.Type = XmlHelper.ExtractNodeValue(response, "type", false);
            card.Number = XmlHelper.ExtractNodeValue(response, "number", false);
            card.Expiration = XmlHelper.ExtractNodeValue(response, "expiration", false);
            // Unlike the contact calls, this decryption has no try/catch and no empty-string
            // check, so a decryption failure propagates to the caller.
            if (IDisSet) {
                card.Type = CreditCardHelper.DataDecrypt(card.Type, lAccountID);
                card.Number = CreditCardHelper.DataDecrypt(card.Number, lAccountID);
                card.Expiration = CreditCardHelper.DataDecrypt(card.Expiration, lAccountID);
            }
            return card;
        }
        #endregion

        #region Update
        /// <summary>
        /// Sets one column to one value on every listed order in a single request. It returns true,
        /// or throws with the server's error or a generic message.
        /// </summary>
        public static bool UpdateOrder(List<string> i_oOrderNoList, string i_sUpdateColumn, string i_sUpdateValue) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            StringBuilder sbPostString = new StringBuilder();
            sbPostString.Append("ws=1");
            sbPostString.Append("&P1=UpdateOrder");
            sbPostString.Append("&P2=" + Session.Instance.LoggedWebsite.ConnectionID);
            // Column, value and order numbers are URL-encoded because the body is assembled by
            // hand rather than through the dictionary overload.
            sbPostString.Append("&P3=" + System.Net.WebUtility.UrlEncode(i_sUpdateColumn));
            sbPostString.Append("&P4=" + System.Net.WebUtility.UrlEncode(i_sUpdateValue));
            // Each order number becomes its own P5[] pair, so the server receives them as an
            // array. An empty list sends no P5 at all.
            foreach (string orderNo in i_oOrderNoList) {
                sbPostString.Append("&P5[]=" + System.Net.WebUtility.UrlEncode(orderNo));
            }
            string response = HttpHelper.SendPostRequest(URL, sbPostString.ToString());
            if (response == null)
                throw new ConnectionException("Could not connect to server");

            // Same success rule as PostLog and PostMessage.
            string sSuccess = XmlHelper.GetValue(response, "success");
            if (sSuccess == null || sSuccess.ToLower().Trim() == "false") {
                string sError = XmlHelper.GetValue(response, "error");
                if (sError != null) {
                    throw new Exception(sError);
                }
                else
                    throw new Exception("Bad response from server. Please try again later.");
            }
            return true;
        }
        #endregion
        #endregion

        #region Shipping

        #region Queries
        /// <summary>
        /// Returns a country code to name map for address forms. It always contains "US" mapped to
        /// "United States", with any countries from the server added after it.
        /// </summary>
        public static Dictionary<string, string> GetCountryList() {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetCountryList");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            string response = HttpHelper.SendPostRequest(URL, dictPost);

            //check for error
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            string sCountries = XmlHelper.ExtractNodeValue(response, "data", false);
            Dictionary<string, string> countryList = new Dictionary<string, string>();
            // Added first, so the duplicate check below stops the server's list from replacing or
            // removing this entry.
            countryList.Add("US", "United States"); // always in list
            if (sCountries != null) {
                // The data is one "CODE,Name" pair per line. Splitting on both '\r' and '\n' turns
                // each CRLF into an extra empty string, which the blank check below skips.
                string[] sValues = sCountries.Split(new char[] { '\r', '\n' });

                foreach (string sValue in sValues) {
                    if (sValue.Trim() == "")
                        continue;
                    // Only the first two comma parts are used. "CA,Canada" maps CA to Canada, "MX"
                    // alone maps MX to MX, and any text after a second comma is ignored.
                    string[] sParts = sValue.Trim().Split(new char[] { ',' });
                    if (sParts[0] != "") {
                        string sCode = sParts[0].Trim();
                        string sName = (sParts.Length >= 2 ? sParts[1].Trim() : "");
                        if (sName == "")
                            sName = sCode;
                        // Repeated codes keep the first name seen.
                        if (!countryList.ContainsKey(sCode))
                            countryList.Add(sCode, sName);
                    }
                }
            }
            return countryList;
        }

        /// <summary>
        /// Reads the site's shipping methods and volume types and stores both lists on
        /// Session.Instance. Nothing is returned.
        /// </summary>
        public static void GetShippingConfig() {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            Dictionary<string, string> dictPost = new Dictionary<string, string>();
            dictPost.Add("ws", "1");
            dictPost.Add("P1", "GetShippingConfig");
            dictPost.Add("P2", Session.Instance.LoggedWebsite.ConnectionID);
            string response = HttpHelper.SendPostRequest(URL, dictPost);

            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            // NUL characters are replaced before parsing, for the same reason as in GetOrderData.
            response = response.Replace('\0', ' ');
            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            //load returned shipping config into this instance
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(response);

            List<ProductShippingMethodInfo> methodList = new List<ProductShippingMethodInfo>();
            foreach (XmlNode methodNode in xDoc.GetElementsByTagName("methodList")) {
                foreach (XmlNode itemNode in methodNode.ChildNodes) {
                    // Only item children count. Other child nodes under methodList or volumeList,
                    // including whitespace text nodes, are skipped rather than becoming empty
                    // entries.
                    if (itemNode.Name.ToLower() != "item")
                        continue;
                    ProductShippingMethodInfo method = new ProductShippingMethodInfo();
                    foreach (XmlNode node in itemNode.ChildNodes) {
                        switch (node.Name.ToLower()) {
                            case "carriermethodname": method.Name = XmlHelper.GetValue(node); break;
                            case "carriermethodabbreviation": method.Abbreviation = XmlHelper.GetValue(node); break;
                        }
                    }
                    methodList.Add(method);
                }
            }

            List<ProductShippingVolumeInfo> volumeList = new List<ProductShippingVolumeInfo>();
            foreach (XmlNode volumeNode in xDoc.GetElementsByTagName("volumeList")) {
                foreach (XmlNode itemNode in volumeNode.ChildNodes) {
                    if (itemNode.Name.ToLower() != "item")
                        continue;
                    ProductShippingVolumeInfo volume = new ProductShippingVolumeInfo();
                    foreach (XmlNode node in itemNode.ChildNodes) {
                        switch (node.Name.ToLower()) {
                            case "carriervolumename": volume.Name = XmlHelper.GetValue(node); break;
                        }
                    }
                    volumeList.Add(volume);
                }
            }
            // Both lists are stored only after the whole reply parsed, so a parse error leaves the
            // session's previous methods and volumes untouched.
            Session.Instance.SetMethods(methodList);
            Session.Instance.SetVolumes(volumeList);
        }

        /// <summary>
        /// Asks the server what it costs to ship the given items by one method to a destination,
        /// and returns the cost as a decimal.
        /// </summary>
        public static decimal GetShippingCharge(string i_sToZipCode, string i_sToCountry, string i_sMethod, List<ProductShippingItemInfo> i_oItemList) {
            string URL = MakeUrl(Session.Instance.LoggedWebsite.WebsiteAddress);

            //Encode and send request
            StringBuilder sbPostString = new StringBuilder();
            sbPostString.Append("ws=1");
            sbPostString.Append("&P1=GetShippingCharge");
            sbPostString.Append("&P2=" + Session.Instance.LoggedWebsite.ConnectionID);
            sbPostString.Append("&P3=" + i_sMethod);
            sbPostString.Append("&P4=" + i_sToZipCode);
            // Volume types and quantities are sent as two parallel arrays, and the server pairs
            // them by position. Items [(box, 2), (tube, 1)] send P5[]=box, P6[]=2, P5[]=tube,
            // P6[]=1.
            foreach (ProductShippingItemInfo item in i_oItemList) {
                sbPostString.Append("&P5[]=" + item.VolumeType);
                sbPostString.Append("&P6[]=" + item.Quantity);
            }
            sbPostString.Append("&P7=" + i_sToCountry);

            string response = HttpHelper.SendPostRequest(URL, sbPostString.ToString());
            if (response == null)
                throw new ConnectionException("Could not connect to server"); //was unable to send post
            response = response.Replace('\0', ' ');

            string sErr = XmlHelper.GetValue(response, "error");
            if (sErr != null) {
                throw new Exception(sErr);
            }

            string sCost = XmlHelper.ExtractNodeValue(response, "cost", false);
            // The cost node must be decimal text. A missing or non-numeric value raises "Server
            // returned bad data" rather than being treated as zero.
            if (StringHelper.IsDecimal(sCost)) {
                return (Decimal.Parse(sCost));
            }
            else
                throw new Exception("Server returned bad data");
        }

        #endregion Queries

        #endregion Shipping
    }
}
