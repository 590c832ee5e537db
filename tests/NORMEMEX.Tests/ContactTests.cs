/*
 * Tests the contact calls of ConnectionBOL against the SiteFixture site. AddToSite writes contact
 * rows straight into the site data, under the site lock. Find runs the desktop contact list
 * filtered by email and copies the session's list. ContactXml builds the same <ContactList> the
 * add window posts, with the card fields encrypted by account id. Each test uses its own email
 * domain as a filter, because the fixture and its contacts are shared by every test in the class.
 * The CSV load test rebuilds the upload steps inline so it can check both the decrypted read-back
 * and the encrypted stored value.
 */
using System.Text;
using LumenWorks.Framework.IO.Csv;
using NORMEMEX.Applications.Desktop;
using NORMEMEX.Common.Helper;
using Xunit;

namespace NORMEMEX.Tests
{
    public class ContactTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _oSite;

        public ContactTests(SiteFixture i_oSite)
        {
            _oSite = i_oSite;
        }

        /// <summary>
        /// Arguments come in pairs of email and group string, so an odd count throws
        /// IndexOutOfRangeException at i + 1. A group string such as "|8|" lists group ids between
        /// pipes, and an empty string means no group.
        /// </summary>
        private void AddToSite(params string[] i_aEmailGroup)
        {
            lock (_oSite.Server.Site)
            {
                for (int i = 0; i < i_aEmailGroup.Length; i += 2)
                {
                    _oSite.Server.Site.Data.Contacts.Add(new Dictionary<string, string> {
                        ["email"] = i_aEmailGroup[i], ["full_name"] = "Name " + i_aEmailGroup[i], ["contact_group"] = i_aEmailGroup[i + 1], ["date_created"] = "1700000000" });
                }
            }
        }

        /// <summary>
        /// Asks for the first 25 rows of every group, sorted by id ascending. The copy keeps the
        /// result apart from Session.Instance.ContactList, which later list calls fill again.
        /// </summary>
        private static List<ContactInfo> Find(string i_sEmail)
        {
            ConnectionBOL.CRMGetDesktopContactList(0, 25, "All", false, "id", "ASC", i_sEmail);
            return new List<ContactInfo>(Session.Instance.ContactList);
        }

        // The <Contact> that WindowContactAdd.btn_add_Click builds (card fields encrypted with the account id).
        private static string ContactXml(string i_sEmail, string i_sLast, string i_sCard, string i_sExp, string i_sType, string i_sGroups)
        {
            // The error text is ignored. The id is the key the card fields are encrypted with.
            long nAccountID = ConnectionBOL.CRMGetAccountID(out string sError);
            StringBuilder oXmlData = new StringBuilder();
            oXmlData.AppendLine("<Contact>");
            oXmlData.AppendLine("<Email><![CDATA[" + i_sEmail + "]]></Email>");
            oXmlData.AppendLine("<FullName><![CDATA[Ann " + i_sLast + "]]></FullName>");
            oXmlData.AppendLine("<LastName><![CDATA[" + i_sLast + "]]></LastName>");
            oXmlData.AppendLine("<Country><![CDATA[CA]]></Country>");
            oXmlData.AppendLine("<CardNumber><![CDATA[" + CreditCardHelper.DataEncrypt(i_sCard, nAccountID) + "]]></CardNumber>");
            oXmlData.AppendLine("<CardExpiration><![CDATA[" + CreditCardHelper.DataEncrypt(i_sExp, nAccountID) + "]]></CardExpiration>");
            oXmlData.AppendLine("<CardType><![CDATA[" + CreditCardHelper.DataEncrypt(i_sType, nAccountID) + "]]></CardType>");
            oXmlData.AppendLine("<BillingZIPCode><![CDATA[V5K 0A1]]></BillingZIPCode>");
            oXmlData.AppendLine("<ShippingMethod><![CDATA[pickup]]></ShippingMethod>");
            oXmlData.AppendLine("<notes><![CDATA[likes red & white]]></notes>");
            // Groups are sent as names, each followed by a comma. The read-back test expects
            // "VIP,Wholesale," to come back as the ids "|7|8|".
            oXmlData.AppendLine("<Groups><![CDATA[" + i_sGroups + "]]></Groups>");
            oXmlData.AppendLine("</Contact>");
            return "<ContactList>" + oXmlData.ToString() + "</ContactList>";
        }

        [Fact]
        public void ContactView_GroupsLoad_ListSortsFiltersAndPages()
        {
            _oSite.LogIn();
            // Adds 28 contacts, p00 to p27, all in group 8. The zero padding makes string order
            // match number order.
            for (int i = 0; i < 28; i++)
                AddToSite("p" + i.ToString("00") + "@list.example", "|8|");

            string sGroups = ConnectionBOL.CRMGetContactGroupList();
            Assert.Equal("true", XmlHelper.ExtractNodeValue(sGroups, "success", false));
            // The data node holds one "id,name" line per group. Each line is trimmed of spaces and
            // trailing commas and split, and the result is keyed by name, so "8,Wholesale," maps
            // Wholesale to "8". Two groups with the same name would make ToDictionary throw.
            Dictionary<string, string> oGroupList = XmlHelper.ExtractNodeValue(sGroups, "data", false)
                .Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim(new char[] { ' ', '\r', '\n', '\t', ',' }).Split(','))
                .ToDictionary(a => a[1], a => a[0]);
            Assert.Equal("8", oGroupList["Wholesale"]);

            // 28 rows at 25 a page fill two pages, the count this call is expected to return. With
            // email descending, the first row is p27.
            Assert.Equal(2, ConnectionBOL.CRMGetDesktopContactList(0, 25, oGroupList["Wholesale"], true, "email", "DESC", "@list.example"));
            Assert.Equal(25, Session.Instance.ContactList.Count);
            Assert.Equal("p27@list.example", Session.Instance.ContactList[0].Email);
            Assert.NotEqual("", Session.Instance.ContactList[0].DateJoined);

            // Offset 25 gives the second page, which holds the 3 rows left over.
            ConnectionBOL.CRMGetDesktopContactList(25, 25, oGroupList["Wholesale"], false, "email", "DESC", "@list.example");
            Assert.Equal(new[] { "p02@list.example", "p01@list.example", "p00@list.example" }, Session.Instance.ContactList.Select(c => c.Email));

            // The VIP group holds none of the rows added here, so the list comes back empty.
            ConnectionBOL.CRMGetDesktopContactList(0, 25, oGroupList["VIP"], false, "email", "ASC", "@list.example");
            Assert.Empty(Session.Instance.ContactList);
        }

        [Fact]
        public void ContactAdd_AddThenEdit_ReadsBackWithCardDecrypted()
        {
            _oSite.LogIn();
            Dictionary<string, string> oCountries = ConnectionBOL.GetCountryList();
            Assert.Equal("United States", oCountries.Values.First());
            Assert.Equal("Canada", oCountries["CA"]);

            Assert.True(ConnectionBOL.CRMPostContact(ContactXml("ann@add.example", "Lee", "4111111111111111", "01/27", "visa", "VIP,")));
            // The second post uses the same email. Single expects one contact carrying the second
            // post's values, so a repeated email replaces the earlier contact rather than adding
            // one.
            Assert.True(ConnectionBOL.CRMPostContact(ContactXml("ann@add.example", "Kim", "5555555555554444", "02/28", "mastercard", "VIP,Wholesale,")));

            ContactInfo oContact = Assert.Single(Find("ann@add.example"));
            Assert.Equal(new[] { "Kim", "CA", "V5K 0A1", "pickup", "likes red & white", "|7|8|" },
                new[] { oContact.LastName, oContact.Country, oContact.BillingZip, oContact.ShippingMethod, oContact.Notes, oContact.ContactGroup });
            // The card fields come back decrypted. The last four digits are taken from the
            // decrypted number.
            Assert.Equal(new[] { "5555555555554444", "02/28", "mastercard", "4444" },
                new[] { oContact.CCNumber, oContact.CCExpiration, oContact.CCtype, oContact.CCNumberLast4 });
        }

        [Fact]
        public void ContactView_DeleteSelected_RemovesThem()
        {
            _oSite.LogIn();
            AddToSite("a@del.example", "", "b@del.example", "|7|", "c@del.example", "");

            // Several contacts are deleted in one call by passing their emails comma-joined.
            ConnectionBOL.CRMDeleteContact(string.Join(",", new[] { "a@del.example", "b@del.example" }));

            Assert.Equal("c@del.example", Assert.Single(Find("@del.example")).Email);
        }

        [Fact]
        public void ContactSearch_ByEmail_FindsThatContactOnly()
        {
            _oSite.LogIn();
            AddToSite("a@search.example", "", "b@search.example", "|7|");

            // The search returns its list directly and leaves the error text empty when it
            // succeeds.
            List<ContactInfo> oList = ConnectionBOL.CRMSearchContact("b@search.example", out string sError);

            Assert.Equal("b@search.example", Assert.Single(oList).Email);
            Assert.Equal("", sError);
        }

        [Fact]
        public void ContactExport_WritesCsvFile()
        {
            _oSite.LogIn();
            // A GUID in the file name keeps parallel or repeated runs from sharing the temp file.
            string sPath = Path.Combine(Path.GetTempPath(), "contacts-" + Guid.NewGuid().ToString("N") + ".csv");

            FileHelper.Write(sPath, ConnectionBOL.CRMExportContacts("False", "1"));

            string[] aLines = File.ReadAllLines(sPath);
            File.Delete(sPath);
            Assert.StartsWith("email,full_name,", aLines[0]);
            // The seeded contact must appear with its group column written as "|7|".
            Assert.Contains(aLines, l => l.StartsWith("jane@example.com,Jane Doe,") && l.Contains(",|7|,"));
        }

        [Fact]
        public void ContactLoad_BatchFromCsv_IsStoredWithCardsEncrypted()
        {
            _oSite.LogIn();
            string sPath = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N") + ".csv");
            // The CSV has headers with a hyphen and padding spaces, a blank line, a quoted value
            // holding a comma, and a row with empty trailing fields.
            File.WriteAllText(sPath, "E-mail, Full Name ,Cell Phone,Card Number,Card Type,Card Expiration,Groups\r\n"
                + "lu@load.example,Lu Tan,5035550199,4111111111111111,visa,03/29,\"VIP,Wholesale\"\r\n\r\n"
                + "mo@load.example,\"Mo, Jr\",,,,,\r\n");

            // UploadContacts: headers from CsvReader, rows from FileHelper.ReadCsv (first row skipped), card columns encrypted.
            List<string> oHeaderList;
            // Headers are read with LumenWorks CsvReader, which is set to trim all values, so "
            // Full Name " becomes "Full Name".
            using (CsvReader oCsvFile = new CsvReader(new StreamReader(sPath), true, ',', '\"', '\\', '`', ValueTrimmingOptions.All, 1024))
                oHeaderList = oCsvFile.GetFieldHeaders().ToList();
            List<List<string>> oDocument = new List<List<string>>();
            // Rows with no fields, such as the blank line, are left out, so every row kept has a
            // field for each header.
            FileHelper.ReadCsv(sPath, r => { if (r.Count > 0) oDocument.Add(r); return false; });
            File.Delete(sPath);
            StringBuilder sbUploadList = new StringBuilder();
            sbUploadList.AppendLine("<ContactList>");
            // Skip(1) drops the header row, which ReadCsv returns along with the data.
            foreach (List<string> row in oDocument.Skip(1))
            {
                sbUploadList.AppendLine("<Contact>");
                for (int i = 0; i < oHeaderList.Count; i++)
                {
                    // Removing "-", "(", ")" and spaces turns the headers into element names, for
                    // example "E-mail" into "Email" and "Card Number" into "CardNumber".
                    string sHeader = StringHelper.Replace(oHeaderList[i], new string[] { "-", "(", ")", " " }, new string[] { "", "", "", "" });
                    // row[i] assumes the row has at least as many fields as there are headers. The
                    // second data row still has seven, through its trailing commas.
                    string sValue = row[i];
                    if (sHeader == "CardNumber" || sHeader == "CardType" || sHeader == "CardExpiration")
                    {
                        // The id and the error text returned here are both discarded. The next
                        // line encrypts with Session.Instance.AccountID instead.
                        ConnectionBOL.CRMGetAccountID(out string sError);
                        sValue = CreditCardHelper.DataEncrypt(sValue, Session.Instance.AccountID);
                    }
                    sbUploadList.AppendLine("<" + sHeader + ">" + "<![CDATA[" + sValue + "]]>" + "</" + sHeader + ">");
                }
                sbUploadList.AppendLine("</Contact>");
            }
            sbUploadList.AppendLine("</ContactList>");
            Assert.True(ConnectionBOL.CRMPostContact(sbUploadList.ToString()));

            List<ContactInfo> oList = Find("@load.example");
            // The quoted "Mo, Jr" must stay a single field, and the rows must come back in id
            // order.
            Assert.Equal(new[] { "Lu Tan", "Mo, Jr" }, oList.Select(c => c.FullName));
            Assert.Equal(new[] { "5035550199", "|7|8|", "4111111111111111", "visa", "03/29" },
                new[] { oList[0].Cell, oList[0].ContactGroup, oList[0].CCNumber, oList[0].CCtype, oList[0].CCExpiration });
            lock (_oSite.Server.Site)
                Assert.NotEqual("4111111111111111", _oSite.Server.Site.Data.Contacts.First(c => c["email"] == "lu@load.example")["number"]);
        }

        [Fact]
        public void Contacts_ErrorReplies_ReachTheCaller()
        {
            _oSite.LogIn();
            // One unknown group name rejects the whole post, and the check below shows nothing was
            // stored.
            Exception oEx = Assert.Throws<Exception>(() => ConnectionBOL.CRMPostContact(ContactXml("zed@err.example", "Zed", "", "", "", "VIP,Nope,")));
            Assert.Equal("Unknown contact group Nope", oEx.Message);
            Assert.Empty(Find("zed@err.example"));

            // Find runs first so the session list is filled. The Empty check after the failing
            // call then shows that the call clears it.
            Find("jane@example.com");
            Assert.Equal("Unknown sort column CCExpiration",
                Assert.Throws<Exception>(() => ConnectionBOL.CRMGetDesktopContactList(0, 25, "All", true, "CCExpiration", "ASC")).Message);
            Assert.Empty(Session.Instance.ContactList);

            // With a spoiled connection id, export and delete both get the site's own "Invalid
            // connection" error.
            Session.Instance.LoggedWebsite.ConnectionID = "expired";
            Assert.Equal("Invalid connection", Assert.Throws<Exception>(() => ConnectionBOL.CRMExportContacts("False", "1")).Message);
            Assert.Equal("Invalid connection", Assert.Throws<Exception>(() => ConnectionBOL.CRMDeleteContact("jane@example.com")).Message);
        }
    }
}
