/*
 * Shows a window for entering a new contact or editing an existing one, and uploads what was
 * entered to the server as an XML contact list. The constructor first fills the lookup tables and
 * combo boxes: groups from the server, countries, shipping methods, card types and expiry dates.
 * Only after that, in edit mode, does it select the stored contact's values, because those
 * selections depend on the lookups already being there. Two pairs of dictionaries translate
 * between the names shown in the shipping combos and the short codes kept on the contact. The add
 * button reads every field, passes the card data through PaymentBOL.DataEncrypt, builds the XML
 * and uploads it, while two check-box handlers copy general details into billing and billing
 * details into shipping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using NORMEMEX.Common.BOL;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionContactAdd.xaml
    /// </summary>
    public partial class UserControlSectionContactAdd : Window
    {
        /// <summary>
        /// Contains a list of all possible groups which a contact can be assigned to.
        /// </summary>
        public ObservableCollection<GroupBox> CheckList
        {

            // Read-only view of the backing collection; callers can change its items but cannot
            // replace the collection.
            get
            {
                return _CheckList;
            }
        }

        /// <summary>
        /// Class with properties for all possible groups with, where the IsSelected
        /// property denotes whether a contact is assigned to the group.
        /// </summary>
        public class GroupBox
        {

            /// <summary>
            /// Gets or sets the name of the group.
            /// </summary>
            /// <value>The name of the group.</value>
            public string Group { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this is group assigned to a contact.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if this group is assigned to a contact; otherwise, <c>false</c>.
            /// </value>
            public bool IsSelected { get; set; }
        }

        /// <summary>
        /// Gets or sets the contact.
        /// </summary>
        /// <value>The contact.</value>
        public ContactInfo Contact
        {
            get
            {
                return _oContact;
            }
            set
            {
                _oContact = value;
            }
        }
        /// <summary>
        /// Maps the shipping country name shown in the combo to the code stored on the contact,
        /// such as "France" to "FR"; PopulateCountries fills it.
        /// </summary>
        private Dictionary<string, string> _oShippingCountries = new Dictionary<string, string>();
        /// <summary>
        /// Maps the shipping method name shown in the combo to its stored code, such as "Pickup" to
        /// "pickup"; btn_add_Click uses it when saving.
        /// </summary>
        private Dictionary<string, string> _oShippingMethodsKeys = new Dictionary<string, string>();
        /// <summary>
        /// Reverse of the method table, from stored code to shown name; the edit path uses it to
        /// preselect the method, so both tables must hold the same pairs.
        /// </summary>
        private Dictionary<string, string> _oShippingMethodValues = new Dictionary<string, string>();
        /// <summary>
        /// Group key to group value as read by GetContactGroups; the second comma-separated column
        /// of each server row becomes the key.
        /// </summary>
        public Dictionary<string, string> _oGroupList = new Dictionary<string, string>();

        private static string[] __oCardTypesBase = new string[] { "Visa", "Mastercard", "American Express", "Discovery" };

        /// <summary>
        /// Gets or sets the card types list.
        /// </summary>
        /// <value>The card type list.</value>
        public List<string> CardTypeList { get { return _oCardTypes; } set { _oCardTypes = value; } }
        /// <summary>
        /// Each window gets its own list copied from the static array, so assigning CardTypeList
        /// changes only this instance.
        /// </summary>
        private List<string> _oCardTypes = __oCardTypesBase.ToList<string>();

        /// <summary>
        /// List of countries.
        /// </summary>
        public List<string> _oCountryList = new List<string>();
        private ContactInfo _oContact = new ContactInfo();
        private ObservableCollection<GroupBox> _CheckList = new ObservableCollection<GroupBox>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlSectionContactAdd"/> class.
        /// </summary>
        /// <param name="i_oContact">The contact.</param>
        public UserControlSectionContactAdd(ContactInfo i_oContact, bool i_bIsEditing = false)
        {
            // Must run first, because every later step refers to controls created by the XAML.
            InitializeComponent();
            Title = "Add Contact";
            Contact = i_oContact;

            // The list starts empty on each new window, so the groups are requested from the
            // server here; when that fails, it stays empty and the check list is never filled.
            if (_oGroupList.Count <= 0)
            {
                GetContactGroups();
            }
            if (_oGroupList.Count > 0)
            {
                // Hands the check-list control a separate dictionary with the same pairs, so the
                // control does not hold this window's own instance.
                List<string> oKeys = new List<string>(_oGroupList.Keys);
                Dictionary<string, string> oGroupDict = new Dictionary<string, string>();
                foreach (string k in oKeys)
                {
                    oGroupDict.Add(k, _oGroupList[k]);
                }
                ctrlCheckList.SetList(oGroupDict);

            }
            if (_oCountryList.Count <= 0)
            {
                PopulateCountries();
            }
            // Fills both method dictionaries with the same four pairs in opposite directions; only
            // the names shown in the combo become its items.
            _oShippingMethodsKeys.Add("Default", "default");
            _oShippingMethodsKeys.Add("Pickup", "pickup");
            _oShippingMethodsKeys.Add("Ship FedEx", "fedex");
            _oShippingMethodsKeys.Add("Ship UPS", "ups");
            _oShippingMethodValues.Add("default", "Default");
            _oShippingMethodValues.Add("pickup", "Pickup");
            _oShippingMethodValues.Add("fedex", "Ship FedEx");
            _oShippingMethodValues.Add("ups", "Ship UPS");
            cb_ShippingMethod.ItemsSource = _oShippingMethodsKeys.Keys;
            cb_ShippingMethod.SelectedItem = "Default";
            cb_cardtype.ItemsSource = _oCardTypes;
            // Offers the current year and the eleven after it, as two-digit strings: Substring(2)
            // drops the first two digits of the four-digit year, in the same form as the year part
            // of a stored expiry.
            DateTime dtNow = DateTime.Now;
            for (int i = 0; i < 12; i++)
            {
                cb_carexp_year.Items.Add(dtNow.AddYears(i).Year.ToString().Substring(2));
            }
            string[] saMonths = new string[] { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            cb_cardexp_month.ItemsSource = saMonths;

            // Edit mode relies on every combo already having its items, so this block has to stay
            // at the end of the constructor.
            if (i_bIsEditing)
            {
                Title = "Edit Contact";
                btn_add.Content = "OK";
                // Makes the contact the binding source for the window's elements; in add mode no
                // data context is set here.
                this.DataContext = Contact;
                ctrlCheckList.SetCheckedValues(Contact.ContactGroup);
                cb_cardtype.SelectedItem = Contact.CCtype;
                try
                {
                    // A stored expiry of "07/29" gives month "07" and year "29". If there is no
                    // '/', reading index 1 throws and the exception is caught, so the expiry
                    // combos stay as they were.
                    string[] saMonthYear = Contact.CCExpiration.Split('/');
                    cb_cardexp_month.SelectedItem = saMonthYear[0];
                    cb_carexp_year.SelectedItem = saMonthYear[1];
                }
                catch (Exception) { }
                if (Contact.ShippingMethod != "")
                {
                    try
                    {
                        // Turns the stored code into its shown name, for example "pickup" into
                        // "Pickup"; an unknown code throws KeyNotFoundException, which is caught,
                        // so the combo keeps its default "Default".
                        cb_ShippingMethod.SelectedItem = _oShippingMethodValues[_oContact.ShippingMethod];
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reverse lookup by value: a stored "FR" is found as the value under "France", and
                // that name is selected. A code that is in no entry leaves the default "USA".
                if (Contact.ShippingCountry != "")
                {
                    foreach (string k in _oShippingCountries.Keys)
                    {
                        if (Contact.ShippingCountry == _oShippingCountries[k])
                        {
                            cb_ShippingCountry.SelectedItem = k;
                            break;
                        }
                    }
                }

                // The phone controls are not bound through the data context, so they are loaded
                // one by one from the contact's stored strings.
                ctl_GenPhone.SetNumber(_oContact.Phone);
                ctl_GenCellPhone.SetNumber(_oContact.Cell);
                ctl_BillingPhone.SetNumber(_oContact.BillingPhone);
                ctl_ShippingPhone.SetNumber(_oContact.ShippingPhone);
            }
        }

        /// <summary>
        /// Both general and billing country combos use the same list instance from
        /// ConnectionBOL.GetCountryList. The shipping combo shows only the names in
        /// _oShippingCountries, and the default selections are set once the items exist.
        /// </summary>
        private void PopulateCountries()
        {
            _oCountryList = ConnectionBOL.GetCountryList();
            cb_Country.ItemsSource = _oCountryList;
            cb_BillingCountry.ItemsSource = _oCountryList;
            _oShippingCountries.Add("USA", "US");
            _oShippingCountries.Add("France", "FR");
            cb_ShippingCountry.ItemsSource = _oShippingCountries.Keys;
            try
            {
                cb_Country.SelectedItem = "United States";
                cb_BillingCountry.SelectedItem = "United States";
                cb_ShippingCountry.SelectedItem = "USA";
            }
            catch(Exception)
            {
                MessageBox.Show("Error: Please contact support@contactdesk.example for help. Method: PopulateCountries", "Information");
            }
        }

        /// <summary>
        /// Trims the ends and removes every hyphen; for example " 555-0100 " becomes "5550100".
        /// </summary>
        private string CleanInput(string sInput)
        {
            return sInput.Trim().Replace("-",string.Empty);
        }

        private string BuildContactGroupValue()
        {
            StringBuilder oBuilder = new StringBuilder();
            return "";
        }

        /// <summary>
        /// Builds one Contact element and wraps it in a ContactList root before uploading. The
        /// outer catch covers errors while reading the form, and the inner one covers the upload.
        /// </summary>
        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every value is placed inside a CDATA section, so characters such as '&' or '<'
                // in user input go into the XML unescaped.
                StringBuilder oContactXmlBuilder = new StringBuilder();
                oContactXmlBuilder.AppendLine("<Contact>");
                oContactXmlBuilder.AppendLine("<Email><![CDATA[" + tb_email.Text + "]]></Email>");
                oContactXmlBuilder.AppendLine("<FullName><![CDATA[" + tb_fname.Text + " " + tb_lname.Text + "]]></FullName>");
                oContactXmlBuilder.AppendLine("<FirstName><![CDATA[" + tb_fname.Text + "]]></FirstName>");
                oContactXmlBuilder.AppendLine("<LastName><![CDATA[" + tb_lname.Text + "]]></LastName>");

                oContactXmlBuilder.AppendLine("<Phone><![CDATA[" + ctl_GenPhone.ToString() + "]]></Phone>");
                oContactXmlBuilder.AppendLine("<CellPhone><![CDATA[" + ctl_GenCellPhone.ToString() + "]]></CellPhone>");
                oContactXmlBuilder.AppendLine("<Address><![CDATA[" + tb_address.Text + "]]></Address>");
                oContactXmlBuilder.AppendLine("<City><![CDATA[" + tb_city.Text + "]]></City>");
                oContactXmlBuilder.AppendLine("<State><![CDATA[" + tb_state.Text + "]]></State>");
                oContactXmlBuilder.AppendLine("<ZIP><![CDATA[" + tb_zip.Text + "]]></ZIP>");
                // No null check here: when no country is selected this throws
                // NullReferenceException, the outer catch reports "Could not add user", and
                // nothing is sent. The same holds for the billing country, shipping country and
                // shipping method below.
                oContactXmlBuilder.AppendLine("<Country><![CDATA[" + cb_Country.SelectedItem.ToString() + "]]></Country>");

                // Card number, expiry and type are each passed to PaymentBOL.DataEncrypt together
                // with the session's account ID before they go into the XML; the other fields are
                // sent as typed.
                oContactXmlBuilder.AppendLine("<CardNo><![CDATA[" + NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(tb_card_number.Text, Session.Instance.AccountID) + "]]></CardNo>");
                // The expiry is sent only when both month and year are chosen, as "MM/YY" such as
                // "07/29", the same form the edit path splits on '/'. If either one is missing,
                // the element is left empty.
                oContactXmlBuilder.AppendLine("<CardExp><![CDATA["
                        + (cb_cardexp_month.SelectedItem == null || cb_carexp_year.SelectedItem == null ? ""
                            : NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(cb_cardexp_month.SelectedItem.ToString() + "/" + cb_carexp_year.SelectedItem.ToString(), Session.Instance.AccountID))
                        +"]]></CardExp>");
                oContactXmlBuilder.AppendLine("<CardType><![CDATA[" + (cb_cardtype.SelectedItem == null ? "" : NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(cb_cardtype.SelectedItem.ToString(), Session.Instance.AccountID)) + "]]></CardType>");

                oContactXmlBuilder.AppendLine("<BillingFirstName><![CDATA[" + tb_billing_first.Text + "]]></BillingFirstName>");
                oContactXmlBuilder.AppendLine("<BillingMiddleName><![CDATA[" + tb_Billing_Middle.Text + "]]></BillingMiddleName>");
                oContactXmlBuilder.AppendLine("<BillingLastName><![CDATA[" + tb_billing_last.Text + "]]></BillingLastName>");
                oContactXmlBuilder.AppendLine("<BillingBusinessName><![CDATA[" + tb_Billing_BusName.Text + "]]></BillingBusinessName>");
                oContactXmlBuilder.AppendLine("<BillingAddress1><![CDATA[" + tb_billing_address1.Text + "]]></BillingAddress1>");
                oContactXmlBuilder.AppendLine("<BillingAddress2><![CDATA[" + tb_billing_address2.Text + "]]></BillingAddress2>");
                oContactXmlBuilder.AppendLine("<BillingCity><![CDATA[" + tb_billing_city.Text + "]]></BillingCity>");
                oContactXmlBuilder.AppendLine("<BillingZIPcode><![CDATA[" + tb_billing_zip.Text + "]]></BillingZIPcode>");
                oContactXmlBuilder.AppendLine("<BillingState><![CDATA[" + tb_billing_state.Text + "]]></BillingState>");
                oContactXmlBuilder.AppendLine("<BillingCountry><![CDATA[" + cb_BillingCountry.SelectedItem.ToString() + "]]></BillingCountry>");
                oContactXmlBuilder.AppendLine("<BillingPhone><![CDATA[" + ctl_BillingPhone.ToString() + "]]></BillingPhone>");

                oContactXmlBuilder.AppendLine("<ShippingBirthDate><![CDATA[" + tb_ShippiingDOB.Text + "]]></ShippingBirthDate>");
                oContactXmlBuilder.AppendLine("<ShippingFirstName><![CDATA[" + tb_shipping_first.Text + "]]></ShippingFirstName>");
                oContactXmlBuilder.AppendLine("<ShippingMiddleName><![CDATA[" + tb_Shipping_Middle.Text + "]]></ShippingMiddleName>");
                oContactXmlBuilder.AppendLine("<ShippingLastName><![CDATA[" + tb_shipping_last.Text + "]]></ShippingLastName>");
                oContactXmlBuilder.AppendLine("<ShippingBusinessName><![CDATA[" + tb_Shipping_BusName.Text + "]]></ShippingBusinessName>");
                oContactXmlBuilder.AppendLine("<ShippingAddress1><![CDATA[" + tb_shipping_address1.Text + "]]></ShippingAddress1>");
                oContactXmlBuilder.AppendLine("<ShippingAddress2><![CDATA[" + tb_shipping_address2.Text + "]]></ShippingAddress2>");
                oContactXmlBuilder.AppendLine("<ShippingCity><![CDATA[" + tb_shipping_city.Text + "]]></ShippingCity>");
                oContactXmlBuilder.AppendLine("<ShippingZIPcode><![CDATA[" + tb_shipping_zip.Text + "]]></ShippingZIPcode>");
                oContactXmlBuilder.AppendLine("<ShippingState><![CDATA[" + tb_shipping_state.Text + "]]></ShippingState>");
                // Sends the country code and not the name shown, for example "France" becomes
                // "FR".
                oContactXmlBuilder.AppendLine("<ShippingCountry><![CDATA[" + _oShippingCountries[cb_ShippingCountry.SelectedItem.ToString()] + "]]></ShippingCountry>");
                oContactXmlBuilder.AppendLine("<ShippingPhone><![CDATA[" + ctl_ShippingPhone.ToString() + "]]></ShippingPhone>");
                // Sends the method code, for example "Ship UPS" becomes "ups".
                oContactXmlBuilder.AppendLine("<ShippingMethod><![CDATA[" + _oShippingMethodsKeys[cb_ShippingMethod.SelectedItem.ToString()] + "]]></ShippingMethod>");
                // The string of groups comes from the check-list control as it is; this method
                // does not build or change it.
                string sContactGroups = ctrlCheckList.GetCheckedValues();
                oContactXmlBuilder.AppendLine("<Groups><![CDATA[" + sContactGroups + "]]></Groups>");
                oContactXmlBuilder.AppendLine("</Contact>");
                string sContactList = "<ContactList>" + oContactXmlBuilder.ToString() + "</ContactList>";
                try
                {
                    ConnectionBOL.CRMinsertContact(sContactList);
                    MessageBox.Show("Contact Succesfully Added");
                    // On success the contact reference and the data context are cleared before
                    // closing. If the upload fails, the window stays open with all input kept, so
                    // the user can try again.
                    Contact = null;
                    this.DataContext = null;
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: Cantact failed to upload. Message" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show( "Could not add user.\nReason: " + ex.Message, "Information");
            }
        }

        /// <summary>
        /// Expects a response whose "success" node reads "true" and whose "data" node holds one
        /// "value,key" pair per line. An empty response or any other success value leaves the list
        /// unchanged.
        /// </summary>
        private void GetContactGroups()
        {
            try
            {
                string sDataResult = ConnectionBOL.CRMGetContactGroups();
                if (sDataResult != "")
                {
                    if (NORMEMEX.Common.Helper.XmlHelper.ExtractNodeValue(sDataResult, "success",false) == "true")
                    {
                        string sData = NORMEMEX.Common.Helper.XmlHelper.ExtractNodeValue(sDataResult, "data",false);
                        // Splitting on both '\r' and '\n' with empty entries removed handles both
                        // kinds of line ending and skips blank lines.
                        string[] aGroups = sData.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                        string[] aKeyVal;
                        foreach (string sRow in aGroups)
                        {
                            // Trims stray spaces, tabs, line breaks and commas at the ends before
                            // splitting, so a row like "12,Friends," gives ["12", "Friends"] and
                            // adds key "Friends" with value "12".
                            aKeyVal = sRow.Trim(new char[] {' ', '\r', '\n', '\t', ',' }).Split(',');
                            // A row without a comma throws IndexOutOfRangeException, and a
                            // repeated key throws ArgumentException. Either one ends the loop in
                            // the catch below and keeps the groups already added.
                            _oGroupList.Add(aKeyVal[1], aKeyVal[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show( "Could not retrieve contact groups.\nReason: " + ex.Message, "Information");
            }
        }

        /// <summary>
        /// Copies the general details into the billing fields. Middle name, business name and the
        /// second address line have no general field and are left as they are. The phone is copied
        /// as its string form and loaded back through SetNumber.
        /// </summary>
        private void cb_usegen_billing_Checked(object sender, RoutedEventArgs e)
        {
            tb_billing_first.Text = tb_fname.Text;
            tb_billing_last.Text = tb_lname.Text;
            tb_billing_address1.Text = tb_address.Text;
            tb_billing_city.Text = tb_city.Text;
            cb_BillingCountry.SelectedItem = cb_Country.SelectedItem;
            tb_billing_state.Text = tb_state.Text;
            tb_billing_zip.Text = tb_zip.Text;
            ctl_BillingPhone.SetNumber(ctl_GenPhone.ToString());
        }

        /// <summary>
        /// Copies the billing details into the shipping fields. The country is not copied, because
        /// the shipping combo offers its own short list of names instead of the full country list.
        /// </summary>
        private void cb_useBilling_Checked(object sender, RoutedEventArgs e)
        {
            tb_shipping_first.Text = tb_billing_first.Text;
            tb_Shipping_Middle.Text = tb_Billing_Middle.Text;
            tb_shipping_last.Text = tb_billing_last.Text;
            tb_Shipping_BusName.Text = tb_Billing_BusName.Text;
            tb_shipping_address1.Text = tb_billing_address1.Text;
            tb_shipping_address2.Text = tb_billing_address2.Text;
            tb_shipping_city.Text = tb_billing_city.Text;
            tb_shipping_state.Text = tb_billing_state.Text;
            tb_shipping_zip.Text = tb_billing_zip.Text;
            ctl_ShippingPhone.SetNumber(ctl_BillingPhone.ToString());
        }

        /// <summary>
        /// Closes without saving; nothing entered in the window is sent.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
