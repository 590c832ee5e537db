/*
 * Shows the chat queue, agents and web visitors from Session.Instance, and lets staff approve
 * queued chats and set their answer mode. Each list is a local ObservableCollection, bound from
 * XAML. It is rebuilt from the matching session list while holding a lock on that list. The
 * constructor fills all lists once and then subscribes to the session's change events. The chat
 * and connection handlers queue their rebuild on the list views' Dispatcher, so the bound
 * collections change only on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionChat.xaml
    /// </summary>
    public partial class UserControlSectionChat : UserControl
    {
        private delegate void NoArgDelegate();

        public UserControlSectionChat()
        {
            InitializeComponent();


            // Setting SelectedIndex to 0 raises SelectionChanged, so the session user starts in
            // CST_READY_AUTO as soon as the section opens.
            this.cb_AnswerMode.Items.Clear();
            this.cb_AnswerMode.Items.Add(ChatAnswerMode.CST_READY_AUTO);
            this.cb_AnswerMode.Items.Add(ChatAnswerMode.CST_READY_MANUAL);
            this.cb_AnswerMode.Items.Add(ChatAnswerMode.CST_WORK);
            this.cb_AnswerMode.Items.Add(ChatAnswerMode.CST_BREAK);
            this.cb_AnswerMode.SelectedIndex = 0;

            // The lists are filled once here; later changes arrive only through the events
            // subscribed below.
            this.UpdateMessageList();
            this.UpdateChatList();
            this.UpdateConnectionList();

            Session.Instance.ChatListChanged += this.Session_ChatListChanged;
            Session.Instance.ChatMessageListChanged += this.Session_ChatMessageListChanged;
            Session.Instance.ChatConnectionListChanged += this.Session_ChatConnectionListChanged;
        }

        /// <summary>
        /// Bound by ElementName in XAML; each property always returns the same collection instance,
        /// so bindings stay attached while the contents are replaced.
        /// </summary>
        public ObservableCollection<ChatMessageInfo> ChatMessageList
        {
            get { return _oChatMessageList; }
        }
        private ObservableCollection<ChatMessageInfo> _oChatMessageList = new ObservableCollection<ChatMessageInfo>();

        public ObservableCollection<ChatInfo> ChatList
        {
            get { return _oChatList; }
        }
        private ObservableCollection<ChatInfo> _oChatList = new ObservableCollection<ChatInfo>();

        public ObservableCollection<ChatConnectionInfo> ChatAgentList
        {
            get { return _oChatAgentList; }
        }
        private ObservableCollection<ChatConnectionInfo> _oChatAgentList = new ObservableCollection<ChatConnectionInfo>();

        public ObservableCollection<ChatConnectionInfo> ChatWebList
        {
            get { return _oChatWebList; }
        }
        private ObservableCollection<ChatConnectionInfo> _oChatWebList = new ObservableCollection<ChatConnectionInfo>();

        /// <summary>
        /// Returns the static ChatAnswerMode.AnswerModes array; the combo box is filled by hand in
        /// the constructor, not from this property.
        /// </summary>
        public ChatAnswerMode[] ChatAnswerModeList
        {
            get { return ChatAnswerMode.AnswerModes; }
        }

        #region ************************ Session Event Listener ************************
        private void Session_ChatConnectionListChanged(Object sender, EventArgs e)
        {
            // The rebuild is queued on the list view's Dispatcher, so the bound collection is
            // modified on the UI thread whichever thread raised the event.
            this.lv_ChatAgents.Dispatcher.BeginInvoke(new NoArgDelegate(this.UpdateConnectionList), null);
        }

        private void Session_ChatMessageListChanged(Object sender, EventArgs e)
        {
        }

        private void Session_ChatListChanged(Object sender, EventArgs e)
        {
            this.lv_ChatQueue.Dispatcher.BeginInvoke(new NoArgDelegate(this.UpdateChatList), null);
        }
        #endregion

        #region ************************ Update Lists ************************
        private void UpdateMessageList()
        {
            // Holding the session list's lock while copying keeps writers that lock the same
            // object from changing it during the enumeration.
            lock (Session.Instance.ChatMessageList)
            {
                _oChatMessageList.Clear();
                foreach (ChatMessageInfo oChatMessage in Session.Instance.ChatMessageList)
                {
                    _oChatMessageList.Add(oChatMessage);
                }
            }
        }

        private void UpdateChatList()
        {
            lock (Session.Instance.ChatList)
            {
                _oChatList.Clear();
                foreach (ChatInfo oChat in Session.Instance.ChatList)
                {
                    _oChatList.Add(oChat);
                }
            }
        }

        private void UpdateConnectionList()
        {
            // Splits one session list into two: connections with IsAgent go to the agent list and
            // the rest to the web list. For example, two agents and three visitors give 2 and 3
            // entries. Both passes run under one lock, so they read the same contents.
            lock (Session.Instance.ChatConnectionList)
            {
                _oChatAgentList.Clear();
                foreach (ChatConnectionInfo oConnection in Session.Instance.ChatConnectionList)
                {
                    if (oConnection.IsAgent)
                    {
                        _oChatAgentList.Add(oConnection);
                    }
                }

                _oChatWebList.Clear();
                foreach (ChatConnectionInfo oConnection in Session.Instance.ChatConnectionList)
                {
                    if (!oConnection.IsAgent)
                    {
                        _oChatWebList.Add(oConnection);
                    }
                }
            }
        }
        #endregion

        private void cm_ChatQueue_Approve_Click(Object sender, EventArgs e)
        {
            ApproveSelectedChats();
        }

        /// <summary>
        /// Approves the selected queue rows; gives their IDs, or null when approval failed.
        /// </summary>
        private List<String> ApproveSelectedChats()
        {
            // Collects the IDs of every selected queue row and approves them in one call; with
            // nothing selected, an empty list is sent.
            List<String> oChatIDList = new List<String>();
            foreach (ChatInfo chat in this.lv_ChatQueue.SelectedItems)
            {
                oChatIDList.Add(chat.ID);
            }
            
            try
            {
                ConnectionBOL.ApproveChat(oChatIDList);
            }
            catch (Exception ex)
            {
                // A failure only shows a message box; the queue view itself changes only when
                // ChatListChanged fires.
                MessageBox.Show("Could not approve chat. Reason: " + ex.Message, "Information");
                return null;
            }
            return oChatIDList;
        }

        private void cm_ChatQueue_Answer_Click(Object sender, EventArgs e)
        {
            // Takes the selected chats as Approve does, so that the site hands their messages on,
            // then opens their windows; a chat that could not be taken gets no window.
            List<String> oChatIDList = ApproveSelectedChats();
            if (oChatIDList == null)
                return;

            foreach (String sChatID in oChatIDList)
            {
                Session.Instance.StartChat(sChatID);
            }
        }

        private void cb_AnswerMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChatAnswerMode oSelectedMode = this.cb_AnswerMode.SelectedItem as ChatAnswerMode;
            // SelectedItem is null when nothing is selected, and this check skips writing a mode
            // in that case.
            if (oSelectedMode != null)
            {
                Session.Instance.LoggedUser.ChatAnswerMode = oSelectedMode.Value;
            }
        }
    }
}
