/*
 * A WPF dialog that adds a new contact or edits an existing one, then sends it as XML. The
 * constructor loads contact groups into the checklist control and fills the country, shipping
 * method, card type and expiry combos. In edit mode it binds the window to Contact and selects the
 * combo entries that match the contact's stored values. btn_add_Click validates the input and
 * builds a ContactList/Contact XML string, encrypting the card fields with the account ID. It
 * posts the string through ConnectionBOL.CRMPostContact and sets DialogResult to true on success.
 * The checkbox handlers copy general fields into billing and billing into shipping, and
 * card-number edits auto-select the detected card type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using NORMEMEX.Common.Helper;
using System.Collections.ObjectModel;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowContactAdd.xaml
    /// </summary>
    public partial class WindowContactAdd : System.Windows.Window
    {
        Dictionary<string, string> _oShippingCountries = new Dictionary<string, string>();
        Dictionary<string, string> _oShippingMethodsKeys = new Dictionary<string, string>();
        Dictionary<string, string> _oShippingMethodValues = new Dictionary<string, string>();
        /// <summary>
        /// Filled by GetContactGroups. The key is the second comma-separated field of each response
        /// line and the value is the first.
        /// </summary>
        Dictionary<string, string> _oGroupList = new Dictionary<string, string>();
        List<string> _oCountryList = new List<string>();

        /// <summary>
        /// Backing store for Contact. The constructor replaces it, and a successful save sets it to
        /// null.
        /// </summary>
        ContactInfo _oContact = new ContactInfo();
        ObservableCollection<GroupBox> _CheckList = new ObservableCollection<GroupBox>();

        /// <summary>
        /// There is no setter, so anything bound to CheckList always sees the same collection
        /// instance.
        /// </summary>
        public ObservableCollection<GroupBox> CheckList
        {
            get { return _CheckList; }
        }  

        public WindowContactAdd(ContactInfo i_oContact, bool i_bIsEditing = false)
        {
            InitializeComponent();           

            this.Title = "Add Contact";

            Contact = i_oContact;

            // Field initializers run before the constructor, so the list is empty here and the
            // groups are fetched once per window.
            if (_oGroupList.Count <= 0)
            {
                GetContactGroups();
            }

            if (_oGroupList.Count > 0)
            {
                 // The checklist control gets its own dictionary with the same key/value pairs,
                 // not the _oGroupList field itself.
                 List<string> oKeys = new List<string>(_oGroupList.Keys);
                
                    Dictionary<string, string> oTempDic = new Dictionary<string,string >();
                    foreach (string oKey in oKeys)
                    {
                        oTempDic.Add(oKey, _oGroupList[oKey] );
                    }
                    ctrlCheckList.SetList(oTempDic);
            }

            // The combos are cleared first so entries declared elsewhere are not duplicated by the
            // adds below.
            cb_Country.Items.Clear();
            cb_BillingCountry.Items.Clear();
            cb_ShippingCountry.Items.Clear();

            // Each combo gets its own ComboItem per country, showing the name and holding the
            // code, which edit mode matches against and btn_add_Click posts.
            Dictionary<string, string> oCountries = ConnectionBOL.GetCountryList();
            foreach (var sCountryCode in oCountries.Keys)
            {
                var sCountryName = oCountries[sCountryCode];
                cb_Country.Items.Add(new ComboItem(sCountryName, sCountryCode) );
                cb_BillingCountry.Items.Add(new ComboItem(sCountryName, sCountryCode));
                cb_ShippingCountry.Items.Add(new ComboItem(sCountryName, sCountryCode));
            }

            // Selecting the first country makes SelectedItem non-null. btn_add_Click casts
            // SelectedItem and reads .Value with no null check, so with an empty country list that
            // read throws and its outer catch reports it.
            if (cb_Country.Items.Count > 0)
            {
                cb_Country.SelectedIndex = 0;
                cb_BillingCountry.SelectedIndex = 0;
                cb_ShippingCountry.SelectedIndex = 0;
            }


            cb_ShippingMethod.Items.Clear();
            // These values are posted verbatim, and edit mode compares Contact.ShippingMethod
            // against them case-sensitively.
            cb_ShippingMethod.Items.Add(new ComboItem("Ship", "ship"));
            cb_ShippingMethod.Items.Add(new ComboItem("Pickup", "pickup"));
            cb_ShippingMethod.SelectedIndex = 0;

            cb_cardtype.Items.Clear();
            // The values are lower-case because both edit mode and tb_card_number_TextChanged
            // lower-case the type before comparing.
            cb_cardtype.Items.Add(new ComboItem("Visa", "visa"));
            cb_cardtype.Items.Add(new ComboItem("Master Card", "mastercard"));
            cb_cardtype.Items.Add(new ComboItem("American Express", "amex"));
            cb_cardtype.Items.Add(new ComboItem("Discover", "discover"));
            cb_cardtype.Items.Add(new ComboItem("Diners", "diners"));
            cb_cardtype.SelectedIndex = 0;

            // Populating a ComboBox with Years starting from current year  
            DateTime time = DateTime.Now;
            // Substring(2) keeps the last two digits of the four-digit year, so the list holds
            // twelve consecutive two-digit years starting with the current one.
            for (int intCounter = 0; intCounter < 12; intCounter++)
            {
                this.cb_carexp_year.Items.Add((time.AddYears(intCounter).Year.ToString()).Substring(2));
            }

            //Populating a ComboBox with Months of the year    
            string[] arrMonth = new string[12] { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            // The two-digit month strings form the first half of the "MM/YY" expiration that
            // btn_add_Click builds.
            cb_cardexp_month.ItemsSource = arrMonth;

            if (i_bIsEditing == true)
            {
                this.Title = "Edit Contact";
                btn_add.Content = "OK";
                // In edit mode the email field is locked and greyed, so the posted Email stays the
                // loaded one.
                tb_email.IsReadOnly = true;
                tb_email.Background = SystemColors.ControlLightBrush;

                // Setting DataContext lets the window's bindings show the contact's values. The
                // notes, groups, combos and phones are set by hand below.
                this.DataContext = Contact;

                // Ticks the checklist entries named in the contact's ContactGroup value.
                ctrlCheckList.SetCheckedValues(Contact.ContactGroup);

                // The notes box is cleared before appending so the text is not added after
                // existing content.
                rtb_ContactNotes.Document.Blocks.Clear();
                rtb_ContactNotes.AppendText(Contact.Notes);

                // Find and use card type.
                if (Contact.CCtype != null)
                {
                    // The lookup compares in lower case. If no item matches, the earlier default
                    // of index 0 stays selected.
                    int nIndex = 0;
                    foreach (ComboItem oItem in cb_cardtype.Items)
                    {
                        if (oItem.Value == Contact.CCtype.ToLower())
                        {
                            cb_cardtype.SelectedIndex = nIndex;
                            break;
                        }
                        ++nIndex;
                    }

                }
                // Find and use Card expiration
                if (Contact.CCExpiration != null && Contact.CCExpiration.Contains('/'))
                {
                    // Contains('/') guarantees at least two parts, so [0] and [1] exist. For
                    // example, "07/29" gives month "07" and year "29". Each assignment has its own
                    // try, so an exception on one field still lets the other run.
                    string[] aExpFields = Contact.CCExpiration.Split(new char[] {'/'});
                    try
                    {
                        cb_cardexp_month.SelectedValue = aExpFields[0];

                    }
                    catch (Exception) { }

                     try
                    {
                        cb_carexp_year.SelectedValue = aExpFields[1];

                    }
                    catch (Exception) { }
                }

                            // Find and use shipping method
                if (Contact.ShippingMethod != null)
                {
                    // The shipping method must match "ship" or "pickup" exactly, including case.
                    int nIndex = 0;
                    foreach (ComboItem oItem in cb_ShippingMethod.Items)
                    {
                        if (oItem.Value == Contact.ShippingMethod)
                        {
                            cb_ShippingMethod.SelectedIndex = nIndex;
                            break;
                        }
                        ++nIndex;
                    }
                }
                // Find and use country
                if (Contact.Country != null)
                {
                    // The stored country is upper-cased before it is compared with the combo
                    // codes. If nothing matches, the first country set earlier stays selected.
                    int nIndex = 0;
                    foreach (ComboItem oItem in cb_Country.Items)
                    {
                        if (oItem.Value == Contact.Country.ToUpper())
                        {
                            cb_Country.SelectedIndex = nIndex;
                            break;
                        }
                        ++nIndex;
                    }

                }
                               // Find and use Billing Country - so that the correct country is selected in the UI.
                if (Contact.BillingCountry != null)
                {
                    // Uses the same upper-case matching as the general country, against the
                    // billing combo.
                    int nIndex = 0;
                    foreach (ComboItem oItem in cb_BillingCountry.Items)
                    {
                        if (oItem.Value == Contact.BillingCountry.ToUpper())
                        {
                            cb_BillingCountry.SelectedIndex = nIndex;
                            break;
                        }
                        ++nIndex;
                    }

                }

                // Find and use Shipping Country - so that the correct country is selected in the UI.
                if (Contact.ShippingCountry != null)
                {
                    // Uses the same upper-case matching, against the shipping combo.
                    int nIndex = 0;
                    foreach (ComboItem oItem in cb_ShippingCountry.Items)
                    {
                        if (oItem.Value == Contact.ShippingCountry.ToUpper())
                        {
                            cb_ShippingCountry.SelectedIndex = nIndex;
                            break;
                        }
                        ++nIndex;
                    }

                }
                // Phone numbers
                ctl_GenPhone.SetNumber(_oContact.Phone);
                // _oContact is the same object that Contact returns, so these phones come from the
                // contact being edited.
                ctl_GenCellPhone.SetNumber(_oContact.Cell);
                ctl_BillingPhone.SetNumber(_oContact.BillingPhone);
                ctl_ShippingPhone.SetNumber(_oContact.ShippingPhone);
            }
        }
        
        

        public ContactInfo Contact
        {
            set { _oContact = value; }
            get { return _oContact; }
        }


        


        /// <summary>
        /// Trims the input and removes every hyphen, so " 4111-1111 " becomes "41111111".
        /// </summary>
        private string CleanInput(string sInput)
        {
            return (sInput.Trim().Replace("-", string.Empty));
        }

        

        /// <summary>
        /// ToString returns Text, so the combo shows the name. Value is what gets matched and
        /// posted.
        /// </summary>
        private class ComboItem
        {
            public string Text;
            public string Value;

            public ComboItem(string i_sText, string i_sValue)
            {
                Text = i_sText;
                Value = i_sValue;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// A plain data holder pairing a group name with a selected flag. It is nested here and is
        /// not the WPF control of the same name.
        /// </summary>
        public class GroupBox
        {
            public string Group { get; set; }
            public bool IsSelected { get; set; }

            public GroupBox()
            {
            }
        }

        /// <summary>
        /// Validation returns early with a message box at each failed check. Only a successful post
        /// sets DialogResult, which closes the window.
        /// </summary>
        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            /********* Mandatory Fields **********/
            if (tb_email.Text.Trim() == "")
            {
                MessageBox.Show("You must provide an email address");
                return;
            }

            // The DOB is optional and is validated only when something was entered.
            string sDob = tb_ShippiingDOB.Text.Trim();
            if (sDob != "" && NORMEMEX.Common.Helper.DateHelper.ValidateDOB(sDob) == false)
            {
                MessageBox.Show("The DOB provided is invalid. Please provide a DOB in the MM/DD/YYYY format.");
                return;
            }


            try
            {
                StringBuilder oXmlData = new StringBuilder();

                string sError = "";
                // The account ID is used only as the second argument to DataEncrypt below. sError
                // is not inspected.
                long nAccountID = ConnectionBOL.CRMGetAccountID(out sError);

                // Contact         
                oXmlData.AppendLine("<Contact>");
                oXmlData.AppendLine("<Email><![CDATA[" + tb_email.Text.Trim() + "]]></Email>");
                oXmlData.AppendLine("<FullName><![CDATA[" + tb_fname.Text.Trim() + " " + tb_lname.Text.Trim() + "]]></FullName>");
                oXmlData.AppendLine("<FirstName><![CDATA[" + tb_fname.Text.Trim() + "]]></FirstName>");
                oXmlData.AppendLine("<LastName><![CDATA[" + tb_lname.Text.Trim() + "]]></LastName>");
                oXmlData.AppendLine("<Phone><![CDATA[" + ctl_GenPhone.ToString() + "]]></Phone>");
                oXmlData.AppendLine("<CellPhone><![CDATA[" + ctl_GenCellPhone.ToString() + "]]></CellPhone>");
                oXmlData.AppendLine("<Address><![CDATA[" + tb_address.Text.Trim() + "]]></Address>");
                oXmlData.AppendLine("<City><![CDATA[" + tb_city.Text.Trim() + "]]></City>");
                oXmlData.AppendLine("<State><![CDATA[" + tb_state.Text.Trim() + "]]></State>");
                oXmlData.AppendLine("<ZIP><![CDATA[" + tb_zip.Text.Trim() + "]]></ZIP>");
                // The country code (ComboItem.Value) is posted, not the displayed name.
                oXmlData.AppendLine("<Country><![CDATA[" + ((ComboItem)cb_Country.SelectedItem).Value + "]]></Country>");

                string sCardType, sCardnumber, sCardExp, sDetectedCardType;


                // Card data is checked and sent only when a number was typed. Otherwise the three
                // card elements are sent empty, so the element set is the same in both cases.
                if (tb_card_number.Text.Trim() != "")
                {
                    sCardType = ((ComboItem)cb_cardtype.SelectedItem).Value;
                    sCardnumber = tb_card_number.Text.Trim();
                    // An expiry date is required whenever a card number is given.
                    if (cb_cardexp_month.SelectedItem == null || cb_carexp_year.SelectedItem == null)
                    {
                        MessageBox.Show("Please provide an credit card expiration date");
                        return;
                    }
                    // Builds "MM/YY", for example "07" and "29" give "07/29", which is the form
                    // edit mode splits back apart.
                    sCardExp = cb_cardexp_month.SelectedItem.ToString() + "/" + cb_carexp_year.SelectedItem.ToString();

                    // The number must pass the validity check before the type is detected.
                    if (NORMEMEX.Common.Helper.CreditCardHelper.IsCreditCardValid(sCardnumber, null) == false)
                    {
                        MessageBox.Show("The credit number is invalid. Please check the card again.");
                        return;
                    }

                    // Detect credit card type
                    sDetectedCardType = NORMEMEX.Common.Helper.CreditCardHelper.DetectCreditCardType(sCardnumber, null);
                    if (sDetectedCardType == null)
                    {
                        MessageBox.Show("The credit number is valid but we could not detect what type of card this is. Please check the card number again.");
                        return;
                    }

                    // The detected type overrides the dropdown. If the user picked "visa" but the
                    // number is detected as "amex", then "amex" is what gets encrypted and posted.
                    if (sDetectedCardType.ToLower() != sCardType.ToLower())
                    {
                        sCardType = sDetectedCardType;
                    }

                    // The number, expiry and type are each passed through DataEncrypt with the
                    // account ID before going into the XML.
                    oXmlData.AppendLine("<CardNumber><![CDATA[" + CreditCardHelper.DataEncrypt(sCardnumber, nAccountID) + "]]></CardNumber>");
                    oXmlData.AppendLine("<CardExpiration><![CDATA[" + CreditCardHelper.DataEncrypt(sCardExp, nAccountID) + "]]></CardExpiration>");
                    oXmlData.AppendLine("<CardType><![CDATA[" + CreditCardHelper.DataEncrypt(sCardType, nAccountID) + "]]></CardType>");
                }
                else
                {
                    oXmlData.AppendLine("<CardNumber><![CDATA[]]></CardNumber>");
                    oXmlData.AppendLine("<CardExpiration><![CDATA[]]></CardExpiration>");
                    oXmlData.AppendLine("<CardType><![CDATA[]]></CardType>");
                }

                oXmlData.AppendLine("<BillingFirstName><![CDATA[" + tb_billing_first.Text.Trim() + "]]></BillingFirstName>");
                oXmlData.AppendLine("<BillingMiddleName><![CDATA[" + tb_Billing_Middle.Text.Trim() + "]]></BillingMiddleName>");
                oXmlData.AppendLine("<BillingLastName><![CDATA[" + tb_billing_last.Text.Trim() + "]]></BillingLastName>");
                oXmlData.AppendLine("<BillingBusinessName><![CDATA[" + tb_Billing_BusName.Text.Trim() + "]]></BillingBusinessName>");
                oXmlData.AppendLine("<BillingAddress1><![CDATA[" + tb_billing_address1.Text.Trim() + "]]></BillingAddress1>");
                oXmlData.AppendLine("<BillingAddress2><![CDATA[" + tb_billing_address2.Text.Trim() + "]]></BillingAddress2>");
                oXmlData.AppendLine("<BillingCity><![CDATA[" + tb_billing_city.Text.Trim() + "]]></BillingCity>");
                oXmlData.AppendLine("<BillingZIPCode><![CDATA[" + tb_billing_zip.Text.Trim() + "]]></BillingZIPCode>");
                oXmlData.AppendLine("<BillingState><![CDATA["+ tb_billing_state.Text.Trim()   +"]]></BillingState>");
                oXmlData.AppendLine("<BillingCountry><![CDATA[" + ((ComboItem)cb_BillingCountry.SelectedItem).Value + "]]></BillingCountry>");
                oXmlData.AppendLine("<BillingPhone><![CDATA[" + ctl_BillingPhone.ToString() + "]]></BillingPhone>");


                // The DOB is posted as typed, trimmed. It was checked above only when non-empty.
                oXmlData.AppendLine("<ShippingBirthDate><![CDATA[" + tb_ShippiingDOB.Text.Trim() + "]]></ShippingBirthDate>");
                oXmlData.AppendLine("<ShippingFirstName><![CDATA[" + tb_shipping_first.Text.Trim() + "]]></ShippingFirstName>");
                oXmlData.AppendLine("<ShippingMiddleName><![CDATA[" + tb_Shipping_Middle.Text.Trim() + "]]></ShippingMiddleName>");
                oXmlData.AppendLine("<ShippingLastName><![CDATA[" + tb_shipping_last.Text.Trim() + "]]></ShippingLastName>");
                oXmlData.AppendLine("<ShippingBusinessName><![CDATA[" + tb_Shipping_BusName.Text.Trim() + "]]></ShippingBusinessName>");
                oXmlData.AppendLine("<ShippingAddress1><![CDATA[" + tb_shipping_address1.Text.Trim() + "]]></ShippingAddress1>");
                oXmlData.AppendLine("<ShippingAddress2><![CDATA[" + tb_shipping_address2.Text.Trim() + "]]></ShippingAddress2>");
                oXmlData.AppendLine("<ShippingCity><![CDATA[" + tb_shipping_city.Text.Trim() + "]]></ShippingCity>");
                oXmlData.AppendLine("<ShippingZIPCode><![CDATA[" + tb_shipping_zip.Text.Trim() + "]]></ShippingZIPCode>");
                oXmlData.AppendLine("<ShippingState><![CDATA["+ tb_shipping_state.Text.Trim()    +"]]></ShippingState>");
                oXmlData.AppendLine("<ShippingCountry><![CDATA[" + ((ComboItem)cb_ShippingCountry.SelectedItem).Value + "]]></ShippingCountry>");
                oXmlData.AppendLine("<ShippingPhone><![CDATA[" + ctl_ShippingPhone.ToString() + "]]></ShippingPhone>");
                oXmlData.AppendLine("<ShippingMethod><![CDATA[" + ((ComboItem)cb_ShippingMethod.SelectedItem).Value + "]]></ShippingMethod>");

                // A TextRange from ContentStart to ContentEnd yields the whole rich-text document
                // as plain text.
                string sNotes = new TextRange(rtb_ContactNotes.Document.ContentStart, rtb_ContactNotes.Document.ContentEnd).Text;
                oXmlData.AppendLine("<notes><![CDATA[" + sNotes + "]]></notes>");

                // The checked groups come back from the checklist control as one string and are
                // wrapped as-is.
                string sGroups = ctrlCheckList.GetCheckedValues();
                oXmlData.AppendLine("<Groups><![CDATA[" + sGroups + "]]></Groups>");

                oXmlData.AppendLine("</Contact>");
                // The single Contact element is wrapped in a ContactList root before posting.
                string sContent = "<ContactList>" + oXmlData.ToString() + "</ContactList>";
                
                    // The inner try separates upload exceptions from errors raised while building
                    // the XML, which the outer catch reports.
                    try
                    {
                        if (ConnectionBOL.CRMPostContact(sContent) == false)
                        {
                            MessageBox.Show("There was a problem adding this contact");
                        }
                        else
                        {
                            // On success Contact and DataContext are cleared before the window
                            // closes, so a caller reading Contact afterwards gets null.
                            Contact = null;
                            this.DataContext = null;
                            DialogResult = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: Cantact failed to upload. Message" + ex.Message);
                    }

            }
            catch (Exception oEx)
            {
                MessageBox.Show("Could not add user.\nReason: " + oEx.Message, "Information");
            }
        }

        /// <summary>
        /// Fills _oGroupList from the server. On any failure the list stays empty and the
        /// constructor skips filling the checklist.
        /// </summary>
        private void GetContactGroups()
        {
            try
            {
                string oResponse = ConnectionBOL.CRMGetContactGroupList();
                // The response is used only when it is non-empty and its success node reads
                // "true".
                if (oResponse != "" && XmlHelper.ExtractNodeValue(oResponse, "success", false) == "true")
                {
                    string sData = XmlHelper.ExtractNodeValue(oResponse, "data", false);
                    // Lines are split on CR and LF with empties dropped. Each line then loses
                    // surrounding spaces, tabs and commas. For example, "12,Friends," becomes
                    // "12,Friends", which gives key "Friends" and value "12". Lines without a
                    // comma are skipped, and the first entry for a repeated key wins.
                    string[] aGroups = sData.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var sLine in aGroups)
                    {
                        string sTrimmedLine = sLine.Trim(new char[] { ' ', '\r', '\n', '\t', ',' });
                        string[] aKeyVal = sTrimmedLine.Split(new char[] { ',' });
                        if (aKeyVal.Length > 1 && !_oGroupList.ContainsKey(aKeyVal[1]))
                        {
                            _oGroupList.Add(aKeyVal[1], aKeyVal[0]);
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                // The message is shown but the window still opens, with no groups.
                MessageBox.Show("Could not retrieve contact groups.\nReason: " + oEx.Message, "Information");
            }
        }

        private void cb_usegen_billing_Checked(object sender, RoutedEventArgs e)
        {
            tb_billing_first.Text = tb_fname.Text.Trim() ;
            tb_billing_last.Text =  tb_lname.Text.Trim() ;
            tb_billing_address1.Text = tb_address.Text.Trim();
            tb_billing_city.Text = tb_city.Text.Trim();
            cb_BillingCountry.SelectedIndex = cb_Country.SelectedIndex;
            tb_billing_state.Text = tb_state.Text.Trim();
            tb_billing_zip.Text = tb_zip.Text.Trim();
            ctl_BillingPhone.SetNumber(ctl_GenPhone.ToString());
        }

        private void cb_useBilling_Checked(object sender, RoutedEventArgs e)
        {
            tb_shipping_first.Text = tb_billing_first.Text.Trim() ;
            tb_Shipping_Middle.Text = tb_Billing_Middle.Text.Trim();
            tb_shipping_last.Text = tb_billing_last.Text.Trim() ;
            tb_Shipping_BusName.Text = tb_Billing_BusName.Text.Trim();
            tb_shipping_address1.Text = tb_billing_address1.Text.Trim();
            tb_shipping_address2.Text = tb_billing_address2.Text.Trim();
           
            tb_shipping_city.Text = tb_billing_city.Text.Trim();
            cb_ShippingCountry.SelectedIndex = cb_BillingCountry.SelectedIndex;
            tb_shipping_state.Text = tb_billing_state.Text.Trim();
            tb_shipping_zip.Text = tb_billing_zip.Text.Trim();
            ctl_ShippingPhone.SetNumber(ctl_BillingPhone.ToString());
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes the window without posting anything.
            DialogResult = false;
        }

        /// <summary>
        /// The type is re-detected on every text change. When detection returns null, the current
        /// selection is left as it is.
        /// </summary>
        private void tb_card_number_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sCardNumber = tb_card_number.Text.Trim();
            string sCardType = NORMEMEX.Common.Helper.CreditCardHelper.DetectCreditCardType(sCardNumber, null);

            if (sCardType != null)
            {
                // Lower-casing matches the lower-case ComboItem values, so a detected "Visa"
                // selects the "visa" item.
                sCardType = sCardType.ToLower();
                int nIndex = 0;
                foreach (ComboItem oItem in cb_cardtype.Items)
                {
                    if (oItem.Value == sCardType)
                    {
                        cb_cardtype.SelectedIndex = nIndex;
                        break;
                    }
                    ++nIndex;
                }

            }
        }
    }
}
