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
        private Dictionary<string, string> _oShippingCountries = new Dictionary<string, string>();
        private Dictionary<string, string> _oShippingMethodsKeys = new Dictionary<string, string>();
        private Dictionary<string, string> _oShippingMethodValues = new Dictionary<string, string>();
        public Dictionary<string, string> _oGroupList = new Dictionary<string, string>();

        private static string[] __oCardTypesBase = new string[] { "Visa", "Mastercard", "American Express", "Discovery" };

        /// <summary>
        /// Gets or sets the card types list.
        /// </summary>
        /// <value>The card type list.</value>
        public List<string> CardTypeList { get { return _oCardTypes; } set { _oCardTypes = value; } }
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
            InitializeComponent();
            Title = "Add Contact";
            Contact = i_oContact;

            if (_oGroupList.Count <= 0)
            {
                GetContactGroups();
            }
            if (_oGroupList.Count > 0)
            {
                List<string> _Keys = new List<string>(_oGroupList.Keys);
                Dictionary<string, string> oGroupDict = new Dictionary<string, string>();
                foreach (string k in _Keys)
                {
                    oGroupDict.Add(k, _oGroupList[k]);
                }
                ctrlCheckList.SetList(oGroupDict);

            }
            if (_oCountryList.Count <= 0)
            {
                PopulateCountries();
            }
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
            DateTime _oNow = DateTime.Now;
            for (int i = 0; i < 12; i++)
            {
                cb_carexp_year.Items.Add(_oNow.AddYears(i).Year.ToString().Substring(2));
            }
            string[] _oMonths = new string[] { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            cb_cardexp_month.ItemsSource = _oMonths;

            if (i_bIsEditing)
            {
                Title = "Edit Contact";
                btn_add.Content = "OK";
                this.DataContext = Contact;
                ctrlCheckList.SetCheckedValues(Contact.ContactGroup);
                cb_cardtype.SelectedItem = Contact.CCtype;
                try
                {
                    string[] _MonthYear = Contact.CCExpiration.Split('/');
                    cb_cardexp_month.SelectedItem = _MonthYear[0];
                    cb_carexp_year.SelectedItem = _MonthYear[1];
                }
                catch (Exception) { }
                if (Contact.ShippingMethod != "")
                {
                    try
                    {
                        cb_ShippingMethod.SelectedItem = _oShippingMethodValues[_oContact.ShippingMethod];
                    }
                    catch (Exception)
                    {
                    }
                }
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

                ctl_GenPhone.SetNumber(_oContact.Phone);
                ctl_GenCellPhone.SetNumber(_oContact.Cell);
                ctl_BillingPhone.SetNumber(_oContact.BillingPhone);
                ctl_ShippingPhone.SetNumber(_oContact.ShippingPhone);
            }
        }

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

        private string CleanInput(string sInput)
        {
            return sInput.Trim().Replace("-",string.Empty);
        }

        private string BuildContactGroupValue()
        {
            StringBuilder _oBuilder = new StringBuilder();
            return "";
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder _oContactXmlBuilder = new StringBuilder();
                _oContactXmlBuilder.AppendLine("<Contact>");
                _oContactXmlBuilder.AppendLine("<Email><![CDATA[" + tb_email.Text + "]]></Email>");
                _oContactXmlBuilder.AppendLine("<FullName><![CDATA[" + tb_fname.Text + " " + tb_lname.Text + "]]></FullName>");
                _oContactXmlBuilder.AppendLine("<FirstName><![CDATA[" + tb_fname.Text + "]]></FirstName>");
                _oContactXmlBuilder.AppendLine("<LastName><![CDATA[" + tb_lname.Text + "]]></LastName>");

                _oContactXmlBuilder.AppendLine("<Phone><![CDATA[" + ctl_GenPhone.ToString() + "]]></Phone>");
                _oContactXmlBuilder.AppendLine("<CellPhone><![CDATA[" + ctl_GenCellPhone.ToString() + "]]></CellPhone>");
                _oContactXmlBuilder.AppendLine("<Address><![CDATA[" + tb_address.Text + "]]></Address>");
                _oContactXmlBuilder.AppendLine("<City><![CDATA[" + tb_city.Text + "]]></City>");
                _oContactXmlBuilder.AppendLine("<State><![CDATA[" + tb_state.Text + "]]></State>");
                _oContactXmlBuilder.AppendLine("<ZIP><![CDATA[" + tb_zip.Text + "]]></ZIP>");
                _oContactXmlBuilder.AppendLine("<Country><![CDATA[" + cb_Country.SelectedItem.ToString() + "]]></Country>");

                _oContactXmlBuilder.AppendLine("<CardNo><![CDATA[" + NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(tb_card_number.Text, Session.Instance.AccountID) + "]]></CardNo>");
                _oContactXmlBuilder.AppendLine("<CardExp><![CDATA["
                        + (cb_cardexp_month.SelectedItem == null || cb_carexp_year.SelectedItem == null ? ""
                            : NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(cb_cardexp_month.SelectedItem.ToString() + "/" + cb_carexp_year.SelectedItem.ToString(), Session.Instance.AccountID))
                        +"]]></CardExp>");
                _oContactXmlBuilder.AppendLine("<CardType><![CDATA[" + (cb_cardtype.SelectedItem == null ? "" : NORMEMEX.Common.BOL.PaymentBOL.DataEncrypt(cb_cardtype.SelectedItem.ToString(), Session.Instance.AccountID)) + "]]></CardType>");

                _oContactXmlBuilder.AppendLine("<BillingFirstName><![CDATA[" + tb_billing_first.Text + "]]></BillingFirstName>");
                _oContactXmlBuilder.AppendLine("<BillingMiddleName><![CDATA[" + tb_Billing_Middle.Text + "]]></BillingMiddleName>");
                _oContactXmlBuilder.AppendLine("<BillingLastName><![CDATA[" + tb_billing_last.Text + "]]></BillingLastName>");
                _oContactXmlBuilder.AppendLine("<BillingBusinessName><![CDATA[" + tb_Billing_BusName.Text + "]]></BillingBusinessName>");
                _oContactXmlBuilder.AppendLine("<BillingAddress1><![CDATA[" + tb_billing_address1.Text + "]]></BillingAddress1>");
                _oContactXmlBuilder.AppendLine("<BillingAddress2><![CDATA[" + tb_billing_address2.Text + "]]></BillingAddress2>");
                _oContactXmlBuilder.AppendLine("<BillingCity><![CDATA[" + tb_billing_city.Text + "]]></BillingCity>");
                _oContactXmlBuilder.AppendLine("<BillingZIPcode><![CDATA[" + tb_billing_zip.Text + "]]></BillingZIPcode>");
                _oContactXmlBuilder.AppendLine("<BillingState><![CDATA[" + tb_billing_state.Text + "]]></BillingState>");
                _oContactXmlBuilder.AppendLine("<BillingCountry><![CDATA[" + cb_BillingCountry.SelectedItem.ToString() + "]]></BillingCountry>");
                _oContactXmlBuilder.AppendLine("<BillingPhone><![CDATA[" + ctl_BillingPhone.ToString() + "]]></BillingPhone>");

                _oContactXmlBuilder.AppendLine("<ShippingBirthDate><![CDATA[" + tb_ShippiingDOB.Text + "]]></ShippingBirthDate>");
                _oContactXmlBuilder.AppendLine("<ShippingFirstName><![CDATA[" + tb_shipping_first.Text + "]]></ShippingFirstName>");
                _oContactXmlBuilder.AppendLine("<ShippingMiddleName><![CDATA[" + tb_Shipping_Middle.Text + "]]></ShippingMiddleName>");
                _oContactXmlBuilder.AppendLine("<ShippingLastName><![CDATA[" + tb_shipping_last.Text + "]]></ShippingLastName>");
                _oContactXmlBuilder.AppendLine("<ShippingBusinessName><![CDATA[" + tb_Shipping_BusName.Text + "]]></ShippingBusinessName>");
                _oContactXmlBuilder.AppendLine("<ShippingAddress1><![CDATA[" + tb_shipping_address1.Text + "]]></ShippingAddress1>");
                _oContactXmlBuilder.AppendLine("<ShippingAddress2><![CDATA[" + tb_shipping_address2.Text + "]]></ShippingAddress2>");
                _oContactXmlBuilder.AppendLine("<ShippingCity><![CDATA[" + tb_shipping_city.Text + "]]></ShippingCity>");
                _oContactXmlBuilder.AppendLine("<ShippingZIPcode><![CDATA[" + tb_shipping_zip.Text + "]]></ShippingZIPcode>");
                _oContactXmlBuilder.AppendLine("<ShippingState><![CDATA[" + tb_shipping_state.Text + "]]></ShippingState>");
                _oContactXmlBuilder.AppendLine("<ShippingCountry><![CDATA[" + _oShippingCountries[cb_ShippingCountry.SelectedItem.ToString()] + "]]></ShippingCountry>");
                _oContactXmlBuilder.AppendLine("<ShippingPhone><![CDATA[" + ctl_ShippingPhone.ToString() + "]]></ShippingPhone>");
                _oContactXmlBuilder.AppendLine("<ShippingMethod><![CDATA[" + _oShippingMethodsKeys[cb_ShippingMethod.SelectedItem.ToString()] + "]]></ShippingMethod>");
                string _sContactGroups = ctrlCheckList.GetCheckedValues();
                _oContactXmlBuilder.AppendLine("<Groups><![CDATA[" + _sContactGroups + "]]></Groups>");
                _oContactXmlBuilder.AppendLine("</Contact>");
                string _sContactList = "<ContactList>" + _oContactXmlBuilder.ToString() + "</ContactList>";
                try
                {
                    ConnectionBOL.CRMinsertContact(_sContactList);
                    MessageBox.Show("Contact Succesfully Added");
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

        private void GetContactGroups()
        {
            try
            {
                string _sDataResult = ConnectionBOL.CRMGetContactGroups();
                if (_sDataResult != "")
                {
                    if (NORMEMEX.Common.Helper.XmlHelper.ExtractNodeValue(_sDataResult, "success",false) == "true")
                    {
                        string _Data = NORMEMEX.Common.Helper.XmlHelper.ExtractNodeValue(_sDataResult, "data",false);
                        string[] aGroups = _Data.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                        string[] aKeyVal;
                        foreach (string _row in aGroups)
                        {
                            aKeyVal = _row.Trim(new char[] {' ', '\r', '\n', '\t', ',' }).Split(',');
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

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
