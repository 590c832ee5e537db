/*
 * Reads and writes QuickBooks customer records through QBFC message sets. Each message set is
 * built and sent inside a callback handed to QBDAL.ExecuteRequest, together with an error
 * callback. The query methods turn every returned customer into a QBCustomerInfo with trimmed
 * strings and "" for absent fields, split Name into first and last names when those are missing,
 * and key results by lower-cased full name. InsertOrUpdateCustomer looks a customer up by name and
 * then either adds it or modifies it using the found ListID and EditSequence. The write methods
 * fill Name from first and last name before sending and report success as a bool.
 */
using QBFC13Lib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORMEMEX.External.Quickbooks
{
    /// <summary>
    /// Holds no state of its own, so a lookup and the write that follows it go out as separate
    /// ExecuteRequest calls.
    /// </summary>
    public static class QBCustomerBOL
    {
        /// <summary>
        /// Returns the cached entry when the optional cache already holds the exact name. Otherwise
        /// it queries QuickBooks for that single name and returns the first customer found, or null
        /// when nothing usable comes back. The cache key is the name as passed, while
        /// FindCustomersByName keys by lower-cased Name, so the result is read by enumerating
        /// values rather than by key.
        /// </summary>
        public static QBCustomerInfo FindCustomerByName(string i_sName, Dictionary<string, QBCustomerInfo> i_oCustomerCache = null)
        {
            if (i_oCustomerCache != null)
            {
                // The lookup is case-sensitive on the caller's string, so "John Smith" and "john
                // smith" would be separate cache entries.
                if (i_oCustomerCache.ContainsKey(i_sName))
                {
                    return i_oCustomerCache[i_sName];
                }
            }

            // A one-element list asks for exactly this full name; a null result means the error
            // callback of that query ran.
            Dictionary<string, QBCustomerInfo> customerList = FindCustomersByName(new List<string>() { i_sName });
            if (customerList != null)
            {
                // Only the first value is ever used, because the loop returns on its first pass. A
                // name that yields no customer is not cached, so it is queried again on the next
                // call.
                foreach (QBCustomerInfo customer in customerList.Values)
                {
                    if (i_oCustomerCache != null)
                    {
                        // Add cannot collide here because ContainsKey returned false for this same
                        // key at the top of the method.
                        i_oCustomerCache.Add(i_sName, customer);
                    }
                    return customer;
                }
            }
            return null;
        }

        /// <summary>
        /// Queries QuickBooks for every customer whose full name is in the collection and returns
        /// them keyed by lower-cased, trimmed Name. An empty collection returns an empty dictionary
        /// without building any request. The error callback turns the result into null, so callers
        /// must treat null as a failure.
        /// </summary>
        public static Dictionary<string, QBCustomerInfo> FindCustomersByName(ICollection<string> i_oFullNameCollection)
        {
            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.FindCustomersByName()");
            // Returns before any request is built, so an empty input never reaches QuickBooks.
            if (i_oFullNameCollection.Count == 0)
            {
                return new Dictionary<string, QBCustomerInfo>();
            }
            // Captured by both callbacks: the request callback fills it, and the error callback
            // replaces it with null, which is then what the method returns.
            Dictionary<string, QBCustomerInfo> results = new Dictionary<string, QBCustomerInfo>();
            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                // One query carries all the names; it is the only request in the message set,
                // which is why the response is read at index 0.
                ICustomerQuery customerQueryRq = i_oIMsgSetRequest.AppendCustomerQueryRq();
                foreach (string sFullName in i_oFullNameCollection)
                {
                    customerQueryRq.ORCustomerListQuery.FullNameList.Add(sFullName);
                }
                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                ICustomerRetList customerList = (ICustomerRetList)response.Detail;
                // A null Detail means no customer list came back; the exception text carries the
                // response's status code and message.
                if (customerList != null)
                {
                    NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.FindCustomersByName() got " + customerList.Count + " customers");
                    for (int iCustomer = 0; iCustomer < customerList.Count; iCustomer++)
                    {
                        ICustomerRet customerRet = customerList.GetAt(iCustomer);
                        QBCustomerInfo customerInfo = new QBCustomerInfo();

                        // ListID, EditSequence and Name are read without null checks. EditSequence
                        // is kept because a later modify request must send it back unchanged.
                        customerInfo.QuickBooksID = customerRet.ListID.GetValue().Trim();
                        customerInfo.EditSequence = customerRet.EditSequence.GetValue().Trim();
                        customerInfo.Name = customerRet.Name.GetValue().Trim();
                        // Absent optional fields become "" rather than null, so callers can
                        // compare and concatenate them without null checks.
                        customerInfo.FirstName = customerRet.FirstName != null ? customerRet.FirstName.GetValue().Trim() : "";
                        // When QuickBooks holds no first name, it is derived from Name; for
                        // example, "Mary Ann Lee" gives "Mary".
                        if (customerInfo.FirstName == null || customerInfo.FirstName == "")
                        {
                            customerInfo.FirstName = QBCustomerInfo.ParseFirstName(customerInfo.Name);
                        }
                        customerInfo.LastName = customerRet.LastName != null ? customerRet.LastName.GetValue().Trim() : "";
                        // The last name likewise falls back to everything after the first space in
                        // Name: "Mary Ann Lee" gives "Ann Lee" and "Cher" gives "".
                        if (customerInfo.LastName == null || customerInfo.LastName == "")
                        {
                            customerInfo.LastName = QBCustomerInfo.ParseLastName(customerInfo.Name);
                        }
                        // A customer returned without an IsActive value counts as active.
                        customerInfo.IsActive = customerRet.IsActive != null ? customerRet.IsActive.GetValue() : true;
                        customerInfo.MiddleName = customerRet.MiddleName != null ? customerRet.MiddleName.GetValue().Trim() : "";
                        customerInfo.CompanyName = customerRet.CompanyName != null ? customerRet.CompanyName.GetValue().Trim() : "";
                        customerInfo.Email = customerRet.Email != null ? customerRet.Email.GetValue().Trim() : "";
                        customerInfo.Phone = customerRet.Phone != null ? customerRet.Phone.GetValue().Trim() : "";
                        customerInfo.Mobile = customerRet.Mobile != null ? customerRet.Mobile.GetValue().Trim() : "";
                        customerInfo.Notes = customerRet.Notes != null ? customerRet.Notes.GetValue().Trim() : "";

                        // The address objects exist already because the QBCustomerInfo constructor
                        // creates them. When no bill address is returned, they keep the property
                        // values a new QBCustomerAddressInfo has.
                        if (customerRet.BillAddress != null)
                        {
                            customerInfo.BillingAddress.Addr1 = customerRet.BillAddress.Addr1 != null ? customerRet.BillAddress.Addr1.GetValue().Trim() : "";
                            customerInfo.BillingAddress.City = customerRet.BillAddress.City != null ? customerRet.BillAddress.City.GetValue().Trim() : "";
                            customerInfo.BillingAddress.State = customerRet.BillAddress.State != null ? customerRet.BillAddress.State.GetValue().Trim() : "";
                            customerInfo.BillingAddress.PostalCode = customerRet.BillAddress.PostalCode != null ? customerRet.BillAddress.PostalCode.GetValue().Trim() : "";
                            customerInfo.BillingAddress.Country = customerRet.BillAddress.Country != null ? customerRet.BillAddress.Country.GetValue().Trim() : "";
                            customerInfo.BillingAddress.Note = customerRet.BillAddress.Note != null ? customerRet.BillAddress.Note.GetValue().Trim() : "";
                        }

                        if (customerRet.ShipAddress != null)
                        {
                            customerInfo.ShippingAddress.Addr1 = customerRet.ShipAddress.Addr1 != null ? customerRet.ShipAddress.Addr1.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.City = customerRet.ShipAddress.City != null ? customerRet.ShipAddress.City.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.State = customerRet.ShipAddress.State != null ? customerRet.ShipAddress.State.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.PostalCode = customerRet.ShipAddress.PostalCode != null ? customerRet.ShipAddress.PostalCode.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.Country = customerRet.ShipAddress.Country != null ? customerRet.ShipAddress.Country.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.Note = customerRet.ShipAddress.Note != null ? customerRet.ShipAddress.Note.GetValue().Trim() : "";
                        }

                        // Keys are the trimmed Name lower-cased, so "John Smith " becomes "john
                        // smith". If two returned customers produce the same key, the first one in
                        // the response list is kept and later ones are dropped.
                        if (!results.ContainsKey(customerInfo.Name.ToLower()))
                        {
                            results.Add(customerInfo.Name.ToLower(), customerInfo);
                        }
                    }
                }
                else
                {
                    throw new Exception("QBCustomerBOL.FindCustomersByName() got null response. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage);
                }

            }, delegate(string i_sErrorMessage)
            {
                // Setting results to null discards any customers already mapped before the
                // failure, so callers never see a partial list.
                NORMEMEX.Common.Helper.LogHelper.Error("QBCustomerBOL.FindCustomersByName() got error getting customers: " + i_sErrorMessage);
                results = null;
            }
            );
            return results;
        }

        /// <summary>
        /// Inactive customers are still fetched and then dropped in memory by
        /// GetAllCustomersByName.
        /// </summary>
        public static Dictionary<string, QBCustomerInfo> GetAllActiveCustomersByName()
        {
            return GetAllCustomersByName(true);
        }

        /// <summary>
        /// Fetches every customer with an unfiltered query and maps each one the same way
        /// FindCustomersByName does. With i_bActiveOnly set, inactive customers are logged and left
        /// out after mapping rather than excluded in the request. Returns null when the error
        /// callback runs.
        /// </summary>
        public static Dictionary<string, QBCustomerInfo> GetAllCustomersByName(bool i_bActiveOnly = false)
        {
            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.GetAllCustomersByName()");
            Dictionary<string, QBCustomerInfo> results = new Dictionary<string, QBCustomerInfo>();
            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                // No filter is set on the query, so the response covers the whole customer list,
                // active or not.
                i_oIMsgSetRequest.AppendCustomerQueryRq();
                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                ICustomerRetList customerList = (ICustomerRetList)response.Detail;
                if (customerList != null)
                {
                    NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.GetAllCustomersByName() got " + customerList.Count + " customers");
                    for (int iCustomer = 0; iCustomer < customerList.Count; iCustomer++)
                    {
                        ICustomerRet customerRet = customerList.GetAt(iCustomer);
                        QBCustomerInfo customerInfo = new QBCustomerInfo();

                        // The mapping matches FindCustomersByName: values are trimmed, absent
                        // fields become "", names are parsed from Name when missing, and a missing
                        // IsActive means active.
                        customerInfo.QuickBooksID = customerRet.ListID.GetValue().Trim();
                        customerInfo.EditSequence = customerRet.EditSequence.GetValue().Trim();
                        customerInfo.Name = customerRet.Name.GetValue().Trim();
                        customerInfo.FirstName = customerRet.FirstName != null ? customerRet.FirstName.GetValue().Trim() : "";
                        if (customerInfo.FirstName == null || customerInfo.FirstName == "")
                        {
                            customerInfo.FirstName = QBCustomerInfo.ParseFirstName(customerInfo.Name);
                        }
                        customerInfo.LastName = customerRet.LastName != null ? customerRet.LastName.GetValue().Trim() : "";
                        if (customerInfo.LastName == null || customerInfo.LastName == "")
                        {
                            customerInfo.LastName = QBCustomerInfo.ParseLastName(customerInfo.Name);
                        }
                        customerInfo.IsActive = customerRet.IsActive != null ? customerRet.IsActive.GetValue() : true;
                        customerInfo.MiddleName = customerRet.MiddleName != null ? customerRet.MiddleName.GetValue().Trim() : "";
                        customerInfo.CompanyName = customerRet.CompanyName != null ? customerRet.CompanyName.GetValue().Trim() : "";
                        customerInfo.Email = customerRet.Email != null ? customerRet.Email.GetValue().Trim() : "";
                        customerInfo.Phone = customerRet.Phone != null ? customerRet.Phone.GetValue().Trim() : "";
                        customerInfo.Mobile = customerRet.Mobile != null ? customerRet.Mobile.GetValue().Trim() : "";
                        customerInfo.Notes = customerRet.Notes != null ? customerRet.Notes.GetValue().Trim() : "";

                        if (customerRet.BillAddress != null)
                        {
                            customerInfo.BillingAddress.Addr1 = customerRet.BillAddress.Addr1 != null ? customerRet.BillAddress.Addr1.GetValue().Trim() : "";
                            customerInfo.BillingAddress.City = customerRet.BillAddress.City != null ? customerRet.BillAddress.City.GetValue().Trim() : "";
                            customerInfo.BillingAddress.State = customerRet.BillAddress.State != null ? customerRet.BillAddress.State.GetValue().Trim() : "";
                            customerInfo.BillingAddress.PostalCode = customerRet.BillAddress.PostalCode != null ? customerRet.BillAddress.PostalCode.GetValue().Trim() : "";
                            customerInfo.BillingAddress.Country = customerRet.BillAddress.Country != null ? customerRet.BillAddress.Country.GetValue().Trim() : "";
                            customerInfo.BillingAddress.Note = customerRet.BillAddress.Note != null ? customerRet.BillAddress.Note.GetValue().Trim() : "";
                        }

                        if (customerRet.ShipAddress != null)
                        {
                            customerInfo.ShippingAddress.Addr1 = customerRet.ShipAddress.Addr1 != null ? customerRet.ShipAddress.Addr1.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.City = customerRet.ShipAddress.City != null ? customerRet.ShipAddress.City.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.State = customerRet.ShipAddress.State != null ? customerRet.ShipAddress.State.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.PostalCode = customerRet.ShipAddress.PostalCode != null ? customerRet.ShipAddress.PostalCode.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.Country = customerRet.ShipAddress.Country != null ? customerRet.ShipAddress.Country.GetValue().Trim() : "";
                            customerInfo.ShippingAddress.Note = customerRet.ShipAddress.Note != null ? customerRet.ShipAddress.Note.GetValue().Trim() : "";
                        }

                        // The check uses the mapped IsActive, so a customer returned without an
                        // IsActive value is kept as active.
                        if (i_bActiveOnly && !customerInfo.IsActive)
                        {
                            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.GetAllCustomersByName() skipping inactive customer: " + customerInfo.Name);
                        }
                        else
                        {
                            // Same lower-cased key as in FindCustomersByName; on a collision, the
                            // first customer in the response wins.
                            if (!results.ContainsKey(customerInfo.Name.ToLower()))
                            {
                                results.Add(customerInfo.Name.ToLower(), customerInfo);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("QBCustomerBOL.GetAllCustomersByName() got null response. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage);
                }

            }, delegate(string i_sErrorMessage)
            {
                NORMEMEX.Common.Helper.LogHelper.Error("QBCustomerBOL.GetAllCustomersByName() got error getting customers: " + i_sErrorMessage);
                // Discards any customers collected before the failure, so the caller gets null
                // instead of a partial dictionary.
                results = null;
            }
            );
            return results;
        }

        /// <summary>
        /// Fills a blank Name from first and last name, looks the customer up by that name, and
        /// adds it when not found or modifies the existing record otherwise. For an update, the
        /// found Name, ListID and EditSequence overwrite the caller's values so the modify request
        /// targets the stored record with its current edit sequence. All other fields come from the
        /// caller.
        /// </summary>
        public static bool InsertOrUpdateCustomer(QBCustomerInfo i_oCustomer)
        {
            // Must run before the lookup: a customer given only FirstName "Ann" and LastName "Lee"
            // is searched for as "Ann Lee".
            i_oCustomer.UpdateName();

            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.InsertOrUpdateCustomer() Name: " + i_oCustomer.Name);

            // No cache is passed, so this always queries QuickBooks. A failed query also yields
            // null here, which leads to an insert attempt.
            QBCustomerInfo foundInfo = FindCustomerByName(i_oCustomer.Name);
            if (foundInfo == null)
            {
                return InsertCustomer(i_oCustomer);
            }
            else
            {
                // Copying these three values lets the caller's object go straight into
                // UpdateCustomer, which sends all of them in the modify request.
                i_oCustomer.Name = foundInfo.Name;
                i_oCustomer.QuickBooksID = foundInfo.QuickBooksID;
                i_oCustomer.EditSequence = foundInfo.EditSequence;

                return UpdateCustomer(i_oCustomer);
            }
        }

        /// <summary>
        /// Adds the customer as a new QuickBooks record and, on success, writes the new ListID into
        /// i_oCustomer.QuickBooksID. Returns true only when the response carried a customer record.
        /// </summary>
        public static bool InsertCustomer(QBCustomerInfo i_oCustomer)
        {

            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.InsertCustomer() Name: " + i_oCustomer.Name);
            
            bool bResult = false;

            i_oCustomer.UpdateName();
            // Cleared before the request so that, after a failure, QuickBooksID is null rather
            // than holding an older ID.
            i_oCustomer.QuickBooksID = null;

            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                ICustomerAdd customerAddRq = i_oIMsgSetRequest.AppendCustomerAddRq();

                // Every field except MiddleName is set without a null check, so values go to
                // QuickBooks exactly as they are on the object.
                customerAddRq.Name.SetValue(i_oCustomer.Name);

                customerAddRq.IsActive.SetValue(i_oCustomer.IsActive);
                customerAddRq.FirstName.SetValue(i_oCustomer.FirstName);
                customerAddRq.LastName.SetValue(i_oCustomer.LastName);
                if (i_oCustomer.MiddleName != null)
                {
                    // MiddleName is cut to its first five characters, so "Alexander" is sent as
                    // "Alexa"; a null MiddleName is left out of the request.
                    customerAddRq.MiddleName.SetValue(i_oCustomer.MiddleName.Length > 5 ? i_oCustomer.MiddleName.Substring(0, 5) : i_oCustomer.MiddleName);
                }
                customerAddRq.CompanyName.SetValue(i_oCustomer.CompanyName);
                customerAddRq.Email.SetValue(i_oCustomer.Email);
                customerAddRq.Phone.SetValue(i_oCustomer.Phone);
                customerAddRq.Mobile.SetValue(i_oCustomer.Mobile);
                customerAddRq.Notes.SetValue(i_oCustomer.Notes);

                customerAddRq.BillAddress.Addr1.SetValue(i_oCustomer.BillingAddress.Addr1);
                customerAddRq.BillAddress.City.SetValue(i_oCustomer.BillingAddress.City);
                customerAddRq.BillAddress.PostalCode.SetValue(i_oCustomer.BillingAddress.PostalCode);
                customerAddRq.BillAddress.State.SetValue(i_oCustomer.BillingAddress.State);
                customerAddRq.BillAddress.Country.SetValue(i_oCustomer.BillingAddress.Country);
                customerAddRq.BillAddress.Note.SetValue(i_oCustomer.BillingAddress.Note);

                customerAddRq.ShipAddress.Addr1.SetValue(i_oCustomer.ShippingAddress.Addr1);
                customerAddRq.ShipAddress.City.SetValue(i_oCustomer.ShippingAddress.City);
                customerAddRq.ShipAddress.PostalCode.SetValue(i_oCustomer.ShippingAddress.PostalCode);
                customerAddRq.ShipAddress.State.SetValue(i_oCustomer.ShippingAddress.State);
                customerAddRq.ShipAddress.Country.SetValue(i_oCustomer.ShippingAddress.Country);
                customerAddRq.ShipAddress.Note.SetValue(i_oCustomer.ShippingAddress.Note);

                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                // The add response's Detail is the created customer; a null Detail is turned into
                // an exception whose message names the customer.
                ICustomerRet customerRet = (ICustomerRet)response.Detail;
                if (customerRet != null)
                {
                    i_oCustomer.QuickBooksID = customerRet.ListID.GetValue();
                }
                else
                {
                    throw new Exception("CustomerRet was null. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage + "\r\nDid you try to add a duplicate customer of name <" + i_oCustomer.Name + "> ?");
                }
                // Reached only when nothing above threw, so true means the new ListID was
                // captured.
                bResult = true;
            }, delegate(string i_sErrorMessage)
            {
                NORMEMEX.Common.Helper.LogHelper.Error("QBCustomerBOL.InsertCustomer() got error adding customer: " + i_sErrorMessage);

                bResult = false;
            }
            );
            return bResult;
        }

        /// <summary>
        /// Sends a modify request for the record identified by QuickBooksID and EditSequence, which
        /// must hold current values from a prior query or write, as InsertOrUpdateCustomer
        /// arranges. On success, both values are refreshed from the response. That lets the same
        /// object be modified again without another lookup.
        /// </summary>
        public static bool UpdateCustomer(QBCustomerInfo i_oCustomer)
        {

            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.UpdateCustomer() " + i_oCustomer.Name);
            
            bool bResult = false;

            i_oCustomer.UpdateName();

            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                ICustomerMod customerModRq = i_oIMsgSetRequest.AppendCustomerModRq();
                // Name is sent along with ListID, so a different Name on the object changes the
                // stored name.
                customerModRq.Name.SetValue(i_oCustomer.Name);
                customerModRq.ListID.SetValue(i_oCustomer.QuickBooksID);
                customerModRq.EditSequence.SetValue(i_oCustomer.EditSequence);

                customerModRq.IsActive.SetValue(i_oCustomer.IsActive);
                customerModRq.FirstName.SetValue(i_oCustomer.FirstName);
                customerModRq.LastName.SetValue(i_oCustomer.LastName);
                if (i_oCustomer.MiddleName != null)
                {
                    // The same five-character cut as on insert: "Alexander" is sent as "Alexa".
                    customerModRq.MiddleName.SetValue(i_oCustomer.MiddleName.Length > 5 ? i_oCustomer.MiddleName.Substring(0, 5) : i_oCustomer.MiddleName);
                }
                customerModRq.CompanyName.SetValue(i_oCustomer.CompanyName);
                customerModRq.Email.SetValue(i_oCustomer.Email);
                customerModRq.Phone.SetValue(i_oCustomer.Phone);
                customerModRq.Mobile.SetValue(i_oCustomer.Mobile);
                customerModRq.Notes.SetValue(i_oCustomer.Notes);

                customerModRq.BillAddress.Addr1.SetValue(i_oCustomer.BillingAddress.Addr1);
                customerModRq.BillAddress.City.SetValue(i_oCustomer.BillingAddress.City);
                customerModRq.BillAddress.PostalCode.SetValue(i_oCustomer.BillingAddress.PostalCode);
                customerModRq.BillAddress.State.SetValue(i_oCustomer.BillingAddress.State);
                customerModRq.BillAddress.Country.SetValue(i_oCustomer.BillingAddress.Country);
                customerModRq.BillAddress.Note.SetValue(i_oCustomer.BillingAddress.Note);

                customerModRq.ShipAddress.Addr1.SetValue(i_oCustomer.ShippingAddress.Addr1);
                customerModRq.ShipAddress.City.SetValue(i_oCustomer.ShippingAddress.City);
                customerModRq.ShipAddress.PostalCode.SetValue(i_oCustomer.ShippingAddress.PostalCode);
                customerModRq.ShipAddress.State.SetValue(i_oCustomer.ShippingAddress.State);
                customerModRq.ShipAddress.Country.SetValue(i_oCustomer.ShippingAddress.Country);
                customerModRq.ShipAddress.Note.SetValue(i_oCustomer.ShippingAddress.Note);

                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                ICustomerRet customerRet = (ICustomerRet)response.Detail;
                if (customerRet != null)
                {
                    // Refreshing EditSequence matters because QuickBooks issues a new one on every
                    // modification, and the old value would not match on the next modify.
                    i_oCustomer.QuickBooksID = customerRet.ListID.GetValue();
                    i_oCustomer.EditSequence = customerRet.EditSequence.GetValue();
                }
                else
                {
                    throw new Exception("CustomerRet was null. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage + "\r\nDid you try to insert a duplicate customer of name <" + i_oCustomer.Name + "> ?");
                }
                bResult = true;
            }, delegate(string i_sErrorMessage)
            {
                NORMEMEX.Common.Helper.LogHelper.Error("QBCustomerBOL.UpdateCustomer() got error adding customer: " + i_sErrorMessage);

                bResult = false;
            }
            );
            return bResult;
        }


        /// <summary>
        /// Deletes the customer record identified by QuickBooksID through a list-delete request of
        /// customer type. Success is judged by the status code alone, not by a response detail.
        /// UpdateName runs, but only the ListID goes into the request.
        /// </summary>
        public static bool DeleteCustomer(QBCustomerInfo i_oCustomer)
        {

            NORMEMEX.Common.Helper.LogHelper.Info("QBCustomerBOL.DeleteCustomer() " + i_oCustomer.Name);

            bool bResult = false;

            i_oCustomer.UpdateName();

            QBDAL.ExecuteRequest(delegate(QBSessionManager i_oQBSessionManager, IMsgSetRequest i_oIMsgSetRequest)
            {
                IListDel listDelRq = i_oIMsgSetRequest.AppendListDelRq();

                listDelRq.ListDelType.SetValue(ENListDelType.ldtCustomer);
                listDelRq.ListID.SetValue(i_oCustomer.QuickBooksID);

                IMsgSetResponse responseSet = i_oQBSessionManager.DoRequests(i_oIMsgSetRequest);

                IResponse response = responseSet.ResponseList.GetAt(0);
                // Any non-zero status code, positive ones included, is treated as failure and
                // raised with its status message.
                if (response.StatusCode != 0)
                {
                    throw new Exception("Customer was not deleted. Status Code = " + response.StatusCode
                        + ". Message = " + response.StatusMessage);
                }
                bResult = true;
            }, delegate(string i_sErrorMessage)
            {
                NORMEMEX.Common.Helper.LogHelper.Error("QBCustomerBOL.DeleteCustomer() got error deleting customer: " + i_sErrorMessage);

                bResult = false;
            }
            );
            return bResult;
        }
    }

    /// <summary>
    /// Customer data as exchanged with QuickBooks. QuickBooksID holds the ListID, EditSequence
    /// holds the value a modify must echo back, and Name is the key used for lookups.
    /// </summary>
    [Serializable]
    public class QBCustomerInfo
    {
        public string QuickBooksID { get; set; }

        /// <summary>
        /// Kept current by UpdateCustomer, which sends this value and then stores the one returned.
        /// </summary>
        public string EditSequence { get; set; }

        /// <summary>
        /// Used as the lookup name by InsertOrUpdateCustomer and InvoiceBOL; UpdateName builds it
        /// from FirstName and LastName when it is blank.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Defaults to false for a new object, so InsertCustomer adds an inactive customer unless
        /// the caller sets this to true.
        /// </summary>
        public bool IsActive { get; set; }

        public string FirstName { get; set; }

        /// <summary>
        /// Only the first five characters are sent on insert and update.
        /// </summary>
        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Mobile { get; set; }

        public string Notes { get; set; }

        public QBCustomerAddressInfo BillingAddress { get; set; }

        public QBCustomerAddressInfo ShippingAddress { get; set; }

        /// <summary>
        /// Both addresses are created up front, so the query mapping and the request code can set
        /// their fields without null checks.
        /// </summary>
        public QBCustomerInfo()
        {
            this.BillingAddress = new QBCustomerAddressInfo();
            this.ShippingAddress = new QBCustomerAddressInfo();
        }

        /// <summary>
        /// Acts only when Name is null or blank; a Name that is already set is never changed. It
        /// appends FirstName, then a space and LastName, then trims, so FirstName "Ann" with
        /// LastName "Lee" gives "Ann Lee", and FirstName "Ann" with LastName "" gives "Ann".
        /// </summary>
        public void UpdateName()
        {
            if (this.Name == null || this.Name.Trim() == "")
            {
                if (this.FirstName != "")
                {
                    this.Name += this.FirstName;
                }

                if (this.LastName != "")
                {
                    this.Name = this.Name + " " + this.LastName;
                }

                // The trim removes the leading space left when FirstName is empty: a null Name
                // plus " " plus "Lee" gives " Lee", which becomes "Lee".
                this.Name = this.Name.Trim();
            }
        }

        /// <summary>
        /// Returns the text before the first space, so "Mary Ann Lee" gives "Mary"; a name with no
        /// space is returned whole. Used when QuickBooks has no FirstName.
        /// </summary>
        public static string ParseFirstName(string i_sName)
        {
            string firstName = i_sName.Split(' ')[0];
            return firstName.Trim();

        }

        /// <summary>
        /// Returns everything after the first space, rejoined with the spaces it was split on, so
        /// "Mary Ann Lee" gives "Ann Lee" and a one-word name gives "". Consecutive spaces create
        /// empty elements: "A  B" splits into "A", "", "B", joins to " B" and trims to "B".
        /// </summary>
        public static string ParseLastName(string i_sName)
        {
            string lastName = "";
            string[] elements = i_sName.Split(' ');
            if (elements.Length > 1)
            {
                lastName = String.Join(" ", elements, 1, elements.Length - 1);
            }
            else
            {
                lastName = "";
            }
            return lastName.Trim();
        }

    }
}
