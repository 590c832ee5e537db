/*
 * Shows the CRM contact list 25 per page, filtered by group and email and sorted by a clicked
 * column header. Reload asks ConnectionBOL for a page, but the grid is rebuilt only when Session
 * raises ContactListChanged, from Session.Instance.ContactList on the UI dispatcher. Paging state
 * lives in _iCurrentPage and _iTotalAmountOfPage; a page count of 0 makes the next Reload ask for
 * a fresh count from page 1. Deletes run on a worker thread and report back through the
 * dispatcher. Add and edit open modal dialogs and refresh when these return true. Dispose detaches
 * from the session event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NORMEMEX.Common.Helper;
using System.Collections.ObjectModel;
using System.Threading;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionContactView.xaml
    /// </summary>
    public partial class UserControlSectionContactView : UserControl, ICustomUserControl
    {
        /// <summary>
        /// Bound list for the grid, rebuilt from the session list with one entry per email.
        /// </summary>
        ObservableCollection<ContactInfo> _oContactList = new ObservableCollection<ContactInfo>();
        /// <summary>
        /// Email to checkbox state. It is cleared and refilled with false on each rebuild, and
        /// updated by the row checkbox handlers.
        /// </summary>
        Dictionary<string, bool> _oCheckList = new Dictionary<string, bool>();
        /// <summary>
        /// Group name to group ID, filled from the server. Names feed the combo box and IDs go to
        /// the list request.
        /// </summary>
        public Dictionary<string, string> _oGroupList = new Dictionary<string, string>();
        private Thread _oDeleteThread;
        public int _iCurrentPage = 1;
        public bool _bHasSearched = false;
        public string _sSortBy = "id";
        public string _sSortDirection = "ASC";
        /// <summary>
        /// 0 means the page count is unknown, which makes Reload fetch the first page together with
        /// a count request.
        /// </summary>
        public int _iTotalAmountOfPage = 0;

        private delegate void NoArgDelegate();
        private delegate void OneArgDelegate(string i_sArg);



        public UserControlSectionContactView()
        {
            InitializeComponent();
            txt_SearchError.Text = "";
            txt_SearchError.Visibility = Visibility.Collapsed;
            Session.Instance.ContactListChanged += new EventHandler(Session_ContactListChanged);
            // ContactList is still empty at construction, so the groups are fetched here.
            if (this.ContactList.Count <= 0)
            {
                GetContactGroups();
            }
            // All is added first and selected. With no groups the combo stays empty, and Reload
            // treats the null selection as All.
            if (_oGroupList.Count > 0)
            {
                cb_groupList.Items.Add("All");
                cb_groupList.SelectedItem = "All";
                List<string> oGroupNameAry = new List<string>(_oGroupList.Keys);
                for (int i = 0; i < _oGroupList.Count; i++)
                {
                    cb_groupList.Items.Add(oGroupNameAry[i]);
                }
            }
        }

        public void Dispose()
        {
            // Delegate removal compares target and method, so a new EventHandler for the same
            // method detaches the one added in the constructor.
            Session.Instance.ContactListChanged -= new EventHandler(Session_ContactListChanged);
        }

        private void GetContactGroups()
        {
            try
            {
                string rsXml = ConnectionBOL.CRMGetContactGroupList();
                if (rsXml != "")
                {
                    string sSuccess = XmlHelper.ExtractNodeValue(rsXml, "success", false);
                    if (sSuccess == "true")
                    {
                        string sData = XmlHelper.ExtractNodeValue(rsXml, "data", false);
                        
                        // Each non-empty line of the data node is one group, as ID,name. Trace:
                        // "12,Customers," is trimmed to "12,Customers" and maps Customers to 12. A
                        // duplicate name or a line without a comma throws, and the catch below
                        // keeps the groups added so far.
                        string[] saGroupLines = sData.Split(new char[] { '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                        foreach(string sGroupLine in saGroupLines)
                        {
                            string sDataAreaToClean = sGroupLine.Trim(new char[] { ' ', '\r', '\n', '\t', ',' });
                            string[] saGroup = sDataAreaToClean.Split(new char[] { ',' });
                            _oGroupList.Add(saGroup[1], saGroup[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("UserControlContactView.GetContactGroups: got exception: " + ex.Message);
                MessageBox.Show("Was unable to fetch contact groups. Please contact help@helpdesk.example");
            }
        }

        private void Reload()
        {
            try
            {
                btn_PageLeft.IsEnabled = true;
                btn_PageRight.IsEnabled = true;

                // The combo shows names, but the request needs the ID, which is looked up in
                // _oGroupList.
                string sGroupID;
                if (cb_groupList.SelectedItem == null || cb_groupList.SelectedItem.ToString() == "All")
                    sGroupID = "All";
                else
                    sGroupID = _oGroupList[cb_groupList.SelectedItem.ToString()];
                string sEmail = tb_SearchEmail.Text.Trim();

                int iActual_List_Size = 25;
                int iErrorCode = 0;
                // With the count unknown, page one is requested with the fourth argument true, and
                // the returned number is kept as the page count. Otherwise the offset is (page -
                // 1) * 25, e.g. page 3 starts at 50.
                if(_iTotalAmountOfPage == 0)
                {
                    iErrorCode = ConnectionBOL.CRMGetDesktopContactList(0, iActual_List_Size, sGroupID, true, _sSortBy, _sSortDirection, sEmail);
                    _iTotalAmountOfPage = iErrorCode;
                }
                else
                {
                    iErrorCode = ConnectionBOL.CRMGetDesktopContactList(((_iCurrentPage - 1) * iActual_List_Size), iActual_List_Size, sGroupID, false, _sSortBy, _sSortDirection, sEmail);
                }

                if (_iTotalAmountOfPage > 0)
                    tb_CurrentPage.Text = "Page " + _iCurrentPage + " of " + _iTotalAmountOfPage;
                else
                    tb_CurrentPage.Text = "";

                // Both buttons are re-enabled above and switched off at the ends; a count of 0
                // also disables Right.
                if (_iCurrentPage == 1)
                    btn_PageLeft.IsEnabled = false;

                if (_iCurrentPage >= _iTotalAmountOfPage)
                    btn_PageRight.IsEnabled = false;
                // Restores the delete button after a delete has finished.
                btn_DeleteSelected.IsEnabled = true;
                btn_DeleteSelected.Content = "Delete";
                // The empty message appears only after a search button press, and it checks the
                // session list as it stands at this moment.
                if (Session.Instance.ContactList.Count <= 0)
                {
                    if (_bHasSearched)
                    {
                        txt_SearchError.Text = "There are no contacts in this group";
                        txt_SearchError.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txt_SearchError.Text = "";
                        txt_SearchError.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    txt_SearchError.Text = "";
                    txt_SearchError.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show("Could not refreash. Reason: " + e1.Message, "Information");
            }
        }

        public ObservableCollection<ContactInfo> ContactList
        {
            get { return _oContactList; }
        }

        private void Session_ContactListChanged(object sender, EventArgs e)
        {
            // The event may come from a non-UI thread, so the rebuild is queued on the list's
            // dispatcher.
            lv_ContactList.Dispatcher.BeginInvoke(new NoArgDelegate(UpdateContactList), null);
        }

        private void UpdateContactList()
        {
            // Locking the session list keeps it from changing during the copy, for any code that
            // locks the same object.
            lock (Session.Instance.ContactList)
            {
                _oContactList.Clear();
                _oCheckList.Clear();
                foreach (ContactInfo oContact in Session.Instance.ContactList)
                {
                    try
                    {
                        string sEmail = oContact.Email;
                        // Only the first contact per email is shown, so two entries with a@x give
                        // one row. A null email makes ContainsKey throw, and the error is reported
                        // for that contact.
                        if (!_oCheckList.ContainsKey(sEmail))
                        {
                            _oCheckList.Add(sEmail, false);
                            _oContactList.Add(oContact);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("There was an exception Please Contact help@helpdesk.example. Message: " + ex.Message);
                    }
                }
            }
        }

        private void cb_CheckBoxZone_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // The checkbox Tag carries the row's email; the indexer adds the key if it is missing.
            string sEmail = cb.Tag.ToString();
            _oCheckList[sEmail] = true;
        }

        private void cb_CheckBoxZone_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            string sEmail = cb.Tag.ToString();
            _oCheckList[sEmail] = false;
        }

        private void btn_DeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            // A delete that is still running is aborted before a new one starts.
            if (_oDeleteThread != null)
            {
                try
                {
                    _oDeleteThread.Abort();
                }
                catch { }
            }

            if (lv_ContactList.SelectedItems.Count > 0)
            {
                // The wait cursor and the disabled button last until the worker reports success or
                // error.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                btn_DeleteSelected.IsEnabled = false;
                btn_DeleteSelected.Content = "Deleting Please Wait";
                List<string> oEmailList = new List<string>();
                // Emails are read on the UI thread, so the worker gets only this list.
                for (int i = 0; i < lv_ContactList.SelectedItems.Count; i++)
                {
                    ContactInfo oContactInfo = (ContactInfo)lv_ContactList.SelectedItems[i];
                    oEmailList.Add(oContactInfo.Email);
                }

                if (oEmailList.Count > 0)
                {
                    _oDeleteThread = new Thread(DeleteContacts);
                    _oDeleteThread.Start(oEmailList);
                }

            }
            else
            {
                MessageBox.Show("Please select an item to delete.");
            }
        }

        /// <summary>
        /// Runs on the UI thread via the dispatcher. It restores the button and shows the exception
        /// message in the search error text.
        /// </summary>
        private void ReportDeleteThreadError(string i_sError)
        {
            btn_DeleteSelected.IsEnabled = true;
            btn_DeleteSelected.Content = "Delete";
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            txt_SearchError.Text = i_sError;
            txt_SearchError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clears the search and the page count so Reload starts at page 1 with a fresh count.
        /// Reload also sets the caption back to Delete.
        /// </summary>
        private void ReportDeleteThreadSuccess()
        {
            btn_DeleteSelected.IsEnabled = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            tb_SearchEmail.Clear();
            txt_SearchError.Text = "";
            txt_SearchError.Visibility = Visibility.Collapsed;
            _iCurrentPage = 1;
            _iTotalAmountOfPage = 0;
            Reload();	
        }

        private void DeleteContacts(object i_oList)
        {
            List<string> oList = (List<string>)i_oList;

            string[] saEmails = oList.ToArray();
            // Emails are sent as one comma-joined string, e.g. a@x and b@y become a@x,b@y.
            string sDeleteList = String.Join(",", saEmails);
            try
            {
                ConnectionBOL.CRMDeleteContact(sDeleteList);
                this.Dispatcher.BeginInvoke(new NoArgDelegate(ReportDeleteThreadSuccess), null);
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new OneArgDelegate(ReportDeleteThreadError), new object[] { ex.Message });
            }
        }

        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Reload();
        }

        private void btn_SearchGroup_Click(object sender, RoutedEventArgs e)
        {
            // A new search resets paging, so Reload requests a new page count.
            _iCurrentPage = 1;
            _iTotalAmountOfPage = 0;
            _bHasSearched = true;
            Reload();
        }

        private void tb_SearchEmail_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                // Enter in the email box acts like the search button. The handler ignores its
                // event args, so null is passed.
                btn_SearchGroup_Click(sender, null);
            }
        }

        /// <summary>
        /// Clears only the email box and the message; the list is unchanged until the next reload.
        /// </summary>
        public void btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            tb_SearchEmail.Clear();
            txt_SearchError.Text = "";
            txt_SearchError.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Removes hyphens and parentheses but keeps spaces, e.g. (555) 123-4567 becomes 555
        /// 1234567.
        /// </summary>
        private string CleanPhone(string i_sPhone)
        {
            string sCleaned = i_sPhone.Replace("-", "");
            sCleaned = sCleaned.Replace("(", "");
            sCleaned = sCleaned.Replace(")", "");
            return sCleaned;
        }

        private void btn_AddContact_Click(object sender, RoutedEventArgs e)
        {
            ContactInfo oContactInfo = new ContactInfo();
            WindowContactAdd frmAdd = new WindowContactAdd(oContactInfo, false);
            var result = frmAdd.ShowDialog();
            if (result == true)
            {
                btn_Refresh_Click(this, e);
            }

        }

        private void lv_ContactList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btn_EditSelected_Click(sender, e);
        }

        private void btn_EditSelected_Click(object sender, RoutedEventArgs e)
        {
            if (lv_ContactList.SelectedItems.Count > 0)
            {
                // The selection is copied first, so the loop does not read SelectedItems while
                // dialogs and refreshes run.
                object[] aSelected = new object[lv_ContactList.SelectedItems.Count];
                lv_ContactList.SelectedItems.CopyTo(aSelected, 0);
                for (int i = 0; i < aSelected.Length; i++)
                {
                    ContactInfo oContactInfo = (ContactInfo)aSelected[i];
                    // Phone fields are cleaned on the contact object itself before the dialog
                    // opens, so the cleaned values stay on it even if the dialog is cancelled.
                    oContactInfo.Phone = CleanPhone(oContactInfo.Phone);
                    oContactInfo.Cell = CleanPhone(oContactInfo.Cell);
                    oContactInfo.BillingPhone = CleanPhone(oContactInfo.BillingPhone);
                    oContactInfo.ShippingPhone = CleanPhone(oContactInfo.ShippingPhone);
                    WindowContactAdd frmEdit = new WindowContactAdd(oContactInfo, true);
    
                    // Each selected contact gets its own modal dialog in turn, and every accepted
                    // one triggers a refresh.
                    var result = frmEdit.ShowDialog();
                    if (result == true)
                    {
                        btn_Refresh_Click(this, e);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select an item to edit.");
            }
        }

        private void btn_PageLeft_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same limits as the button states set by Reload.
            if (_iCurrentPage == 1)
                return;

            _iCurrentPage--;
            Reload();
        }

        private void btn_PageRight_Click(object sender, RoutedEventArgs e)
        {
            if (_iCurrentPage >= _iTotalAmountOfPage)
                return;

            _iCurrentPage++;
            Reload();
        }

        private void Sort(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = (GridViewColumnHeader)sender;
            // Clicking the current sort column flips ASC/DESC, and a new column starts at ASC. The
            // header's Name is sent as the sort field, and paging restarts with a fresh count.
            if (_sSortBy == header.Name)
            {
                if (_sSortDirection == "ASC")
                    _sSortDirection = "DESC";
                else
                    _sSortDirection = "ASC";
            }
            else
                _sSortDirection = "ASC";
            _sSortBy = header.Name;
            _iCurrentPage = 1;
            _iTotalAmountOfPage = 0;
            Reload();
        }

        private void btn_ExportContact_Click(object sender, RoutedEventArgs e)
        {
            // Export and upload windows open modeless, and the list is not refreshed when they
            // close.
            UserControlSectionContactExport exportWindow = new UserControlSectionContactExport();
                exportWindow.Show();
        }

        private void btn_UploadContact_Click(object sender, RoutedEventArgs e)
        {
                UserControlSectionContactLoad loadWindow = new UserControlSectionContactLoad();
                loadWindow.Show();
        }
    }
}
