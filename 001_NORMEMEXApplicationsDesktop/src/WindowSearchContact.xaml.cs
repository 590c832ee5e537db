/*
 * Searches contacts through the connection layer using the text of the main search box. A search
 * starts from the Search button or from Enter in any box, and the results are copied into an
 * observable collection bound to the list. Choosing a contact by button or double-click stores it
 * in the shared session as the contact to edit and closes with true; Cancel closes with false.
 * Clear empties the result collection, the count and every search box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowSearchContact.xaml
    /// </summary>
    public partial class WindowSearchContact : Window
    {

        public ObservableCollection<ContactInfo> ContactList
        {
            get { return _oContactList; }
        }

        private ObservableCollection<ContactInfo> _oContactList = new ObservableCollection<ContactInfo>();

        public WindowSearchContact()
        {
            InitializeComponent();
            tb_SearchString.Focus();
        }

        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
            SearchContact();          
        }

        private void SearchContact()
        {
            try
            {
                string sSearchString = "";
                sSearchString = tb_SearchString.Text;

                // Whitespace-only input is rejected before any request is made.
                if (sSearchString.Trim() == "")
                {
                    MessageBox.Show("Please enter a search string");
                }
                else
                {
                    List<ContactInfo> oResults = ConnectionBOL.POSSearchContacts(sSearchString);

                    // The bound collection is refilled in place, so the list view updates through
                    // its collection-change notifications.
                    _oContactList.Clear();
                    foreach (ContactInfo oContact in oResults)
                    {
                        _oContactList.Add(oContact);
                    }

                    lv_ContactList.ItemsSource = ContactList;

                    // For example, 3 results show "3 Contacts Found" in green, and none shows
                    // salmon text.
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
            }
            catch (Exception ex)
            {
                // Any failure from the request or from refilling the list is shown as a message,
                // and the dialog stays open.
                MessageBox.Show("An error was encountered. Message:" + ex.Message);
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btn_UseContact_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, so the cast gives null and the prompt
            // is shown instead of closing.
            ContactInfo oContactInfo = (ContactInfo)lv_ContactList.SelectedItem;

            if (oContactInfo != null)
            {
                Session.Instance.ContactToEdit = oContactInfo;
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("Please select a contact");
            }
        }

        private void btn_clear_Click(object sender, RoutedEventArgs e)
        {
            tb_SearchString.Text = "";
            tb_SearchEmail.Text = "";
            tb_SearchFName.Text = "";
            tb_SearchLName.Text = "";
            tb_SearchPhone.Text = "";
            tb_SearchZip.Text = "";

            // Empties the bound list and the result count text.
            _oContactList.Clear();
            txt_SearchResultCount.Text = "";
        }

        private void lv_ContactList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Behaves like Use Contact; a double-click with no selection shows the prompt.
            ContactInfo oContactInfo = (ContactInfo)lv_ContactList.SelectedItem;

            if (oContactInfo != null)
            {
                Session.Instance.ContactToEdit = oContactInfo;
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("Please select a contact");
            }
        }

        private void tb_onEnter_KeyUp(object sender, KeyEventArgs e)
        {
            // In WPF, Enter and Return are the same Key value, so both tests match the same key.
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == System.Windows.Input.Key.Return)
            {
                SearchContact();
            }
        }
    }
}
