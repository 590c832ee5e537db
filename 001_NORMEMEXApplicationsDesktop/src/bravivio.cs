/*
 * Keeps the desktop client's shared session state in a replaceable singleton Session: the
 * logged-in user and website, feature flags, contact-editing state, and cached lists of chats,
 * messages, connections, orders, contacts and shipping data. StartHeartbeat runs a background loop
 * that, while HasChat is set, polls the server every five seconds, logs back in after a connection
 * error, and logs out and ends itself after a login error. The Set and Add methods replace or
 * extend a cached list under a lock on that list and then raise a change event. Window work goes
 * through MainWindow's Dispatcher with BeginInvoke, so MainWindow must be set before Logout, any
 * chat call or any status update runs. StatusHelper formats status text, SoundHelper plays wav
 * files from the assembly folder, and ShoppingCart sums quantities by product name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NORMEMEX.Common.Helper;
using System.Reflection;
using System.IO;
using System.Threading;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class Session
    {
        /// <summary>
        /// Created when the type initializes. The Instance setter swaps the object that every
        /// Session.Instance caller sees. A heartbeat thread that is already running still reads its
        /// HasChat flag through Instance, so it follows the new object's flag.
        /// </summary>
        static Session __oSingleton = new Session();
        public static Session Instance
        {
            get { return Session.__oSingleton; }
            set { Session.__oSingleton = value; }
        }
        public Session()
        {
        }
        private SessionUser _oLoggedUser;
        private SessionWebsite _oLoggedWebsite;
        private WindowMain _oMainWindow;
        private Thread _oThread;
        private bool _bHasArticle = false;
        private bool _bHasBanner = false;
        private bool _bHasBlog = false;
        private bool _bHasChat = false;
        private bool _bHasEvent = false;
        private bool _bHasMember = false;
        private bool _bHasProduct = false;
        private bool _bHasProductPOS = false;
        private bool _bHasProductQuickbooks = false;
        private bool _bHasContactStorage = false;
        private bool _bHasProductScreenpop = false;
        private bool _bUseSSL = false;
        private bool _bIsEditingContact = false;

        public WindowMain MainWindow
        {
            get { return _oMainWindow; }
            set { _oMainWindow = value; }
        }

        /// <summary>
        /// Depends only on the user. A session with a website but no user counts as logged out.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return (this._oLoggedUser != null); }
        }
        public SessionUser LoggedUser
        {
            get { return _oLoggedUser; }
            set { _oLoggedUser = value; }
        }
        public SessionWebsite LoggedWebsite
        {
            get { return (_oLoggedWebsite); }
            set { _oLoggedWebsite = value; }
        }

        public bool HasArticle
        {
            get { return _bHasArticle; }
            set { _bHasArticle = value; }
        }
        public bool HasBanner
        {
            get { return _bHasBanner; }
            set { _bHasBanner = value; }
        }
        public bool HasBlog
        {
            get { return _bHasBlog; }
            set { _bHasBlog = value; }
        }
        public bool HasChat
        {
            get { return _bHasChat; }
            set { _bHasChat = value; }
        }
        public bool HasEvent
        {
            get { return _bHasEvent; }
            set { _bHasEvent = value; }
        }
        public bool HasMember
        {
            get { return _bHasMember; }
            set { _bHasMember = value; }
        }
        public bool HasProduct
        {
            get { return _bHasProduct; }
            set { _bHasProduct = value; }
        }
        public bool HasProductPOS
        {
            get { return _bHasProductPOS; }
            set { _bHasProductPOS = value; }
        }
        public bool HasProductQuickbooks
        {
            get { return _bHasProductQuickbooks; }
            set { _bHasProductQuickbooks = value; }
        }

        public bool HasContactStorage
        {
            get { return _bHasContactStorage; }
            set { _bHasContactStorage = value; }
        }

        public bool HasProductScreenpop
        {
            get { return _bHasProductScreenpop; }
            set { _bHasProductScreenpop = value; }
        }

        string _sSearchError = "";
        public string SearchError
        {
            get { return _sSearchError; }
            set { _sSearchError = value; }
        }

        public bool UseSSL
        {
            get { return _bUseSSL; }
            set { _bUseSSL = value; }
        }

        public bool IsEditingContact
        {
            get { return _bIsEditingContact; }
            set { _bIsEditingContact = value; }
        }

        private ContactInfo _oContactToEdit;
        public ContactInfo ContactToEdit
        {
            get { return _oContactToEdit; }
            set { _oContactToEdit = value; }
        }

        string _ContactGroup = "";
        public string ContactGroup
        {
            get { return _ContactGroup; }
            set { _ContactGroup = value; }
        }

        /// <summary>
        /// Holds -1 until a caller assigns an account.
        /// </summary>
        long _AccountID = -1;
        public long AccountID
        {
            get { return _AccountID; }
            set { _AccountID = value; }
        }
        
        /// <summary>
        /// The heartbeat thread may call this itself after a login error. Because of that, the
        /// heartbeat is stopped before the fields are cleared when another thread calls, and after
        /// the UI update when the heartbeat thread calls.
        /// </summary>
        public void Logout()
        {
            // Stopping first on another thread keeps the loop from logging back in with the user
            // and website that are about to be nulled.
            if (Thread.CurrentThread != _oThread)
                StopHeartbeat();

            _oLoggedUser = null;
            _oLoggedWebsite = null;
            // This is queued on the UI thread and returns at once, so UpdateUI may run after the
            // fields below are already null. It throws if MainWindow was never set.
            _oMainWindow.Dispatcher.BeginInvoke(new NoArgDelegate(_oMainWindow.UpdateUI));
            StatusHelper.UpdateStatus(StatusCst.CST_READY);

            // On the heartbeat thread StopHeartbeat skips Abort and only forgets the thread and
            // clears the chat caches. The caller then returns from the loop itself.
            if (Thread.CurrentThread == _oThread)
                StopHeartbeat();
        }

        /// <summary>
        /// Stopping any running loop first keeps only one heartbeat thread tracked in _oThread. It
        /// also empties the chat caches before the new thread starts. A new Thread is a foreground
        /// thread by default, so it keeps the process alive until it is aborted or returns.
        /// </summary>
        public void StartHeartbeat()
        {
            StopHeartbeat();

            _oThread = new Thread(new ThreadStart(ThreadProcHeartbeat));
            _oThread.Start();
        }

        public void StopHeartbeat()
        {
            // the heartbeat thread stopping itself (Logout after a login error) returns instead
            if (_oThread != null && _oThread != Thread.CurrentThread)
                try
                {
                    // Abort raises ThreadAbortException in the loop, which both of its catch
                    // blocks ignore. The empty catch swallows anything Abort itself throws, so the
                    // caches below are always cleared.
                    _oThread.Abort();
                }
                catch
                {
                }

            // Only the three chat caches are cleared. Orders, contacts, products and shipping
            // lists stay as they are, and no change event is raised for the cleared lists.
            _oThread = null;
            lock (_oChatMessageList)
                _oChatMessageList.Clear();
            lock (_oChatList)
                _oChatList.Clear();
            lock (_oChatConnectionList)
                _oChatConnectionList.Clear();
        }

        /// <summary>
        /// This method, CloseChat and PostMessage can be called from the heartbeat thread. They
        /// queue the call on the window's dispatcher and return before the window has acted.
        /// </summary>
        public void StartChat(string i_sChatID)
        {
            _oMainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(_oMainWindow.StartChat), i_sChatID);
        }
        public void CloseChat(string i_sChatID)
        {
            _oMainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(_oMainWindow.CloseChat), i_sChatID);
        }

        public void PostMessage(string i_sChatID, ChatMessageInfo i_oMessageInfo)
        {
            _oMainWindow.Dispatcher.BeginInvoke(new MessageArgDelegate(_oMainWindow.PostMessage), i_sChatID, i_oMessageInfo);
        }

        /// <summary>
        /// The properties below hand out these live lists, not copies. Readers on other threads
        /// should lock the list object, the same way the Set and Add methods do.
        /// </summary>
        private List<ChatMessageInfo> _oChatMessageList = new List<ChatMessageInfo>();
        private List<ChatInfo> _oChatList = new List<ChatInfo>();
        private List<ChatConnectionInfo> _oChatConnectionList = new List<ChatConnectionInfo>();
        private List<ProductOrderInfo> _oProductOrderList = new List<ProductOrderInfo>();
        private List<ProductShippingMethodInfo> _oProductCarrierMethodList = new List<ProductShippingMethodInfo>();
        private List<ProductShippingVolumeInfo> _oProductCarrierVolumeList = new List<ProductShippingVolumeInfo>();
        private List<ContactInfo> _oContactList = new List<ContactInfo>();
        private List<ProductInfo> _oProductList = new List<ProductInfo>();
        private List<ProductInfo> _oShoppingCart = new List<ProductInfo>();

        public List<ChatMessageInfo> ChatMessageList { get { return _oChatMessageList; } }
        public List<ChatInfo> ChatList { get { return _oChatList; } }
        public List<ChatConnectionInfo> ChatConnectionList { get { return _oChatConnectionList; } }
        public List<ProductOrderInfo> ProductOrderList { get { return _oProductOrderList; } }
        public List<ProductShippingMethodInfo> ProductCarrierMethodList { get { return _oProductCarrierMethodList; } }
        public List<ProductShippingVolumeInfo> ProductCarrierVolumeList { get { return _oProductCarrierVolumeList; } }
        public List<ContactInfo> ContactList { get { return _oContactList; } }
        public List<ProductInfo> ProductList { get { return _oProductList; } }
        public List<ProductInfo> ShoppingCart { get { return _oShoppingCart; } }

        /// <summary>
        /// An empty list does nothing and raises no event. Each message is queued to its chat
        /// window before the batch is cached, and the event fires after the lock is released.
        /// </summary>
        public void AddMessages(List<ChatMessageInfo> i_oChatMessageList)
        {
            if (i_oChatMessageList.Count > 0)
            {
                foreach (ChatMessageInfo oMessage in i_oChatMessageList)
                {
                    PostMessage(oMessage.ChatID, oMessage);
                }
                lock (_oChatMessageList)
                    _oChatMessageList.AddRange(i_oChatMessageList);
                OnChatMessageListChanged();
            }
        }

        public event EventHandler ChatMessageListChanged;
        void OnChatMessageListChanged()
        {
            if (ChatMessageListChanged != null)
                ChatMessageListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every chat marked IsStarted is sent to StartChat on each call, so a chat that is still
        /// started is requested again on every refresh. Unlike the other setters, ChatListChanged
        /// is raised while the lock on _oChatList is still held.
        /// </summary>
        public void SetChats(List<ChatInfo> i_oChatList)
        {
            foreach (ChatInfo oChat in i_oChatList)
            {
                if (oChat.IsStarted)
                    StartChat(oChat.ID);
            }

            lock (_oChatList)
            {
                _oChatList.Clear();
                _oChatList.AddRange(i_oChatList);
                OnChatListChanged();
            }
        }

        public event EventHandler ChatListChanged;
        void OnChatListChanged()
        {
            if (ChatListChanged != null)
                ChatListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the whole cache, so an empty input empties it. The event fires after the lock
        /// is released.
        /// </summary>
        public void SetConnections(List<ChatConnectionInfo> i_oChatConnectionList)
        {
            lock (_oChatConnectionList)
            {
                _oChatConnectionList.Clear();
                _oChatConnectionList.AddRange(i_oChatConnectionList);
            }
            OnChatConnectionListChanged();
        }

        public event EventHandler ChatConnectionListChanged;
        void OnChatConnectionListChanged()
        {
            if (ChatConnectionListChanged != null)
                ChatConnectionListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same replace-then-notify pattern as SetConnections, for orders.
        /// </summary>
        public void SetOrders(List<ProductOrderInfo> i_oProductOrderList)
        {
            lock (_oProductOrderList)
            {
                _oProductOrderList.Clear();
                _oProductOrderList.AddRange(i_oProductOrderList);
            }
            OnProductOrderListChanged();
        }

        /// <summary>
        /// Same replace-then-notify pattern as SetConnections, for contacts.
        /// </summary>
        public void SetContacts(List<ContactInfo> i_oContactList)
        {
            lock (_oContactList)
            {
                _oContactList.Clear();
                _oContactList.AddRange(i_oContactList);
            }
            OnContactListChanged();
        }

        public event EventHandler ContactListChanged;
        void OnContactListChanged()
        {
            if (ContactListChanged != null)
                ContactListChanged(this, EventArgs.Empty);
        }

        public event EventHandler ProductOrderListChanged;
        void OnProductOrderListChanged()
        {
            if (ProductOrderListChanged != null)
                ProductOrderListChanged(this, EventArgs.Empty);
        }

        public event EventHandler ShoppingCartChanged;
        void OnShoppingCartChanged()
        {
            if (ShoppingCartChanged != null)
                ShoppingCartChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the shipping method cache without raising any event, so listeners are not
        /// notified. SetVolumes works the same way.
        /// </summary>
        public void SetMethods(List<ProductShippingMethodInfo> i_oList)
        {
            lock (_oProductCarrierMethodList)
            {
                _oProductCarrierMethodList.Clear();
                _oProductCarrierMethodList.AddRange(i_oList);
            }
        }

        public void SetVolumes(List<ProductShippingVolumeInfo> i_oList)
        {
            lock (_oProductCarrierVolumeList)
            {
                _oProductCarrierVolumeList.Clear();
                _oProductCarrierVolumeList.AddRange(i_oList);
            }
        }
        /// <summary>
        /// Dispatcher.BeginInvoke takes an untyped Delegate, so these concrete delegate types wrap
        /// the window methods and their arguments.
        /// </summary>
        private delegate void NoArgDelegate();
        private delegate void OneStringArgDelegate(string arg);
        private delegate void MessageArgDelegate(string arg, ChatMessageInfo message);

        /// <summary>
        /// Runs until it is aborted, a login error makes it return, or an unexpected fault escapes
        /// the inner handler. Two flags choose each cycle's step: poll for the next chat, or log
        /// back in after a lost connection.
        /// </summary>
        void ThreadProcHeartbeat()
        {
            try
            {
                bool bFirstLoop = true;
                bool bConnectionLost = false; 
                while (true)
                {
                    // While chat is disabled the loop only checks the flag once a second and never
                    // contacts the server. The recovery flags keep their values until chat is
                    // enabled again.
                    if (!Instance.HasChat)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    try
                    {
                        // bFirstLoop stays true after a successful poll, so GetNextChat runs every
                        // cycle, with five seconds between cycles.
                        if (bFirstLoop)
                        {
                            ConnectionBOL.GetNextChat();
                            StatusHelper.UpdateStatus(StatusCst.CST_LOGGED_IN);
                        }
                        else if (bConnectionLost)
                        {
                            // login back
                            StatusHelper.UpdateStatus(StatusCst.CST_CONNECTING, _oLoggedWebsite.WebsiteAddress);
                            // Logging back in gives a new connection ID, which is stored on the
                            // website. Setting bFirstLoop afterwards returns the loop to polling
                            // on the next cycle.
                            string sConnId = ConnectionBOL.Login(_oLoggedUser, _oLoggedWebsite);
                            _oLoggedWebsite.ConnectionID = sConnId;
                            StatusHelper.UpdateStatus(StatusCst.CST_LOGGED_IN);
                            bConnectionLost = false;
                            bFirstLoop = true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A ThreadAbortException caught here is raised again by the runtime at the
                        // end of this catch block. It then reaches the outer handler, which ends
                        // the thread without logging.
                        if (!(e is ThreadAbortException))
                        {
                            // Logout runs on this thread, so StopHeartbeat does not abort it. The
                            // error status is queued after Logout's "Ready." status, so the error
                            // text is the one that stays shown. Return then ends the thread.
                            if (e is ConnectionLoginException)
                            {
                                bFirstLoop = false;
                                bConnectionLost = false;
                                LogHelper.Error("ThreadProcHeartbeat: got login error: "+e.Message);
                                Session.Instance.Logout();
                                StatusHelper.UpdateStatus(StatusCst.CST_ERROR_LOGIN);
                                return;
                            }
                            else if (e is ConnectionException)
                            {
                                // Setting these flags makes the next cycle, five seconds later,
                                // try Login instead of GetNextChat.
                                bFirstLoop = false;
                                bConnectionLost = true;
                                LogHelper.Error("ThreadProcHeartbeat: got connection error: " + e.Message);
                                StatusHelper.UpdateStatus(StatusCst.CST_ERROR_CONNECTING);
                            }
                            else if (!(e is ThreadAbortException))
                            {
                                LogHelper.Error("ThreadProcHeartbeat: got exception: " + e.Message+", Stack = "+ e.StackTrace);
                                StatusHelper.UpdateStatus(StatusCst.CST_ERROR_COMMUNICATION);
                            }
                        }
                    }
                    // Each cycle waits five seconds, failed ones included. A failing server is
                    // therefore retried every five seconds for as long as the thread runs.
                    Thread.Sleep(5000);
                }
            }
            catch (Exception e)
            {
                // Aborts from StopHeartbeat end up here and are ignored. Any other exception here
                // means the thread ends and is logged.
                if (!(e is ThreadAbortException))
                {
                    LogHelper.Error("ThreadProcHeartbeat: got fatal exception: " + e.Message + ", Stack = " + e.StackTrace);
                }
            }
        }
    }
    [Serializable]
    public class SessionUser
    {
        string _sLogin = "";
        string _sPassword = "";
        string _sChatAnswerMode = "";

        public SessionUser()
        {
            // A new user starts in the CST_READY_AUTO answer mode.
            _sChatAnswerMode = NORMEMEX.Applications.Desktop.ChatAnswerMode.CST_READY_AUTO.Value;
        }
        public string Login
        {
            get { return (_sLogin); }
            set { _sLogin = value; }
        }
        public string Password
        {
            get { return (_sPassword); }
            set { _sPassword = value; }
        }
        public string ChatAnswerMode
        {
            get { return (_sChatAnswerMode); }
            set { _sChatAnswerMode = value; }
        }
    }
    [Serializable]
    public class SessionWebsite
    {
        /// <summary>
        /// Stores the connection ID that the heartbeat replaces after each re-login.
        /// </summary>
        private List<SessionUser> _lUserList = new List<SessionUser>();
        string _sWebsiteAddress = "";
        string _sConnectionID = "";

        public SessionWebsite()
        {
        }
        public string WebsiteAddress
        {
            get { return (_sWebsiteAddress); }
            set { _sWebsiteAddress = value; }
        }
        public string ConnectionID
        {
            get { return (_sConnectionID); }
            set { _sConnectionID = value; }
        }
        public List<SessionUser> UserList
        {
            get { return (_lUserList); }
            set { _lUserList = value; }
        }

    }
    [Serializable]
    public class ShoppingCart
    {
        private List<ProductInfo> _oProductList = new List<ProductInfo>();
        private Dictionary<string, int> _oQuantityList = new Dictionary<string, int>();

        private int _iCartSubTotal;

        private int _iCartGrandTotal;

        public ShoppingCart()
        {
        }

        public List<ProductInfo> ProductList
        {
            get { return _oProductList; }
            set { _oProductList = value; }
        }

        public Dictionary<string, int> QuantityList
        {
            get { return _oQuantityList; }
            set { _oQuantityList = value; }
        }

        /// <summary>
        /// Products are matched by ProductName only. Adding a product named "A" with quantity 2 and
        /// then again with quantity 3 leaves QuantityList["A"] = 5, and ProductList keeps only the
        /// first "A" object. Quantities are not checked for sign. A null product or name throws.
        /// </summary>
        public void AddItem(ProductInfo i_oProduct, int i_iQuantity)
        {
            if (_oQuantityList.ContainsKey(i_oProduct.ProductName))
                _oQuantityList[i_oProduct.ProductName] += i_iQuantity;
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
    public class SoundHelper
    {
        /// <summary>
        /// A new player is created on every call, and the path is the executing assembly's folder
        /// plus "\notify.wav". PlayMessageIncoming does the same with "\beep.wav".
        /// </summary>
        public static void PlayWindowPopup()
        {
            System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();
            soundPlayer.SoundLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\notify.wav";
            soundPlayer.Play();
        }
        public static void PlayMessageIncoming()
        {
            System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer();
            soundPlayer.SoundLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\beep.wav";
            soundPlayer.Play();
        }
    }
    /// <summary>
    /// CST_CONNECTING has a {0} placeholder and must go through the params overload of
    /// UpdateStatus. The other texts contain no placeholder.
    /// </summary>
    class StatusCst
    {
        public const string CST_READY = "Ready.";
        public const string CST_LOGGED_IN = "Logged in.";
        public const string CST_CONNECTING = "Connecting to {0}...";
        public const string CST_ERROR_CONNECTING = "Connection error: could not reach server.";
        public const string CST_ERROR_LOGIN = "Login error: bad username or password.";
        public const string CST_ERROR_COMMUNICATION = "Communication error: an error occured while receiving information from the server.";
    }
    class StatusHelper
    {
        private delegate void NoArgDelegate();
        private delegate void OneStringArgDelegate(string arg);
        private delegate void MessageArgDelegate(string arg, ChatMessageInfo message);

        /// <summary>
        /// A call with only a text argument binds to this overload rather than the params one. The
        /// text is shown as is, without formatting. It can be called from any thread, because it
        /// only queues UpdateStatus on the window's dispatcher.
        /// </summary>
        public static void UpdateStatus(string i_sText)
        {
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), i_sText);
        }

        public static void UpdateStatus(string i_sText, params object[] i_oParamList)
        {
            // For example, CST_CONNECTING with the argument "shop" becomes "Connecting to
            // shop...". A placeholder with no matching argument makes string.Format throw before
            // anything is queued.
            string sText = string.Format(i_sText, i_oParamList);
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), sText);
        }
    }
}
