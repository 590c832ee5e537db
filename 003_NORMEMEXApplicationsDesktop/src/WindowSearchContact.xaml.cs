/*
 * A WPF dialog lets the user type a search string, asks ConnectionBOL.POSSearchContacts for
 * matching contacts and shows them in a list view bound to an observable collection. Picking a
 * contact stores it in Session.Instance.ContactToEdit and then closes the dialog with a true
 * result, which is how the choice reaches whoever opened it. ContactInfo is a serializable record
 * of contact, billing, shipping and payment strings whose setters turn null into an empty string.
 * ShoppingCart keeps a product list and a quantity dictionary keyed by product name, and AddItem
 * keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowSearchContact.xaml
    /// </summary>
    public partial class WindowSearchContact : Window
    {
        /// <summary>
        /// One collection instance serves every search: it is cleared and refilled rather than
        /// replaced, so the list view bound to it updates through its change notifications and
        /// never has to be pointed at a new object.
        /// </summary>
        private ObservableCollection<ContactInfo> _oContactList = new ObservableCollection<ContactInfo>();
        /// <summary>
        /// Returns the same instance as the field, so binding to this property and calling Clear on
        /// the field act on one list.
        /// </summary>
        public ObservableCollection<ContactInfo> ContactList
        {
            get { return _oContactList; }
        }

        public WindowSearchContact()
        {
            InitializeComponent();
            // Puts the caret in the search box so the user can type at once after the dialog
            // opens.
            tb_SearchString.Focus();
        }

#region button handlers

        /// <summary>
        /// Button event handlers --> Search btn 
        /// Description :   Logic for searching
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
            // The button and the Enter key both call SearchContact, so both follow one search
            // path.
            SearchContact();
        }

        /// <summary>
        /// Only tb_SearchString is read here. The email, name, phone and zip boxes are touched only
        /// by btn_clear_Click. Any exception inside the try block, including one thrown by the
        /// back-end call, ends up in a message box instead of escaping the handler.
        /// </summary>
        private void SearchContact()
        {
            try
            {
                string sSearchString = "";
                sSearchString = tb_SearchString.Text;

                // Text made only of spaces, such as "   ", trims to "" and is rejected. The return
                // happens before Clear, so the previous results stay on screen.
                if (sSearchString.Trim() == "")
                {
                    MessageBox.Show("Please enter a search string");
                    return;
                }

                // The string is passed untrimmed. If the call returns null, the foreach below
                // throws and the catch shows the message.
                List<ContactInfo> aoContactList = ConnectionBOL.POSSearchContacts(sSearchString);

                //first clear out the contact results list
                _oContactList.Clear();

                // Items are copied into the existing collection one by one. Each Add raises a
                // change notification that the list view picks up.
                foreach (ContactInfo oContact in aoContactList)
                {
                    _oContactList.Add(oContact);
                }

                // Assigned on every search, but it is always the same collection. Only the first
                // assignment changes what the view is bound to.
                lv_ContactList.ItemsSource = ContactList;

                // The count comes from the view's items, which mirror the collection. For example,
                // 3 results show "3 Contacts Found" in green, while an empty result shows the
                // fixed zero text in salmon.
                if (lv_ContactList.Items.Count > 0)
                {
                    txt_SearchResultCount.Foreground = Brushes.Green;
                    txt_SearchResultCount.Text = lv_ContactList.Items.Count + " Contacts Found";
                }
                else
                {
                    txt_SearchResultCount.Foreground = Brushes.Salmon;
                    txt_SearchResultCount.Text = "0 Contacts Found";
                }
            }
            catch (Exception ex)
            {
                // If the failure comes after Clear, the list may be empty or only partly filled.
                // If it comes before Clear, the previous results remain.
                MessageBox.Show("An error was encountered. Message:" + ex.Message);
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and the caller sees false. ContactToEdit is
            // not changed, so it keeps whatever value it had before.
            this.DialogResult = false;
        }

        private void btn_UseContact_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and casting null gives null. Any
            // other item is a ContactInfo because the view's source holds only those.
            ContactInfo oContact = (ContactInfo)lv_ContactList.SelectedItem;

            if (oContact != null)
            {
                // The chosen contact is handed back through the shared session singleton. It is
                // set before DialogResult so the value is already in place when the dialog closes
                // and the caller resumes.
                Session.Instance.ContactToEdit = oContact;

                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show("Please select a contact");
            }
        }

        /// <summary>
        /// Resets all six search boxes and the result list, but Session.Instance.ContactToEdit is
        /// left as it is.
        /// </summary>
        private void btn_clear_Click(object sender, RoutedEventArgs e)
        {
            //clear out the search strings
            tb_SearchString.Text = "";
            tb_SearchEmail.Text = "";
            tb_SearchFName.Text = "";
            tb_SearchLName.Text = "";
            tb_SearchPhone.Text = "";
            tb_SearchZip.Text = "";

            //clear out any matches in the cache
            _oContactList.Clear();
            // Only the text is emptied. The foreground colour from the last search stays until the
            // next search sets it again.
            txt_SearchResultCount.Text = "";
        }
#endregion

        /// <summary>
        /// Does the same thing as the Use Contact button. A double-click that does not land on a
        /// row still uses whatever row was selected before, and the message shows only when no row
        /// is selected at all.
        /// </summary>
        private void lv_ContactList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ContactInfo oContact = (ContactInfo)lv_ContactList.SelectedItem;

            if (oContact != null)
            {
                Session.Instance.ContactToEdit = oContact;

                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show("Please select a contact");
            }
        }

        /// <summary>
        /// In WPF, Key.Return and Key.Enter are the same enum value, so either test matches the
        /// Enter key. Every other key is ignored.
        /// </summary>
        private void tb_onEnter_KeyUp(object sender, KeyEventArgs e)
        {
            //trigger a search when user strikes the enter key
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                SearchContact();
            }
        }
    }

    /// <summary>
    /// Every backing field starts as "", and each setter except the read-only CCNumberLast4 maps
    /// null to "". Because of this, the getters hand back empty strings instead of null, and bound
    /// views and serializers see empty strings.
    /// </summary>
    [Serializable]
    public class ContactInfo
    {
        private string _sEmail = "";
        private string _sFullName = "";
        private string _sFirstName = "";
        private string _sLastName = "";
        private string _sPhone = "";
        private string _sCell = "";
        private string _sAddress = "";
        private string _sCity = "";
        private string _sState = "";
        private string _sZip = "";
        private string _sCountry = "";
        private string _sContactGroup = "";
        private string _sNotes = "";
        /// <summary>
        /// Backs DateJoined. The date is stored as free text, and nothing here parses or checks it.
        /// </summary>
        private string _sDataJoind = "";
        //billing
        private string _sBillingFirstName = "";
        private string _sBillingMiddleName = "";
        private string _sBillingLastName = "";
        private string _sBillingBusName = "";
        private string _sBillingAdd1 = "";
        private string _sBillingAdd2 = "";
        private string _sBillingCity = "";
        private string _sBillingZip = "";
        private string _sBillingState = "";
        private string _sBillingCountry = "";
        private string _sBillingPhone = "";

        //shipping
        private string _sShippingFirstName = "";
        private string _sShippingMiddleName = "";
        private string _sShippingLastName = "";
        private string _sShippingDOB = "";
        private string _sShippingBusName = "";
        private string _sShippingAdd1 = "";
        private string _sShippingAdd2 = "";
        private string _sShippingCity = "";
        private string _sShippingZip = "";
        private string _sShippingState = "";
        private string _sShippingCountry = "";
        private string _sShippingPhone = "";
        private string _sShippingMethod = "";

        //payment
        private string _sCCNumber = "";
        private string _sCCType = "";
        private string _sCCExpiration = "";

        public ContactInfo()
        {

        }

        public String Email
        {
            get { return _sEmail; }
            // The null-to-empty rule shown here is repeated in every settable property below. A
            // new property should follow it so that the class never returns null.
            set { _sEmail = (value == null) ? "" : value; }
        }

        public String FullName
        {
            get { return _sFullName; }
            set { _sFullName = (value == null) ? "" : value; }
        }

        public String FirstName
        {
            get { return _sFirstName; }
            set { _sFirstName = (value == null) ? "" : value; }
        }

        public String LastName
        {
            get { return _sLastName; }
            set { _sLastName = (value == null) ? "" : value; }
        }

        public String Phone
        {
            get { return _sPhone; }
            set { _sPhone = (value == null) ? "" : value; }
        }

        public String Cell
        {
            get { return _sCell; }
            set { _sCell = (value == null) ? "" : value; }
        }

        public String Address
        {
            get { return _sAddress; }
            set { _sAddress = (value == null) ? "" : value; }
        }

        public String City
        {
            get { return _sCity; }
            set { _sCity = (value == null) ? "" : value; }
        }

        public String State
        {
            get { return _sState; }
            set { _sState = (value == null) ? "" : value; }
        }

        public String Zip
        {
            get { return _sZip; }
            set { _sZip = (value == null) ? "" : value; }
        }

        public String Country
        {
            get { return _sCountry; }
            set { _sCountry = (value == null) ? "" : value; }
        }

        public String ContactGroup
        {
            get { return _sContactGroup; }
            set { _sContactGroup = (value == null) ? "" : value; }
        }

        public String Notes
        {
            get { return _sNotes; }
            set { _sNotes = (value == null) ? "" : value; }
        }

        /// <summary>
        /// Kept as a string, so any date format given is stored unchanged.
        /// </summary>
        public String DateJoined
        {
            get { return _sDataJoind; }
            set { _sDataJoind = (value == null) ? "" : value; }
        }

        public String BillingFirstName
        {
            get { return _sBillingFirstName; }
            set { _sBillingFirstName = (value == null) ? "" : value; }
        }

        public String BillingMiddleName
        {
            get { return _sBillingMiddleName; }
            set { _sBillingMiddleName = (value == null) ? "" : value; }
        }

        public String BillingLastName
        {
            get { return _sBillingLastName; }
            set { _sBillingLastName = (value == null) ? "" : value; }
        }

        public String BillingBusName
        {
            get { return _sBillingBusName; }
            set { _sBillingBusName = (value == null) ? "" : value; }
        }

        public String BillingAddress1
        {
            get { return _sBillingAdd1; }
            set { _sBillingAdd1 = (value == null) ? "" : value; }
        }

        public String BillingAddress2
        {
            get { return _sBillingAdd2; }
            set { _sBillingAdd2 = (value == null) ? "" : value; }
        }

        public String BillingCity
        {
            get { return _sBillingCity; }
            set { _sBillingCity = (value == null) ? "" : value; }
        }

        public String BillingZip
        {
            get { return _sBillingZip; }
            set { _sBillingZip = (value == null) ? "" : value; }
        }

        public String BillingState
        {
            get { return _sBillingState; }
            set { _sBillingState = (value == null) ? "" : value; }
        }

        public String BillingCountry
        {
            get { return _sBillingCountry; }
            set { _sBillingCountry = (value == null) ? "" : value; }
        }

        public String BillingPhone
        {
            get { return _sBillingPhone; }
            set { _sBillingPhone = (value == null) ? "" : value; }
        }

        public String ShippingFirstName
        {
            get { return _sShippingFirstName; }
            set { _sShippingFirstName = (value == null) ? "" : value; }
        }

        public String ShippingMiddleName
        {
            get { return _sShippingMiddleName; }
            set { _sShippingMiddleName = (value == null) ? "" : value; }
        }

        public String ShippingLastName
        {
            get { return _sShippingLastName; }
            set { _sShippingLastName = (value == null) ? "" : value; }
        }

        public String ShippingDOB
        {
            get { return _sShippingDOB; }
            set { _sShippingDOB = (value == null) ? "" : value; }
        }

        public String ShippingBusName
        {
            get { return _sShippingBusName; }
            set { _sShippingBusName = (value == null) ? "" : value; }
        }

        public String ShippingAddress1
        {
            get { return _sShippingAdd1; }
            set { _sShippingAdd1 = (value == null) ? "" : value; }
        }

        public String ShippingAddress2
        {
            get { return _sShippingAdd2; }
            set { _sShippingAdd2 = (value == null) ? "" : value; }
        }

        public String ShippingCity
        {
            get { return _sShippingCity; }
            set { _sShippingCity = (value == null) ? "" : value; }
        }

        public String ShippingZip
        {
            get { return _sShippingZip; }
            set { _sShippingZip = (value == null) ? "" : value; }
        }

        public String ShippingState
        {
            get { return _sShippingState; }
            set { _sShippingState = (value == null) ? "" : value; }
        }

        public String ShippingCountry
        {
            get { return _sShippingCountry; }
            set { _sShippingCountry = (value == null) ? "" : value; }
        }

        public String ShippingPhone
        {
            get { return _sShippingPhone; }
            set { _sShippingPhone = (value == null) ? "" : value; }
        }

        public String ShippingMethod
        {
            get { return _sShippingMethod; }
            set { _sShippingMethod = (value == null) ? "" : value; }
        }

        public String CCNumber
        {
            get { return _sCCNumber; }
            set { _sCCNumber = (value == null) ? "" : value; }
        }

        /// <summary>
        /// Computed on each read from the stored card number, and has no setter. For example,
        /// "12345678" gives "5678", while a value shorter than four characters, such as "123",
        /// gives "".
        /// </summary>
        public String CCNumberLast4
        {
            get 
            {
                if (_sCCNumber == null || _sCCNumber.Length < 4) { return ""; }

                return _sCCNumber.Substring(_sCCNumber.Length - 4);
            }
        }

        public String CCtype
        {
            get { return _sCCType; }
            set { _sCCType = (value == null) ? "" : value; }
        }

        public String CCExpiration
        {
            get { return _sCCExpiration; }
            set { _sCCExpiration = (value == null) ? "" : value; }
        }
    }

    /// <summary>
    /// The cart stores products and their quantities in two separate collections tied together by
    /// product name. It does not depend on the contact or search code above.
    /// </summary>
    [Serializable]
    public class ShoppingCart 
    {
        // The shopping cart should not be dependent on any other object. Its a self contained list that holds the products.
        // It holds a list of products and a list of quantities. The key in the dictionary is the product name.
        // To access the quantity of a specific product, you simply take the dictionary<string,int> object and write [key] where the
        // key is the product name. The returned int gives you the quantity.

        // Hold a list of all products and quantities
        private List<ProductInfo> _oProductList = new List<ProductInfo>();
        /// <summary>
        /// The key is ProductInfo.ProductName, and the value is the total quantity added for that
        /// name. The standard Dictionary comparer is ordinal and case-sensitive, so "Pen" and "pen"
        /// are separate entries.
        /// </summary>
        private Dictionary<string,int> _oQuantityList = new Dictionary<string,int>();
        // Hold the cart subtotal and grand total
        private int _iCartSubTotal; 
        private int _iCartGrandTotal;

        public ShoppingCart()
        {
        }

        public List<ProductInfo> ProductList
        {
            get { return _oProductList; }
            // Replacing either collection on its own can leave names in QuantityList with no
            // matching ProductInfo in ProductList, or the other way round. AddItem assumes the two
            // agree.
            set { _oProductList = value; }
        }

        public Dictionary<string, int> QuantityList
        {
            get { return _oQuantityList; }
            set { _oQuantityList = value; }
        }

        // Adds an item to the list.
        // If the product is in the list already, it adds the quantity to what is already there or creates a new entry if the product is not already in the list.
        public void AddItem(ProductInfo i_oProduct, int i_iQuantity)
        {
            // Suppose "Pen" is added with quantity 2: the dictionary gets Pen → 2 and the list
            // gets that ProductInfo. Adding "Pen" again with quantity 3 gives Pen → 5 and leaves
            // the list unchanged, so the second ProductInfo object is not stored. A null product
            // throws NullReferenceException, and a null ProductName makes the dictionary throw
            // ArgumentNullException.
            if (_oQuantityList.ContainsKey(i_oProduct.ProductName))
            {
                // The quantity is not checked, so zero or negative amounts are added as given and
                // can lower the total.
                _oQuantityList[i_oProduct.ProductName] = _oQuantityList[i_oProduct.ProductName] + i_iQuantity;
            }
            else
            {
                _oQuantityList.Add(i_oProduct.ProductName, i_iQuantity);
                _oProductList.Add(i_oProduct);
            }
            
        }

        public void ClearCart()
        {
        }

        public void CartSubTotal()
        {
        }

        public void CartTotal()
        {
        }
    }
}
