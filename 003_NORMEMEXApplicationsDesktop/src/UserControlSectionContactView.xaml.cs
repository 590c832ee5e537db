/*
 * Shows a page of customer contacts and lets the user filter by group and email, sort by column,
 * page, add, edit and delete. Groups are fetched once in the constructor into _oGroupList, keyed
 * by display name. Reload calls ConnectionBOL.CRMGetDesktopContactList with the page offset, sort
 * and filter fields. The bound ContactList is filled only by UpdateContactList, which the
 * session's ContactListChanged event queues on the UI thread. Deletes run on a background thread
 * and report back through the Dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using NORMEMEX.Common.Helper;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace NORMEMEX.Applications.Desktop
{
    public partial class UserControlSectionContactView : UserControl, ICustomUserControl
    {
        /// <summary>
        /// At most one delete runs at a time: a new delete click aborts the previous thread before
        /// starting another.
        /// </summary>
        private Thread _oDeleteThread;
        private delegate void NoArgDelegate();
        private delegate void OneArgDelegate(string i_sArg);

        private ObservableCollection<ContactInfo> _oContactList = new ObservableCollection<ContactInfo>();
		/// <summary>
		/// Keyed by email. Each key is reset to false whenever the list is rebuilt, and the check
		/// box handlers set it through each box's Tag.
		/// </summary>
		private Dictionary<string, bool> _oCheckList = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a group's display name to its id. The names fill cb_groupList, and Reload looks up
        /// the selected name to get the id it sends.
        /// </summary>
        public Dictionary<string, string> _oGroupList		= new Dictionary<string, string>();
        public bool _bHasSearched                           = false;
        /// <summary>
        /// Page numbers start at 1. _iTotalAmountOfPage holds the page count from the first Reload after a search,
        /// sort or delete, and 0 means it has not been fetched yet.
        /// </summary>
        public int _iCurrentPage							= 1;
        public int _iTotalAmountOfPage                      = 0;
        /// <summary>
        /// _sSortBy holds the header Name of the sort column ("id" before any click), and
        /// _sSortDirection is "ASC" or "DESC". Both are passed straight to
        /// CRMGetDesktopContactList.
        /// </summary>
        public string _sSortBy                              = "id";
        public string _sSortDirection                       = "ASC";

        public UserControlSectionContactView()
        {
            InitializeComponent();

            txt_SearchError.Text                            = "";
            txt_SearchError.Visibility                      = Visibility.Collapsed;
            
            // event handler
            Session.Instance.ContactListChanged += new EventHandler(Session_ContactListChanged);

            // get the list
            if (ContactList.Count <= 0)
            {
                // The list is still empty during construction, so every new view fetches the
                // groups.
                GetContactGroups();
            }

            // Fill in the group list dropdowner and stuff 
            if (_oGroupList.Count > 0)
            {
                // "All" comes first and is selected, and the group names follow. With no groups
                // the combo stays empty, and Reload then asks for all groups.
                this.cb_groupList.Items.Add("All");
                this.cb_groupList.SelectedItem = "All";
                int count = 0;

                List<string> oGroupNames = new List<string>(_oGroupList.Keys);
                for (count = 0; count < _oGroupList.Count; count++)
                {
                    this.cb_groupList.Items.Add(oGroupNames[count]);
                }
            }
        }

        public void Dispose()
        {
            // The session outlives this view, so its handler is taken off when the view is dropped.
            Session.Instance.ContactListChanged -= new EventHandler(Session_ContactListChanged);
        }

		private void GetContactGroups()
		{
			try
			{
				// open any groups
				string sGroups = ConnectionBOL.CRMGetContactGroupList();
				// A reply is used only when it is non-empty and its success node reads "true";
				// otherwise _oGroupList stays empty.
				if (sGroups != "" && XmlHelper.ExtractNodeValue(sGroups, "success", false) == "true")
				{
					// get the groups from the xml string
					string sGroupList = XmlHelper.ExtractNodeValue(sGroups, "data", false);
					
                    string[] szGroups = sGroupList.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach(string szGroup in szGroups)
                    {
                        // A line "7,VIP," trims to "7,VIP" and adds key "VIP" with value "7". A
                        // line without a comma, or a repeated name, throws, and the catch below
                        // then skips all remaining lines.
                        string group    = szGroup.Trim(new char[] { ' ', '\r', '\n', '\t', ',' } );
                        string[] keyPair= group.Split( new char[] { ','} );
                        _oGroupList.Add(keyPair[1], keyPair[0]);    // <--- Names are in the right order groupname, groupid
                    }
				}
			}
			catch (Exception e)
			{
				LogHelper.Error("UserControlContactView.GetContactGroups: got exception: " + e.Message);
				MessageBox.Show("Was unable to fetch contact groups. Please contact help@helpdesk.example");
			}
		}

        private void Reload()
        {
            try
            {
                // Both page buttons are re-enabled first and then disabled at the first and last
                // page, so they match the current page after every reload.
                btn_PageLeft.IsEnabled = true;
                btn_PageRight.IsEnabled = true;
                
                string szGroup = "";
                
                // Page Selections
                if (cb_groupList.SelectedItem == null || cb_groupList.SelectedItem.ToString() == "All")
                {
                    szGroup = "All";
                }
                else
                {
                    szGroup = _oGroupList[cb_groupList.SelectedItem.ToString()];
                }

                string szEmail = tb_SearchEmail.Text.Trim();

                // Number of ROWS
                int iLimit = 25;
                
                // Only while the count is 0 does Reload call with the true argument and keep the
                // returned value as the page count; a search, sort or delete sets it back to 0. After
                // that each call passes an offset instead: page 3 with 25 rows gives offset 50,
                // rows 51 to 75.
                if (_iTotalAmountOfPage == 0)
                {
                    _iTotalAmountOfPage = ConnectionBOL.CRMGetDesktopContactList(0, iLimit, szGroup, true, _sSortBy, _sSortDirection, szEmail);
                }
                else
                {
                    ConnectionBOL.CRMGetDesktopContactList((_iCurrentPage-1) * iLimit, iLimit, szGroup, false, _sSortBy, _sSortDirection, szEmail);    // show the next 25 rows for page ...
                }

                // The page label shows a page count above zero, and is emptied when no page came back.
                if(_iTotalAmountOfPage > 0)
                {
                    tb_CurrentPage.Text = "Page " + _iCurrentPage + " of " + _iTotalAmountOfPage;
                }
                else
                {
                    tb_CurrentPage.Text = "";
                }

                // block pagination
                if(_iCurrentPage == 1)
                {
                    btn_PageLeft.IsEnabled = false;
                }

                if(_iCurrentPage >= _iTotalAmountOfPage)
                {
                    btn_PageRight.IsEnabled = false;
                }

                // set the delete selected button
                this.btn_DeleteSelected.IsEnabled = true;
                this.btn_DeleteSelected.Content = "Delete";
                
                // if nothing is found and search has been clicked; the session list is read because
                // the bound list is refilled only after Reload returns
                if (Session.Instance.ContactList.Count <= 0)
                {
                    // An empty list shows the no-contacts message only when _bHasSearched is true.
                    // Otherwise, as when rows exist, the message is hidden.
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
                else // hide the error message
                {
                    txt_SearchError.Text = "";
                    txt_SearchError.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Could not refreash. Reason: " + e.Message, "Information");
            }
        }
        
        #region EVENT HANDLERS
        public ObservableCollection<ContactInfo> ContactList
        {
			get { return _oContactList; }
        }

        private void Session_ContactListChanged(object sender, EventArgs e)
        {
			// BeginInvoke queues the refill on the list view's dispatcher, so the bound collection
			// is only changed on the UI thread, whatever thread raises the event.
			this.lv_ContactList.Dispatcher.BeginInvoke(new NoArgDelegate(UpdateContactList), new object[0]);
        }
        #endregion

        private void UpdateContactList()
        {
            // The lock holds off any other code that locks the same session list while it is
            // copied. Only the first contact for each email is kept. A null email makes
            // ContainsKey throw; the catch shows a message and moves on to the next contact.
            lock(Session.Instance.ContactList)
            {
				_oContactList.Clear();
				_oCheckList.Clear();

                foreach(ContactInfo ci in Session.Instance.ContactList)
                {
                    try
                    {
                        String sEmail = ci.Email;
                        if (!_oCheckList.ContainsKey(sEmail))
                        {
                            _oCheckList.Add(sEmail, false);
                            _oContactList.Add(ci);
                        }
                    }
                    catch (Exception err)
                    {
                        MessageBox.Show("There was an exception Please Contact help@helpdesk.example. Message: " + err.Message);
                    }
                }
            }
        }

        private void cb_CheckBoxZone_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox oCheckBox          = (CheckBox)sender;
			// The check box's Tag must hold the contact's email. The indexer adds the key if it is
			// missing.
			string szKeyToSee           = oCheckBox.Tag.ToString();
			_oCheckList[szKeyToSee]     = true;
        }

        private void cb_CheckBoxZone_Unchecked(object sender, RoutedEventArgs e)
        {
			CheckBox oCheckBox          = (CheckBox)sender;
			string szKeyToSee           = oCheckBox.Tag.ToString();
			_oCheckList[szKeyToSee]     = false;
		}

		private void btn_DeleteSelected_Click(object sender, RoutedEventArgs e)
		{
            // Stop this delete thread if it already exists cause we dont want multiple delete threads
            if (_oDeleteThread != null)
            {
                try
                {
                    // Abort raises ThreadAbortException in the running delete, and any exception
                    // from Abort itself is ignored.
                    _oDeleteThread.Abort();
                }
                catch { }
            }
            // Check if anything is selected
            if (this.lv_ContactList.SelectedItems.Count > 0)
            {
                // show the user its working at deleting iterems
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor; // loading wheel

                // show its working label and disable (or you can add a progress bar)
                this.btn_DeleteSelected.IsEnabled = false;
                this.btn_DeleteSelected.Content = "Deleting Please Wait";  
       
                // Get the emails
                List<string> oList = new List<string>();
                for (int i = 0; i < this.lv_ContactList.SelectedItems.Count; ++i)
                {
                    // Emails are copied here on the UI thread because the worker thread must not
                    // touch the ListView.
                    ContactInfo ci = (ContactInfo)this.lv_ContactList.SelectedItems[i];
                    string email = ci.Email;
                    oList.Add(email);
                }
                if (oList.Count > 0)
                {
                    // Setup threads to delete from the database
                    _oDeleteThread = new Thread(new ParameterizedThreadStart(DeleteContacts));
                    _oDeleteThread.Start(oList);
                }
            }
            // Warn user
            else
            {
                MessageBox.Show("Please select an item to delete.");
            }
		}

        private void ReportDeleteThreadError(string i_sError)
        {
            this.btn_DeleteSelected.IsEnabled = true;
            this.btn_DeleteSelected.Content = "Delete";
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            this.txt_SearchError.Text = i_sError;
            this.txt_SearchError.Visibility = Visibility.Visible;
        }

        void ReportDeleteThreadSuccess()
        {
            this.btn_DeleteSelected.IsEnabled = true;
          
            // show the user that its done AFTER EVERYTHING is update on the UI
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            // Clearing the email filter before Reload makes Reload fetch the unfiltered first page
            // and its page count. Reload also sets the button text back to "Delete".
            tb_SearchEmail.Clear();
            txt_SearchError.Text = "";
            txt_SearchError.Visibility = Visibility.Collapsed;
            _iCurrentPage = 1;
            _iTotalAmountOfPage = 0;

            Reload();
        }

        private void DeleteContacts(object i_oList)
        {
            List<string> list = (List<string>)i_oList;
            string[] emails = list.ToArray();
            // All selected emails go out in one call as a comma-joined list, for example
            // "a@x,b@y".
            string emailList = string.Join(",", emails);
            try
            {
                ConnectionBOL.CRMDeleteContact(emailList);

                // report back on the main thread
                this.Dispatcher.BeginInvoke(new NoArgDelegate(ReportDeleteThreadSuccess));
            }
            catch (Exception e)
            {
                // Both outcomes are posted to the UI thread because this method runs on the worker
                // thread and cannot update the controls directly.
                this.Dispatcher.BeginInvoke(new OneArgDelegate(ReportDeleteThreadError), e.Message);
            }
        }

        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Reload();
        }

		private void btn_SearchGroup_Click(object sender, RoutedEventArgs e)
		{
			_iCurrentPage = 1;
			_iTotalAmountOfPage = 0;
			_bHasSearched = true;
        	Reload();
		}

		private void tb_SearchEmail_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Enter)
			{
				// Enter runs the same search as the Search button, which does not read the null
				// event args.
				btn_SearchGroup_Click(sender, null);
			}
		}

		public void btn_Clear_Click(object sender, RoutedEventArgs e)
		{
			// Only the filter and the message are emptied; the list is not reloaded until Refresh
			// or Search.
			tb_SearchEmail.Clear();
			txt_SearchError.Text        = "";
			txt_SearchError.Visibility  = Visibility.Collapsed;
		}

        private string CleanPhone(string i_sPhone)
        {
            // Only '-', '(' and ')' are removed, and spaces stay, so "(555) 123-4567" becomes "555
            // 1234567". A null phone throws here.
            string phone = i_sPhone.Replace("-", "");
            phone = phone.Replace("(", "");
            phone = phone.Replace(")", "");
            return phone;
        }

        private void btn_AddContact_Click(object sender, RoutedEventArgs e)
        {
            WindowContactAdd oWindowContactAdd = new WindowContactAdd(new ContactInfo(), false);
            bool? bSubmitSuccess = oWindowContactAdd.ShowDialog();

            // ShowDialog returns null or false on cancel, so only a true result refreshes the
            // list.
            if ((bSubmitSuccess.HasValue && bSubmitSuccess.Value))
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
            if (this.lv_ContactList.SelectedItems.Count > 0) 
            {
                // Each selected contact gets its own modal edit window in turn, with a refresh
                // after each successful save. The selection is copied first, because a refresh
                // rebuilds the list (and clears the selection) while the next window is open.
                object[] aSelected = new object[this.lv_ContactList.SelectedItems.Count];
                this.lv_ContactList.SelectedItems.CopyTo(aSelected, 0);
                for (int i = 0; i < aSelected.Length; ++i)
                {
                    ContactInfo ci		= (ContactInfo)aSelected[i];
                    // The phone fields are rewritten on the listed ContactInfo object before the
                    // dialog opens, so they stay cleaned even if the edit is cancelled.
                    ci.Phone			= CleanPhone(ci.Phone);
                    ci.Cell				= CleanPhone(ci.Cell);
                    ci.BillingPhone		= CleanPhone(ci.BillingPhone);
                    ci.ShippingPhone	= CleanPhone(ci.ShippingPhone);

                    WindowContactAdd oWindowContactEdit = new WindowContactAdd(ci, true);
                    bool? bSubmitSuccess = oWindowContactEdit.ShowDialog();

                    if ((bSubmitSuccess.HasValue && bSubmitSuccess.Value))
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
			if (_iCurrentPage == 1)
			{
				return;
			}

			_iCurrentPage--;
			Reload();
		}

		private void btn_PageRight_Click(object sender, RoutedEventArgs e)
		{
			// Stops at the last page known from _iTotalAmountOfPage.
			if (_iCurrentPage >= _iTotalAmountOfPage)
			{
				return;
			}

			_iCurrentPage++;
			Reload();
		}

        private void Sort(Object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);

            // Clicking the current sort column toggles between ASC and DESC, and any other column
            // starts at ASC. From "id", clicking Name twice sorts by "full_name" ASC, then DESC.
            if (_sSortBy == column.Name)
            {
                if (_sSortDirection == "ASC")
                {
                    _sSortDirection = "DESC";
                }
                else
                {
                    _sSortDirection = "ASC";
                }
            }
            else
            {
                _sSortDirection = "ASC";
            }

            _sSortBy = column.Name;
            _iCurrentPage = 1;
            _iTotalAmountOfPage = 0;

            Reload();
        }

        private void btn_ExportContact_Click(object sender, RoutedEventArgs e)
        {
            UserControlSectionContactExport contactExport = new UserControlSectionContactExport();
            // Show opens the window modeless, so this view stays usable while it is open.
            contactExport.Show();
        }

        private void btn_UploadContact_Click(object sender, RoutedEventArgs e)
        {
            UserControlSectionContactLoad contactLoad = new UserControlSectionContactLoad();
            contactLoad.Show();
        }
    }
}
