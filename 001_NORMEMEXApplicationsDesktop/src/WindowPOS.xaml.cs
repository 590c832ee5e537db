/*
 * Drives a point-of-sale window that moves a sale through four tabs: building a cart from server
 * products, choosing or entering a customer, checking out by card, cash, check or store credit,
 * and reviewing the order queue. Money lives in text boxes as two-decimal strings.
 * CalculateTotalCost and TallyTotalPaid recompute them whenever a cart item's FinalTotal, a
 * discount, tax or shipping box changes. Amounts sent to the server become integer cents. Shipping
 * and tax quotes and order submission are built as XML on the UI thread, then handed to a busy
 * screen whose callback calls the server and posts results back through the Dispatcher. The order
 * queue is refilled from Session when its change event fires, and selecting an order renders its
 * receipt on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Documents;
using NORMEMEX.Common.Helper;
using LumenWorks.Framework.IO.Csv;

namespace NORMEMEX.Applications.Desktop
{
	/// <summary>
	/// Interaction logic for WindowPOS.xaml
	/// </summary>
	public partial class WindowPOS : Window
	{
		#region Constants

		/// <summary>
		/// Indices of the pages in tc_Tabs, in display order; the Next and Prev buttons step
		/// SelectedIndex by one, so they rely on Cart, Customer, Checkout and Order staying
		/// adjacent in this order.
		/// </summary>
		public const int CST_TAB_CART = 0;
		public const int CST_TAB_CUSTOMER = 1;
		public const int CST_TAB_CHECKOUT = 2;
		public const int CST_TAB_ORDER = 3;
		#endregion

		#region Private Variables

		/// <summary>
		/// Worker thread started for the most recent order selection; each selection starts a new
		/// one and this field only keeps the latest reference.
		/// </summary>
		private Thread _oPreviewThread;
		private StringBuilder _sbCard = new StringBuilder();
		/// <summary>
		/// Busy screen shown while CalculateShippingAndTax or SubmitOrder runs; a new instance is
		/// created for each request.
		/// </summary>
		public WindowBusyScreen _oBusyWindow;
		private ContactInfo _Contact;
		/// <summary>
		/// Set true only after CRMPostContact succeeds in btn_SaveContact_Click;
		/// btn_CustSaveAndCheckout_Click reads it to decide whether to move on to the checkout tab.
		/// </summary>
		private bool _bContactSaved;
		#endregion
		#region Properties
		/// <summary>
		/// Contact groups keyed by the second comma field of each server line and valued by the
		/// first; filled by GetContactGroups and copied into ctrlCheckList.
		/// </summary>
		private Dictionary<string, string> _oGroupList = new Dictionary<string, string>();
		/// <summary>
		/// UI-side copy of Session.Instance.ProductOrderList, rebuilt under that list's lock by
		/// UpdateOrderList and bound to lv_OrderQueue.
		/// </summary>
		private ObservableCollection<ProductOrderInfo> _oProductOrderList = new ObservableCollection<ProductOrderInfo>();
		/// <summary>
		/// Clones of the session products with prod_PropertyChanged attached; passed to the item
		/// search window, whose picks are added to the cart.
		/// </summary>
		private ObservableCollection<ProductInfo> _oProductList = new ObservableCollection<ProductInfo>();
		/// <summary>
		/// Items shown in both lv_ShoppingCart and lv_FinalCart; clearing replaces the collection,
		/// so both list views have to be rebound each time.
		/// </summary>
		private ObservableCollection<ProductInfo> _oShoppingCart = new ObservableCollection<ProductInfo>();
		/// <summary>
		/// Card read, typed or loaded for the customer on the Customer tab; copied into
		/// CheckoutCard when Use Card On File is ticked.
		/// </summary>
		public NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo ContactCard
		{
			get;
			set;
		}

		/// <summary>
		/// Card that checkout sends in the CardInfo element; BuildCardInfoXml yields an empty
		/// string only while this is null.
		/// </summary>
		public NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo CheckoutCard
		{
			get;
			set;
		}

		/// <summary>
		/// Combo box entry pairing a display Text with a Value code; ToString returns Text, which
		/// is what the combos show and what SelectedValue.ToString() yields in CalculateTotalCost.
		/// </summary>
		class ComboItem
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

		public ObservableCollection<ProductInfo> ProductList
		{
			get { return _oProductList; }
			set { _oProductList = value; }
		}

		public ObservableCollection<ProductInfo> ShoppingCart
		{
			get { return _oShoppingCart; }
			set { _oShoppingCart = value; }
		}

		public ContactInfo Contact
		{
			get { return _Contact; }
			set { _Contact = value; }
		}

		/// <summary>
		/// Most recent window opened through ShowPOSDialog; a new call closes it first, so this
		/// field reaches at most one POS window.
		/// </summary>
		private static WindowPOS __oWindowPOS = null;
		#endregion
		#region Public Methods
		/// <summary>
		/// Closes any window left from an earlier call, ignoring errors from Close, then shows a
		/// fresh window modally; the call returns only after that window closes.
		/// </summary>
		public static void ShowPOSDialog()
		{
			if (__oWindowPOS != null)
			{
				try
				{
					__oWindowPOS.Close();
				}
				catch
				{
				}
			}
			__oWindowPOS = new WindowPOS();
			__oWindowPOS.ShowDialog();
		}
		#endregion

		/// <summary>
		/// Builds every combo and list before computing totals. CalculateTotalCost reads
		/// cb_PaymentMethod.SelectedValue and TallyTotalPaid casts cb_PaymentMethod.SelectedItem,
		/// so both must run after the payment combo has a selection.
		/// </summary>
		public WindowPOS()
		{
			InitializeComponent();
			lbl_ShippingError.Visibility = System.Windows.Visibility.Hidden;
			lbl_ShippingError.Text = "";
			Contact = new ContactInfo();

			// Makes this window the binding source, so XAML bindings resolve against its public
			// properties.
			DataContext = this;
			RefreshProducts();
			cb_Country.Items.Clear();
			cb_ShippingCountry.Items.Clear();
			cb_CheckoutShippingCountry.Items.Clear();
			// The same country entries go into all three combos in the same order, which lets
			// cb_useBilling_Click copy a selection by index.
			Dictionary<string, string> oDictCountries = ConnectionBOL.GetCountryList();
			foreach (string sKey in oDictCountries.Keys)
			{
				string sValue = oDictCountries[sKey];
				cb_Country.Items.Add(new ComboItem(sValue, sKey));
				cb_ShippingCountry.Items.Add(new ComboItem(sValue, sKey));
				cb_CheckoutShippingCountry.Items.Add(new ComboItem(sValue, sKey));
			}
			
			// A selection is set only when more than one country came back; with zero or one entry
			// the combos stay unselected.
			if (cb_Country.Items.Count > 1)
			{
				cb_Country.SelectedIndex = 0;
				cb_ShippingCountry.SelectedIndex = 0;
				cb_CheckoutShippingCountry.SelectedIndex = 0;
			}

			// _oGroupList is a new, empty instance field here, so this always fetches the groups;
			// on failure it stays empty and the check list is not set.
			if (_oGroupList.Count <= 0)
				GetContactGroups();

			if (_oGroupList.Count > 0)
			{
				// The groups are copied into a fresh dictionary before SetList, so ctrlCheckList
				// is handed its own dictionary rather than _oGroupList.
				List<string> sList = new List<string>(_oGroupList.Keys);
				Dictionary<string, string> dictGroups = new Dictionary<string, string>();

				foreach (string sValue in sList)
					dictGroups.Add(sValue, _oGroupList[sValue]);
				ctrlCheckList.SetList(dictGroups);
			}
			cb_DeliveryMethod.Items.Clear();
			// Pickup is always entry 0; cb_DeliveryMethod_SelectionChanged and the clear and
			// cancel paths rely on index 0 meaning no shipping.
			cb_DeliveryMethod.Items.Add(new ComboItem("Pickup", "pickup"));
			foreach (ProductShippingMethodInfo oMethodInfo in Session.Instance.ProductCarrierMethodList)
			{
				cb_DeliveryMethod.Items.Add(new ComboItem(oMethodInfo.Name, oMethodInfo.Abbreviation));
			}
			cb_DeliveryMethod.SelectedIndex = 0;

			// Card is entry 0 here and in cb_QuickPaymentMethod, and Cash is entry 1 in both;
			// cb_QuickPaymentMethod_SelectionChanged copies the index across, so these orders must
			// match.
			cb_PaymentMethod.Items.Add(new ComboItem("Card", "card"));
			cb_PaymentMethod.Items.Add(new ComboItem("Cash", "cash"));
			cb_PaymentMethod.Items.Add(new ComboItem("Check", "check"));
			cb_PaymentMethod.Items.Add(new ComboItem("Store Credit", "credit"));
			cb_PaymentMethod.SelectedIndex = 0;

			cb_QuickPaymentMethod.Items.Add(new ComboItem("Card", "card"));
			cb_QuickPaymentMethod.Items.Add(new ComboItem("Cash", "cash"));
			cb_QuickPaymentMethod.SelectedIndex = 0;

			// The order queue defaults to the last seven days through tomorrow; ReloadOrders sends
			// these dates as yyyy-MM-dd.
			dp_OrderDateEnd.SelectedDate = DateTime.Now.AddDays(1);
			dp_OrderDateStart.SelectedDate = DateTime.Now.AddDays(-7);

			// The session raises this after its order list changes; the handler marshals the
			// refresh onto the UI thread.
			Session.Instance.ProductOrderListChanged += new EventHandler(Session_ProductOrderListChanged);
			ReloadOrders();
			CalculateTotalCost();
			TallyTotalPaid();
			GetPromoCodes();
		}

        public ObservableCollection<ProductOrderInfo> ProductOrderList
        {
			get { return _oProductOrderList; }
		}

        private void Session_ProductOrderListChanged(object sender, EventArgs e)
        {
            // The event may arrive on any thread, so the rebuild is queued on the list view's
            // dispatcher rather than run here.
            lv_OrderQueue.Dispatcher.BeginInvoke(new NoArgDelegate(UpdateOrderList));
        }

        private void UpdateOrderList()
        {
			bool bIsLocked = false;
			try
			{
				// Holds the session list's monitor while copying, so code that locks the same list
				// cannot change it mid-copy; the ref flag lets finally release only a lock
				// actually taken.
				System.Threading.Monitor.Enter(Session.Instance.ProductOrderList, ref bIsLocked);

				_oProductOrderList.Clear();
				foreach (ProductOrderInfo oOrder in Session.Instance.ProductOrderList)
					_oProductOrderList.Add(oOrder);
				// Rebinding after the copy points lv_OrderQueue at the refreshed collection.
				lv_OrderQueue.ItemsSource = ProductOrderList;
			}
			finally
			{
				if (bIsLocked)
				{
					System.Threading.Monitor.Exit(Session.Instance.ProductOrderList);
				}
			}
        }

        private void RefreshProducts()
		{
			// Reloads the server product list into Session.Instance.ProductList before the local
			// copies are rebuilt.
			ConnectionBOL.POSGetProducts();
			_oProductList.Clear();
			foreach (ProductInfo prod in Session.Instance.ProductList)
			{
				// Each clone gets prod_PropertyChanged, which is how cart totals follow changes to
				// an item's FinalTotal; btn_ClearCart_Click and ClearScreen repeat this loop
				// without the server call.
				ProductInfo oProductClone = (ProductInfo)prod.Clone();
				oProductClone.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(prod_PropertyChanged);
				_oProductList.Add(oProductClone);
			}
		}

		private void GetContactGroups()
		{
			try
			{
				// The reply is XML with a success node and a data node holding one group per line,
				// each line as comma-separated fields.
				string sContactResponse = ConnectionBOL.CRMGetContactGroupList();

				if (sContactResponse != "" && XmlHelper.ExtractNodeValue(sContactResponse, "success", false) == "true")
				{

					string sData = XmlHelper.ExtractNodeValue(sContactResponse, "data", false);
					// Splits on both LF and CR with empty entries removed, so CRLF and LF line
					// endings give the same lines.
					string[] sGroups = sData.Split(new char[] { (char)10, (char)13 }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string sGroup in sGroups)
					{
						// Trims spaces, CR, LF, tabs and stray commas from both ends. The second
						// field becomes the key and the first the value. A line without a comma,
						// or a repeated key, throws; the catch reports it and keeps the groups
						// added before it.
						string sGroupLine = sGroup.Trim(new char[] { ' ', (char)13, (char)10, (char)9, ',' });
						string[] sGroupSplit = sGroupLine.Split(',');
						_oGroupList.Add(sGroupSplit[1], sGroupSplit[0]);
					}
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show("Could not retrieve contact groups." + "\nReason: " + oException.Message, "Information");
			}
		}

		private void GetPromoCodes()
		{
		}

		public void prod_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only FinalTotal changes matter; other property changes on a product are ignored.
			if (e != null && e.PropertyName == "FinalTotal")
			{
				decimal iCost = 0;
				// Only items in ShoppingCart are summed, so edits to products still sitting in the
				// product list do not move the subtotal. Example: cart items at 12.50 and 7.25
				// give 19.75 in both subtotal boxes.
				foreach (ProductInfo oProduct in ShoppingCart)
				{
					iCost += oProduct.FinalTotal;
				}

				tb_SubTotal.Text = iCost.ToString("F");
				tb_FinalSubTotal.Text = iCost.ToString("F");

				// Recomputes the grand total from the new subtotal together with the tax, shipping
				// and discount boxes.
				CalculateTotalCost();
			}
		}

		private void lv_OrderQueue_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Also returns when the selection is cleared, leaving the buttons and preview as they
			// were.
			if (lv_OrderQueue.SelectedItems.Count <= 0)
				return;

			try
			{
				ProductOrderInfo oOrderInfo = (ProductOrderInfo)lv_OrderQueue.SelectedItems[0];
				// Void and refund start enabled for orders with a transaction reference, and each
				// rule below can only disable them. Example: a processed card order dated
				// yesterday keeps Refund but loses Void; a cash order loses both. An unparseable
				// date leaves Void enabled.
				if (oOrderInfo.TransactionReference != "")
				{
					btn_VoidOrder.IsEnabled = true;
					btn_RefundOrder.IsEnabled = true;
					DateTime iDate;
					if (DateTime.TryParse(oOrderInfo.Date, out iDate))
						if (iDate < DateTime.Today)
							btn_VoidOrder.IsEnabled = false;
					if (oOrderInfo.PaymentMethod.ToLower() != "card")
					{
						btn_VoidOrder.IsEnabled = false;
						btn_RefundOrder.IsEnabled = false;
					}
					if (oOrderInfo.Status.ToLower() != "processed")
					{
						btn_VoidOrder.IsEnabled = false;
						btn_RefundOrder.IsEnabled = false;
					}
				}
				else
				{
					btn_VoidOrder.IsEnabled = false;
					btn_RefundOrder.IsEnabled = false;
				}

				// The preview HTML is built off the UI thread; LivePreview posts the result back
				// through the Dispatcher.
				_oPreviewThread = new Thread(new ParameterizedThreadStart(LivePreview));
				_oPreviewThread.Start(oOrderInfo);
			}
			catch (Exception oException)
			{
				MessageBox.Show("Error: There was an error with the live preview. Please contact support@vendor.example with this message. Message: " + oException.Message);
			}
		}

        /// <summary>
        /// Delegate shapes used with BeginInvoke to run methods on the UI thread.
        /// </summary>
        private delegate void NoArgDelegate();
        private delegate void OneArgDelegate(string i_sArg);

        private void ReportPreviewThreadError(string i_sError)
        {
			wb_Browser.NavigateToString(i_sError);
        }

        private void ReportPreviewThreadSuccess(string i_sOrder)
        {
			wb_Browser.NavigateToString(i_sOrder);
        }


		/// <summary>
		/// Runs on the thread started by lv_OrderQueue_SelectionChanged; it only builds a string
		/// and leaves wb_Browser to ReportPreviewThreadSuccess on the UI thread.
		/// </summary>
		public void LivePreview(object i_oOrderInfo)
		{
			ProductOrderInfo oOrderInfo = (ProductOrderInfo)i_oOrderInfo;
			StringBuilder sbContent;

			try
			{
				sbContent = new StringBuilder();
				sbContent.Append("<html><head><style>");
				sbContent.Append("body { width: 800px; } \n");
				sbContent.Append("body, table { font-family: arial; font-size: 14px;}  \n");
				sbContent.Append("</style></head><body>");
				// The order's Receipt is inserted as-is between fixed styles that set an 800 px
				// body width and 14 px Arial.
				sbContent.Append(oOrderInfo.Receipt);
				sbContent.Append("<br/>");
				sbContent.Append("</body></html>");

				string sOrder = sbContent.ToString();
				Dispatcher.BeginInvoke(new OneArgDelegate(ReportPreviewThreadSuccess), sOrder);

			}
			catch (Exception oException)
			{
				MessageBox.Show("Could not retrieve order." + "\nReason: " + oException.Message + ". Please do not rapidly click on the currently selected contact", "Information");
			}
		}

		/// <summary>
		/// Fills the checkout card from the card reader dialog; an invalid or unrecognised card
		/// offers manual entry through btn_FinalManualCardInput_Click instead.
		/// </summary>
		private void btn_ReadCard_Click(object sender, RoutedEventArgs e)
		{
			// Old card details are cleared first, so a cancelled read leaves these fields empty.
			tb_CheckoutCardHolderTypeName.Text = "";
			tb_CheckoutCardExp.Text = "";
			tb_CheckoutCardHolderNumbers.Text = "";
			tb_CheckoutCardHolderSecurity.Text = "";

			WindowPOSReadCard oCardForm = new WindowPOSReadCard();
			oCardForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			oCardForm.Width = 300;
			oCardForm.Height = 300;
			oCardForm.ShowDialog();
			CheckoutCard = oCardForm.Card;

			// A null card with DialogResult true means the reader closed without a card; a null
			// card after a cancel does nothing further.
			if (CheckoutCard != null)
			{

				// Declining manual entry clears CheckoutCard, so checkout treats the card as
				// missing.
				if (!CreditCardHelper.IsCreditCardValid(CheckoutCard.CardNo, CheckoutCard.CardType))
				{
					MessageBoxResult oResult = MessageBox.Show("The card that we detected was invalid. Do you wish to manualy input the card's information?", "Invalid card", MessageBoxButton.YesNo);
					if (oResult == MessageBoxResult.Yes)
					{
						btn_FinalManualCardInput_Click(sender, e);
					}
					else
					{
						CheckoutCard = null;
					}
					return;
				}
				// Names are title cased, e.g. "JANE DOE" becomes "Jane Doe". Checkout names are
				// only filled when empty, so names already typed are kept.
				CheckoutCard.FirstName = ToCamelCase(CheckoutCard.FirstName);
				CheckoutCard.LastName = ToCamelCase(CheckoutCard.LastName);
				//continue to set the page
				if (tb_CheckOutFirstName.Text == "")
				{
					tb_CheckOutFirstName.Text = ToCamelCase(CheckoutCard.FirstName);
				}

				if (tb_CheckOutLastName.Text == "")
				{
					tb_CheckOutLastName.Text = ToCamelCase(CheckoutCard.LastName);
				}
				tb_CheckoutCardHolderTypeName.Text = CheckoutCard.CardType;
				// Adjust the Card Exp Date to reflect DataBase view of data
				// Taken from raw Format Expiration date format (Month, Year)
				// Values in to be stores as Expiration date (Year, Month)
				string sDBYear = CheckoutCard.ExpDate.Substring(2);
				// Example: a raw ExpDate of "0327" gives year "27" and month "03", so
				// CheckoutCard.ExpDate and the box both become "2703".
				string sDBMonth = CheckoutCard.ExpDate.Substring(0, 2);
				// Take MMYY and Convert to YYMM
				CheckoutCard.ExpDate = sDBYear + sDBMonth;
				tb_CheckoutCardExp.Text = sDBYear + sDBMonth;
				tb_CheckoutCardHolderNumbers.Text = "";
				// Masks all but the last four digits: a 16-digit number shows twelve asterisks
				// followed by its last four.
				for (int i = 0; i < CheckoutCard.CardNo.Length - 4; i++)
				{
					tb_CheckoutCardHolderNumbers.Text += "*";
				}
				tb_CheckoutCardHolderNumbers.Text += CheckoutCard.CardNo.Substring(CheckoutCard.CardNo.Length - 4);
			}
			else
			{
				if (oCardForm.DialogResult == true)
				{

					MessageBoxResult oResult = MessageBox.Show("Card was unrecognized. Do you wish to manualy input the card info?", "Invalid card", MessageBoxButton.YesNo);
					if (oResult == MessageBoxResult.Yes)
					{
						btn_FinalManualCardInput_Click(sender, e);
					}
				}
			}
		}

		/// <summary>
		/// Same read flow as btn_ReadCard_Click but for ContactCard. Unlike that path, it
		/// overwrites the customer and checkout names unconditionally and reports a failed read
		/// when the dialog was not accepted.
		/// </summary>
		private void btn_CustomerReadCard_Click(object sender, RoutedEventArgs e)
		{
			tb_CardHolderTypeName.Text = "";
			tb_CardExp.Text = "";
			tb_CardHolderNumbers.Text = "";

			WindowPOSReadCard oCardForm = new WindowPOSReadCard();
			oCardForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			oCardForm.Width = 300;
			oCardForm.Height = 300;
			oCardForm.ShowDialog();
			ContactCard = oCardForm.Card;

			if (ContactCard != null)
			{
				if (!CreditCardHelper.IsCreditCardValid(ContactCard.CardNo, ContactCard.CardType))
				{
					MessageBoxResult oResult = MessageBox.Show("The card that we detected was invalid. Do you wish to manualy input the card's information?", "Invalid card", MessageBoxButton.YesNo);
					if (oResult == MessageBoxResult.Yes)
					{
						btn_CustomerManualCardInput_Click(sender, e);
					}
					else
					{
						ContactCard = null;
					}
					return;
				}
				ContactCard.FirstName = ToCamelCase(ContactCard.FirstName);
				ContactCard.LastName = ToCamelCase(ContactCard.LastName);

				tb_FirstName.Text = ContactCard.FirstName;
				tb_LastName.Text = ContactCard.LastName;
				tb_CheckOutFirstName.Text = ToCamelCase(ContactCard.FirstName);
				tb_CheckOutLastName.Text = ToCamelCase(ContactCard.LastName);
				tb_CardHolderTypeName.Text = ContactCard.CardType;
				
				// Adjust the Card Exp Date to reflect DataBase view of data
				// Taken from raw Format Expiration date format (Month, Year)
				// Values in to be stores as Expiration date (Year, Month)
				string sDBYear = ContactCard.ExpDate.Substring(2);
				// Same MMYY-to-YYMM swap as the checkout path, stored back into ContactCard so
				// cb_UseCardOnFile_Click copies the swapped value.
				string sDBMonth = ContactCard.ExpDate.Substring(0, 2);
				// Take MMYY and Convert to YYMM
				ContactCard.ExpDate = sDBYear + sDBMonth;
				tb_CardExp.Text = sDBYear + sDBMonth;
				tb_CardHolderNumbers.Text = "";
				for (int i = 0; i < ContactCard.CardNo.Length - 4; i++)
				{
					tb_CardHolderNumbers.Text += "*";
				}
				tb_CardHolderNumbers.Text += ContactCard.CardNo.Substring(ContactCard.CardNo.Length - 4);
			}
			else
			{
				if (oCardForm.DialogResult == true)
				{
					MessageBoxResult oResult = MessageBox.Show("Card was unrecognized. Do you wish to manualy input the card info?", "Invalid card", MessageBoxButton.YesNo);
					if (oResult == MessageBoxResult.Yes)
					{
						btn_CustomerManualCardInput_Click(sender, e);
					}
				}
				else
				{
					MessageBox.Show("Was unable to read given card. Please try again");
				}
			}
		}

		/// <summary>
		/// Lets the user type the contact card, seeded with the current ContactCard. Results are
		/// only taken when the dialog returns true, and the expiry is shown as entered, without any
		/// swap.
		/// </summary>
		private void btn_CustomerManualCardInput_Click(object sender, RoutedEventArgs e)
		{
			var oManualCardInput = new WindowManualCardInput(ContactCard);
			oManualCardInput.Owner = this;
			oManualCardInput.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			oManualCardInput.ShowDialog();

			if (oManualCardInput.DialogResult == true)
			{
				ContactCard = oManualCardInput.Card;
				if (ContactCard != null)
				{
					ContactCard.FirstName = ToCamelCase(ContactCard.FirstName);
					ContactCard.LastName = ToCamelCase(ContactCard.LastName);
					tb_CheckOutFirstName.Text = ToCamelCase(ContactCard.FirstName);
					tb_CheckOutLastName.Text = ToCamelCase(ContactCard.LastName);

					tb_CardHolderTypeName.Text = ContactCard.CardType;
					tb_CardHolderNumbers.Text = ContactCard.CardNo;

					// Replaces the full number just written with asterisks plus the last four
					// digits.
					tb_CardHolderNumbers.Text = "";
					for (int i = 0; i < ContactCard.CardNo.Length - 4; i++)
					{
						tb_CardHolderNumbers.Text += "*";
					}
					tb_CardHolderNumbers.Text += ContactCard.CardNo.Substring(ContactCard.CardNo.Length - 4);
					tb_CardExp.Text = ContactCard.ExpDate;
				}
			}
		}

		/// <summary>
		/// Checkout counterpart of btn_CustomerManualCardInput_Click; names are not touched here,
		/// only the card type, masked number and expiry on the checkout tab.
		/// </summary>
		private void btn_FinalManualCardInput_Click(object sender, RoutedEventArgs e)
		{
			var oManualCardInput = new WindowManualCardInput(CheckoutCard);
			oManualCardInput.Owner = this;
			oManualCardInput.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			oManualCardInput.ShowDialog();

			if (oManualCardInput.DialogResult == true)
			{
				CheckoutCard = oManualCardInput.Card;

				if (CheckoutCard != null)
				{
					tb_CheckoutCardHolderTypeName.Text = CheckoutCard.CardType;
					tb_CheckoutCardHolderNumbers.Text = CheckoutCard.CardNo;
					tb_CheckoutCardHolderNumbers.Text = "";
					for (int i = 0; i < CheckoutCard.CardNo.Length - 4; i++)
					{
						tb_CheckoutCardHolderNumbers.Text += "*";
					}
					tb_CheckoutCardHolderNumbers.Text += CheckoutCard.CardNo.Substring(CheckoutCard.CardNo.Length - 4);
					tb_CheckoutCardExp.Text = CheckoutCard.ExpDate;
				}
			}
		}

		private void tb_SubTotal_LostFocus(object sender, RoutedEventArgs e)
		{
			CalculateTotalCost();
		}

		/// <summary>
		/// Turns the percentage in tb_GlobalDiscount into an amount, with negative input treated as
		/// 0. Example: 10 with a subtotal of 200.00 gives 20.00 in tb_GlobalDiscount_Amount, the
		/// box CalculateTotalCost subtracts.
		/// </summary>
		private void tb_GlobalDiscount_LostFocus(object sender, RoutedEventArgs e)
		{
			decimal iGlobalDiscount = StringHelper.ParseDecimal(tb_GlobalDiscount.Text, 0);

			if (iGlobalDiscount < 0)
				iGlobalDiscount = 0;

			tb_FinalGlobalDiscount.Text = iGlobalDiscount.ToString("F");
			decimal iDiscountCalc = iGlobalDiscount / 100;
			decimal iDiscountBottom = StringHelper.ParseDecimal(tb_FinalSubTotal.Text, 0) * iDiscountCalc;
			tb_GlobalDiscount_Amount.Text = Math.Round(iDiscountBottom, 2).ToString("F");
			CalculateTotalCost();
		}

		/// <summary>
		/// Reverse of the percentage handler: amount divided by subtotal, times 100. Example: 15
		/// off a 60.00 subtotal gives 25.00 percent. With a zero subtotal the percentage box is
		/// left unchanged, so there is no division by zero.
		/// </summary>
		private void tb_GlobalDiscount_Amount_LostFocus(object sender, RoutedEventArgs e)
		{
			decimal iGlobalDiscount = StringHelper.ParseDecimal(tb_FinalGlobalDiscount_Amount.Text, 0);
			decimal iTotalCost = StringHelper.ParseDecimal(tb_FinalSubTotal.Text, 0);
			tb_GlobalDiscount_Amount.Text = Math.Round(iGlobalDiscount, 2).ToString("F");
			if (iTotalCost > 0)
			{
				decimal iTransform = (iGlobalDiscount / iTotalCost) * 100;
				tb_GlobalDiscount.Text = Math.Round(iTransform, 2).ToString("F");
			}
			CalculateTotalCost();
		}

		/// <summary>
		/// Checkout-tab version of the percentage entry; it writes the same amount box the cart tab
		/// uses, so both tabs share one discount.
		/// </summary>
		private void tb_FinalGlobalDiscount_LostFocus(object sender, RoutedEventArgs e)
		{
			decimal iPercentage = StringHelper.ParseDecimal(tb_FinalGlobalDiscount.Text, 0);
			if (iPercentage < 0)
				iPercentage = 0;
			tb_FinalGlobalDiscount.Text = iPercentage.ToString("F");
			tb_GlobalDiscount_Amount.Text = Math.Round(StringHelper.ParseDecimal(tb_FinalSubTotal.Text, 0) * iPercentage / 100, 2).ToString("F");
			CalculateTotalCost();
		}

		/// <summary>
		/// Builds the quote request and sends it through the busy screen. Amounts are read as
		/// decimals and multiplied into integer cents, with -1 as the parse default, so an empty
		/// box becomes -100 and counts as not provided.
		/// </summary>
		private void btn_CalculateShippingTax_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string sMethod = ((ComboItem)cb_DeliveryMethod.SelectedItem).Value;
				// Example: a subtotal of 45.678 becomes 4567 cents, because the int cast
				// truncates.
				int iSubtotal = (int)(100 * StringHelper.ParseDecimal(tb_FinalSubTotal.Text, -1));
				int iShipping = (int)(100 * StringHelper.ParseDecimal(tb_FinalShippingCost.Text, -1));
				int iTax = (int)(100 * StringHelper.ParseDecimal(tb_FinalTax.Text, -1));

				// An empty cart leaves the subtotal at 0.00, so no quote is requested.
				if (iSubtotal <= 0)
				{
					MessageBox.Show("There is no items in the cart. Please add an Item.");
					return;
				}

				// Pickup needs no quote: tax and shipping are set to zero locally and the server
				// is not called.
				if (sMethod == "pickup")
				{
					tb_FinalTax.Text = 0.ToString("F");
					tb_FinalShippingCost.Text = 0.ToString("F");
					return;
				}

				if (tb_CheckOutShippingZip.Text == "")
				{
					MessageBox.Show("Please enter a zip shipping code");
					return;
				}
				// Clears the red highlight that cb_DeliveryMethod_SelectionChanged sets on an
				// empty zip.
				tb_CheckOutShippingZip.Background = Brushes.White;

				if (tb_CheckOutShippingState.Text == "")
				{
					MessageBox.Show("Please enter a State code");
					return;
				}
				tb_CheckOutShippingState.Background = Brushes.White;

				// Both boxes are blanked while the request runs; CalculateShippingAndTax refills
				// them from the reply.
				tb_FinalShippingCost.Text = "";
				tb_FinalTax.Text = "";
				ComboItem oItem = (ComboItem)cb_CheckoutShippingCountry.SelectedItem;
				StringBuilder sbCostInfo = new StringBuilder();

				sbCostInfo.Append("<root>");
				sbCostInfo.Append("<General>");
				// A value already in the box is sent as a fixed amount only when its Calc checkbox
				// is unchecked; otherwise the element is left out and the server supplies that
				// amount.
				if (iShipping >= 0)
				{
					// This is a set price, do not calculate!
					if (cb_CalcShipping.IsChecked == false)
					{
						XmlHelper.AddValueCData(sbCostInfo, "ShippingAmount", iShipping.ToString());
					}
				}
				if (iTax >= 0)
				{
					// This is a set price, do not calculate!
					if (cb_CalcTax.IsChecked == false)
					{
						XmlHelper.AddValueCData(sbCostInfo, "TaxAmount", iTax.ToString());
					}
				}
				// Falls back to US when no shipping country is selected.
				XmlHelper.AddValueCData(sbCostInfo, "CountryTo", oItem == null ? "US" : oItem.Value);
				XmlHelper.AddValueCData(sbCostInfo, "StateTo", tb_CheckOutShippingState.Text);
				XmlHelper.AddValueCData(sbCostInfo, "ZipTo", tb_CheckOutShippingZip.Text);
				XmlHelper.AddValueCData(sbCostInfo, "Method", sMethod);
				// SubTotal is appended without CDATA because it is a plain integer in cents.
				sbCostInfo.Append("<SubTotal>" + iSubtotal.ToString() + "</SubTotal>");
				sbCostInfo.Append("</General>");

				// Product lines follow the General block inside the same root; BuildProductXml
				// supplies their per-item cents fields.
				string sXmlProduct = BuildProductXml();
				sbCostInfo.Append(sXmlProduct);
				sbCostInfo.Append("</root>");

				_oBusyWindow = new WindowBusyScreen();
				// StartDialog calls CalculateShippingAndTax with the XML string as its argument,
				// and that callback applies the outcome through the Dispatcher.
				_oBusyWindow.StartDialog(new WindowBusyScreen.Callback(CalculateShippingAndTax), sbCostInfo.ToString());

			}
			catch (Exception oException)
			{
				MessageBox.Show("An error was found when attempting to calculate shipping and tax. Message: " + oException.Message);
				return;
			}
		}

		private void tb_FinalShippingCost_LostFocus(object sender, RoutedEventArgs e)
		{
			CalculateTotalCost();
		}

		/// <summary>
		/// Do not touch UI elements inside this callback. This is not the UI thread.
		/// </summary>
		/// <param name="i_sXml"></param>
		/// <returns></returns>
		private bool CalculateShippingAndTax(object i_sXml, out string o_sErrorMessage)
		{
			// Returns true once the reply is queued for the UI thread. Returns false, with
			// o_sErrorMessage set, if the request throws before that; exceptions inside the queued
			// action are not caught here.
			o_sErrorMessage = "";
			try
			{
				string sXmlCostInfo = (string)i_sXml;
				// Blocking server call made on the callback's thread; only the parsing and display
				// work below runs on the UI thread.
				string sXmlReply = ConnectionBOL.POSGetShippingAndTax(sXmlCostInfo);
				this.Dispatcher.BeginInvoke(new System.Action(() =>
				{
					lbl_ShippingError.Visibility = System.Windows.Visibility.Hidden;
					lbl_ShippingError.Text = "";

					StringBuilder sbErrorMessage = new StringBuilder();
					string sShipping = XmlHelper.GetValue(sXmlReply, "Shipping");
					string sTax = XmlHelper.GetValue(sXmlReply, "Tax");
					string sHasError = XmlHelper.GetValue(sXmlReply, "HasError");
					string sErrorMessage = XmlHelper.GetValue(sXmlReply, "ErrorMessage");
					// Server-side errors are shown in lbl_ShippingError instead of failing the
					// call, and appear after the totals are updated.
					if (sHasError == "1")
						sbErrorMessage.AppendLine(sErrorMessage);

					// Reply values are integer cents: 1250 becomes 12.50. A missing, unparseable
					// or negative value shows as 0.00.
					int iShipping = StringHelper.ParseInt32(sShipping, -1);
					if (iShipping < 0)
					{
						tb_FinalShippingCost.Text = 0.ToString("F");
					}
					else
					{
						sShipping = (((decimal)iShipping) / 100).ToString("F");
						tb_FinalShippingCost.Text = sShipping;
					}

					int iTax = StringHelper.ParseInt32(sTax, -1);
					if (iTax < 0)
					{
						tb_FinalTax.Text = 0.ToString("F");
					}
					else
					{
						sTax = (((decimal)iTax) / 100).ToString("F");
						tb_FinalTax.Text = sTax;
					}
					// Recomputes the grand total with the new shipping and tax before any error
					// text is shown.
					CalculateTotalCost();

					if (sbErrorMessage.ToString().Trim() != "")
					{
						lbl_ShippingError.Visibility = System.Windows.Visibility.Visible;
						lbl_ShippingError.Text = sbErrorMessage.ToString();
					}
				}));
				return true;
			}
			catch (Exception oException)
			{
				o_sErrorMessage = "Failed to calculate shipping and tax. Reason: " + oException.Message;
				return false;
			}
		}

		/// <summary>
		/// Reads subtotal, tax, shipping and the discount amount from their boxes, rewrites each
		/// rounded to two decimals, and puts the total in both grand total boxes. Example: 100.00 +
		/// 8.25 tax + 10.00 shipping - 5.00 discount = 113.25. Unparseable boxes count as 0 and a
		/// negative discount is ignored.
		/// </summary>
		private void CalculateTotalCost()
		{
			tb_GrandTotal.Clear();
			decimal iSubtotal = StringHelper.ParseDecimal(tb_SubTotal.Text, 0);
			// tb_SubTotal is the source here and tb_FinalSubTotal only mirrors it, on every call.
			tb_FinalSubTotal.Text = Math.Round(iSubtotal, 2).ToString("F");
			tb_SubTotal.Text = Math.Round(iSubtotal, 2).ToString("F");
			decimal iTax = StringHelper.ParseDecimal(tb_FinalTax.Text, 0);
			tb_FinalTax.Text = Math.Round(iTax, 2).ToString("F");
			decimal iShipping = StringHelper.ParseDecimal(tb_FinalShippingCost.Text, 0);
			tb_FinalShippingCost.Text = Math.Round(iShipping, 2).ToString("F");
			decimal iGlobalDiscount = StringHelper.ParseDecimal(tb_GlobalDiscount_Amount.Text, 0);
			if (iGlobalDiscount < 0)
				iGlobalDiscount = 0;

			decimal iTotal = iSubtotal + iTax + iShipping - iGlobalDiscount;
			iTotal = Math.Round(iTotal, 2);
			tb_GrandTotal.Text = iTotal.ToString("F");
			// Setting this text raises tb_FinalGrandTotal_TextChanged, so TallyTotalPaid reruns
			// after every total change.
			tb_FinalGrandTotal.Text = iTotal.ToString("F");
			// SelectedValue is the ComboItem itself and its ToString is the Text, so "Card"
			// lower-cased matches; in card mode the card amount always equals the total.
			if (cb_PaymentMethod.SelectedValue.ToString().ToLower() == "card")
			{
				tb_CardAmount.Text = iTotal.ToString("F");
			}
		}

		/// <summary>
		/// Reads the amount for the selected payment method, rounds it and rewrites that box, then
		/// compares it with tb_FinalGrandTotal. Example: 50.00 cash against 43.20 shows 6.80 change
		/// and a green paid box; 40.00 shows salmon with the change box hidden.
		/// </summary>
		public void TallyTotalPaid()
		{
			string sMethod = ((ComboItem)cb_PaymentMethod.SelectedItem).Value;
			decimal iAmountPaid = 0;

			switch (sMethod)
			{
				case "cash":
					iAmountPaid = StringHelper.ParseDecimal(tb_CashAmount.Text, 0);
					iAmountPaid = Math.Round(iAmountPaid, 2);
					tb_CashAmount.Text = iAmountPaid.ToString("F");
					break;
				case "card":
					// For card, the amount is the grand total itself, so a card payment always
					// covers it exactly.
					iAmountPaid = StringHelper.ParseDecimal(tb_GrandTotal.Text, 0);
					iAmountPaid = Math.Round(iAmountPaid, 2);
					tb_CardAmount.Text = iAmountPaid.ToString("F");
					break;
				case "check":
					iAmountPaid = StringHelper.ParseDecimal(tb_CheckAmount.Text, 0);
					iAmountPaid = Math.Round(iAmountPaid, 2);
					tb_CheckAmount.Text = iAmountPaid.ToString("F");
					break;
				case "credit":
					iAmountPaid = StringHelper.ParseDecimal(tb_StoreCreditAmount.Text, 0);
					iAmountPaid = Math.Round(iAmountPaid, 2);
					tb_StoreCreditAmount.Text = iAmountPaid.ToString("F");
					break;
				default:
					// no money paid
					break;
			}

			decimal iTotal = StringHelper.ParseDecimal(tb_FinalGrandTotal.Text, 0);

			// "C" formats with the current culture's currency symbol, unlike the "F" boxes
			// elsewhere.
			tb_AmountPaid.Text = iAmountPaid.ToString("C");
			if (iAmountPaid >= iTotal)
			{
				tb_AmountPaid.Background = Brushes.LightGreen;
				decimal iDifference = iAmountPaid - iTotal;
				if (iDifference > 0)
				{
					tb_ChangeAmount.Text = iDifference.ToString("F");
					sp_ChangeBox.Visibility = Visibility.Visible;
				}
				else
				{
					tb_ChangeAmount.Text = 0.ToString("F");
					sp_ChangeBox.Visibility = Visibility.Hidden;
				}
			}
			else
			{
				tb_AmountPaid.Background = Brushes.Salmon;
				tb_ChangeAmount.Text = 0.ToString("F");
				sp_ChangeBox.Visibility = Visibility.Hidden;
			}
		}

		private void tb_CashAmount_LostFocus(object sender, RoutedEventArgs e)
		{
			TallyTotalPaid();
		}

		private void tb_FinalGrandTotal_TextChanged(object sender, TextChangedEventArgs e)
		{
			TallyTotalPaid();
		}

		private void tb_CheckAmount_LostFocus(object sender, RoutedEventArgs e)
		{
			TallyTotalPaid();
		}

		/// <summary>
		/// Loads the contact chosen in WindowSearchContact from Session.Instance.ContactToEdit into
		/// the customer tab and its card into ContactCard, then copies the main fields onto the
		/// checkout tab.
		/// </summary>
		private void btn_SearchContact_Click(object sender, RoutedEventArgs e)
		{
			var searchWindow = new WindowSearchContact();
			searchWindow.Owner = this;
			searchWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			bool? result = searchWindow.ShowDialog();
			if (result == true)
			{
				Contact = Session.Instance.ContactToEdit;
				if (Contact == null)
				{
					return;
				}

				tb_FirstName.Text = Contact.FirstName;
				tb_LastName.Text = Contact.LastName;
				tb_EmailAddress.Text = Contact.Email;
				tb_Address1.Text = Contact.BillingAddress1;
				tb_Address2.Text = Contact.BillingAddress2;
				tb_City.Text = Contact.BillingCity;
				tb_State.Text = Contact.State;
				tb_Zip.Text = Contact.Zip;
				rtb_ContactNotes.Document.Blocks.Clear();
				rtb_ContactNotes.AppendText(Contact.Notes);

				// The DOB control is only set when the contact has one, so an empty value keeps
				// whatever date was already there.
				if (Contact.ShippingDOB != "")
				{
					ctl_DOB.SetDate(Contact.ShippingDOB);
				}
				tb_ShippingFirstName.Text = Contact.ShippingFirstName;
				tb_ShippingLastName.Text = Contact.ShippingLastName;
				tb_ShippingAddress1.Text = Contact.ShippingAddress1;
				tb_ShippingAddress2.Text = Contact.ShippingAddress2;
				tb_ShippingCity.Text = Contact.ShippingCity;
				tb_ShippingState.Text = Contact.ShippingState;
				tb_ShippingZip.Text = Contact.ShippingZip;

				// Country codes match ComboItem.Value after upper-casing; with no match the
				// previous selection stays.
				if (Contact.Country != null && Contact.Country != "")
				{
					int i = 0;
					foreach (ComboItem oItem in cb_Country.Items)
					{
						if (oItem.Value == Contact.Country.ToUpper())
						{
							cb_Country.SelectedIndex = i; break;
						}
						i++;
					}
				}
				if (Contact.ShippingCountry != null && Contact.ShippingCountry != "")
				{
					int i = 0;
					foreach (ComboItem oItem in cb_ShippingCountry.Items)
					{
						if (oItem.Value == Contact.ShippingCountry.ToUpper())
						{
							cb_ShippingCountry.SelectedIndex = i;
							break;
						}
						i++;
					}
				}

				// ParseExpDate normalises the stored expiry to MMYY; an unreadable value yields an
				// empty string after a message box.
				string sExpDate = ParseExpDate(Contact.CCExpiration);
				ContactCard = new CreditCardHelper.RawCardInfo();
				// Cards loaded from a contact are flagged for validation, and
				// btn_ProcessPayment_Click checks the number only when Validate is true.
				ContactCard.Validate = true;
				ContactCard.FirstName = Contact.FirstName;
				ContactCard.LastName = Contact.LastName;
				ContactCard.CardNo = Contact.CCNumber;
				ContactCard.CardType = Contact.CCtype;
				ContactCard.ExpDate = sExpDate;
				tb_CardHolderTypeName.Text = Contact.CCtype;
				tb_CardExp.Text = sExpDate;
				tb_CardHolderNumbers.Text = "";
				if (ContactCard.CardNo != null && ContactCard.CardNo != "")
				{
					for (int i = 0; i < ContactCard.CardNo.Length - 4; i++)
					{
						tb_CardHolderNumbers.Text += "*";
					}
					tb_CardHolderNumbers.Text += ContactCard.CardNo.Substring(ContactCard.CardNo.Length - 4);
					// Setting IsChecked in code raises no Click, so the Click event is raised by
					// hand to run cb_UseCardOnFile_Click and copy the card to checkout.
					cb_UseCardOnFile.IsChecked = true;
					cb_UseCardOnFile.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
				}

				ctl_Phone.SetNumber(Contact.Phone);
				ctl_CellPhone.SetNumber(Contact.Cell);
				ctl_ShippingPhone.SetNumber(Contact.ShippingPhone);

				if (Contact.ContactGroup != "" && Contact.ContactGroup != null)
				{
					ctrlCheckList.SetCheckedValues(Contact.ContactGroup);
				}

				tb_CheckOutFirstName.Text = tb_FirstName.Text;
				tb_CheckOutLastName.Text = tb_LastName.Text;
				tb_CheckOutZipCode.Text = tb_Zip.Text;
				tb_CheckOutShippingState.Text = tb_ShippingState.Text;
				tb_CheckOutShippingZip.Text = tb_ShippingZip.Text;

				tb_CheckoutEmailAddress.Text = tb_EmailAddress.Text;
				// Both checkout DOB controls take the text form of ctl_DOB, which is empty when no
				// date was loaded.
				ctl_CheckOutDOB.SetDate(ctl_DOB.ToString());
				ctl_QuickCheckOutDOB.SetDate(ctl_DOB.ToString());
			}
		}

		/// <summary>
		/// Posts the customer tab to the CRM as a ContactList XML holding one Contact. Card fields
		/// are encrypted with the account id; without a card they are sent as empty elements.
		/// </summary>
		private void btn_SaveContact_Click(object sender, RoutedEventArgs e)
		{
			// Reset first, so any early return below keeps btn_CustSaveAndCheckout_Click on the
			// customer tab.
			_bContactSaved = false;
			if (tb_EmailAddress.Text.Trim() == "")
			{
				MessageBox.Show("You must provide an email address");
				return;
			}

			string sDOB = ctl_DOB.ToString();
			// An empty DOB is allowed; only a non-empty one must pass DateHelper.ValidateDOB.
			if (sDOB != "")
			{
				if (DateHelper.ValidateDOB(sDOB) == false)
				{
					MessageBox.Show("The DOB provided is invalid. Please provide a DOB in the MM/DD/YYYY format.");
					return;
				}
			}

			try
			{
				StringBuilder sbInfo = new StringBuilder();
				string sError = "";
				// The account id is the key passed to DataEncrypt for each card field below.
				long iAccountId = ConnectionBOL.CRMGetAccountID(out sError);

				sbInfo.AppendLine("<Contact>");
				sbInfo.AppendLine("<Email><![CDATA[" + tb_EmailAddress.Text.Trim() + "]]></Email>");
				sbInfo.AppendLine("<FullName><![CDATA[" + tb_FirstName.Text.Trim() + " " + tb_LastName.Text.Trim() + "]]></FullName>");
				sbInfo.AppendLine("<FirstName><![CDATA[" + tb_FirstName.Text.Trim() + "]]></FirstName>");
				sbInfo.AppendLine("<LastName><![CDATA[" + tb_LastName.Text.Trim() + "]]></LastName>");
				sbInfo.AppendLine("<Phone><![CDATA[" + ctl_Phone.ToString() + "]]></Phone>");
				sbInfo.AppendLine("<CellPhone><![CDATA[" + ctl_CellPhone.ToString() + "]]></CellPhone>");
				sbInfo.AppendLine("<Address><![CDATA[" + tb_Address1.Text.Trim() + "]]></Address>");
				sbInfo.AppendLine("<City><![CDATA[" + tb_City.Text.Trim() + "]]></City>");
				sbInfo.AppendLine("<State><![CDATA[" + tb_State.Text.Trim() + "]]></State>");
				sbInfo.AppendLine("<ZIP><![CDATA[" + tb_Zip.Text.Trim() + "]]></ZIP>");
				sbInfo.AppendLine("<Country><![CDATA[" + ((ComboItem)cb_Country.SelectedItem).Value + "]]></Country>");

				// Card data is sent only when the masked number box is non-blank and a ContactCard
				// exists.
				if (tb_CardHolderNumbers.Text.Trim() != "" && ContactCard != null)
				{
					string sCardType = ContactCard.CardType;
					string sCardNumber = ContactCard.CardNo;
					string sCardExp = ContactCard.ExpDate;

					if (!CreditCardHelper.IsCreditCardValid(sCardNumber, null))
					{
						MessageBox.Show("The credit number is invalid. Please check the card again.");
						return;
					}
					string sDetectedCC = CreditCardHelper.DetectCreditCardType(sCardNumber, null);
					if (sDetectedCC == null)
					{
						MessageBox.Show("The credit number is valid but we could not detect what type of card this is. Please check the card number again.");
						return;
					}

					// When the type detected from the number differs from the stored type,
					// ignoring case, the detected type is the one saved.
					if (sDetectedCC.ToLower() != sCardType.ToLower())
					{
						sCardType = sDetectedCC;
					}

					sbInfo.AppendLine("<CardNumber><![CDATA[" + CreditCardHelper.DataEncrypt(sCardNumber, iAccountId) + "]]></CardNumber>");
					sbInfo.AppendLine("<CardExpiration><![CDATA[" + CreditCardHelper.DataEncrypt(sCardExp, iAccountId) + "]]></CardExpiration>");
					sbInfo.AppendLine("<CardType><![CDATA[" + CreditCardHelper.DataEncrypt(sCardType, iAccountId) + "]]></CardType>");
				}
				else
				{
					sbInfo.AppendLine("<CardNumber><![CDATA[" + "" + "]]></CardNumber>");
					sbInfo.AppendLine("<CardExpiration><![CDATA[" + "" + "]]></CardExpiration>");
					sbInfo.AppendLine("<CardType><![CDATA[" + "" + "]]></CardType>");
				}

				sbInfo.AppendLine("<BillingFirstName><![CDATA[" + tb_FirstName.Text.Trim() + "]]></BillingFirstName>");
				sbInfo.AppendLine("<BillingLastName><![CDATA[" + tb_LastName.Text.Trim() + "]]></BillingLastName>");
				sbInfo.AppendLine("<BillingAddress1><![CDATA[" + tb_Address1.Text.Trim() + "]]></BillingAddress1>");
				sbInfo.AppendLine("<BillingAddress2><![CDATA[" + tb_Address2.Text.Trim() + "]]></BillingAddress2>");
				sbInfo.AppendLine("<BillingCity><![CDATA[" + tb_City.Text.Trim() + "]]></BillingCity>");
				sbInfo.AppendLine("<BillingZIPCode><![CDATA[" + tb_Zip.Text.Trim() + "]]></BillingZIPCode>");
				sbInfo.AppendLine("<BillingState><![CDATA[" + tb_State.Text.Trim() + "]]></BillingState>");
				sbInfo.AppendLine("<BillingCountry><![CDATA[" + ((ComboItem)cb_Country.SelectedItem).Value + "]]></BillingCountry>");
				sbInfo.AppendLine("<BillingPhone><![CDATA[" + ctl_Phone.ToString() + "]]></BillingPhone>");

				sbInfo.AppendLine("<ShippingBirthDate><![CDATA[" + ctl_DOB.ToString() + "]]></ShippingBirthDate>");
				sbInfo.AppendLine("<ShippingFirstName><![CDATA[" + tb_ShippingFirstName.Text.Trim() + "]]></ShippingFirstName>");
				sbInfo.AppendLine("<ShippingLastName><![CDATA[" + tb_ShippingLastName.Text.Trim() + "]]></ShippingLastName>");
				sbInfo.AppendLine("<ShippingAddress1><![CDATA[" + tb_ShippingAddress1.Text.Trim() + "]]></ShippingAddress1>");
				sbInfo.AppendLine("<ShippingAddress2><![CDATA[" + tb_ShippingAddress2.Text.Trim() + "]]></ShippingAddress2>");
				sbInfo.AppendLine("<ShippingCity><![CDATA[" + tb_ShippingCity.Text.Trim() + "]]></ShippingCity>");
				sbInfo.AppendLine("<ShippingZIPCode><![CDATA[" + tb_ShippingZip.Text.Trim() + "]]></ShippingZIPCode>");
				sbInfo.AppendLine("<ShippingState><![CDATA[" + tb_ShippingState.Text.Trim() + "]]></ShippingState>");
				sbInfo.AppendLine("<ShippingCountry><![CDATA[" + ((ComboItem)cb_ShippingCountry.SelectedItem).Value + "]]></ShippingCountry>");
				sbInfo.AppendLine("<ShippingPhone><![CDATA[" + ctl_ShippingPhone.ToString() + "]]></ShippingPhone>");
				// The rich text box is read whole, from content start to end, to get its plain
				// text.
				TextRange trRange = new TextRange(rtb_ContactNotes.Document.ContentStart, rtb_ContactNotes.Document.ContentEnd);
				string sContactNotes = trRange.Text;
				sbInfo.AppendLine("<notes><![CDATA[" + sContactNotes + "]]></notes>");
				string sContactGroups = ctrlCheckList.GetCheckedValues();
				sbInfo.AppendLine("<Groups><![CDATA[" + sContactGroups + "]]></Groups>");
				sbInfo.AppendLine("</Contact>");
				// Wrapped in ContactList, whereas BuildContactXml returns a bare Contact for
				// orders.
				string sPostXml = "<ContactList>" + sbInfo.ToString() + "</ContactList>";
				try
				{
					if (ConnectionBOL.CRMPostContact(sPostXml) == false)
						MessageBox.Show("There was a problem saving this contact");
					else
					{
						_bContactSaved = true;
						MessageBox.Show("Contact successfully saved");
					}
				}
				catch (Exception oException)
				{
					MessageBox.Show("Error: Cantact failed to upload. Message" + oException.Message);
					return;
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show("Could not add user." + "\nReason: " + oException.Message, "Information");
			}
		}

		/// <summary>
		/// Empties the customer tab, its checkout copies and ContactCard. The checkout card is
		/// cleared only when Use Card On File was ticked, since only then did it come from this
		/// contact.
		/// </summary>
		private void btn_ClearContact_Click(object sender, RoutedEventArgs e)
		{
			tb_FirstName.Clear();
			tb_LastName.Clear();
			tb_EmailAddress.Clear();
			tb_Address1.Clear();
			tb_Address2.Clear();
			tb_City.Clear();
			tb_State.Clear();
			tb_Zip.Clear();
			cb_Country.SelectedIndex = 0;
			ctl_DOB.Clear();

			tb_ShippingFirstName.Clear();
			tb_ShippingLastName.Clear();
			tb_ShippingAddress1.Clear();
			tb_ShippingAddress2.Clear();
			tb_ShippingCity.Clear();
			tb_ShippingState.Clear();
			tb_ShippingZip.Clear();
			cb_ShippingCountry.SelectedIndex = 0;
			rtb_ContactNotes.Document.Blocks.Clear();
			ctl_Phone.SetNumber("");
			ctl_CellPhone.SetNumber("");
			ctl_ShippingPhone.SetNumber("");
			ctrlCheckList.Reset();

			tb_CheckOutFirstName.Clear();
			tb_CheckOutLastName.Clear();
			tb_CheckOutZipCode.Clear();
			tb_CheckOutShippingState.Clear();
			tb_CheckOutShippingZip.Clear();

			tb_CheckoutEmailAddress.Clear();
			ctl_CheckOutDOB.Clear();
			ctl_QuickCheckOutDOB.Clear();
			tb_CardHolderNumbers.Clear();
			tb_CardHolderTypeName.Clear();
			tb_CardExp.Clear();
			ContactCard = new CreditCardHelper.RawCardInfo();
			if (cb_UseCardOnFile.IsChecked == true)
			{
				cb_UseCardOnFile.IsChecked = false;
				tb_CheckoutCardHolderNumbers.Clear();
				tb_CheckoutCardExp.Clear();
				tb_CheckoutCardHolderSecurity.Clear();
				tb_CheckoutCardHolderTypeName.Clear();
				CheckoutCard = new CreditCardHelper.RawCardInfo();
			}
		}

		/// <summary>
		/// Copies billing into shipping. The country is copied by index, which works because both
		/// combos were filled with the same entries in the same order.
		/// </summary>
		private void cb_useBilling_Click(object sender, RoutedEventArgs e)
		{
			tb_ShippingFirstName.Text = tb_FirstName.Text;
			tb_ShippingLastName.Text = tb_LastName.Text;
			tb_ShippingAddress1.Text = tb_Address1.Text;
			tb_ShippingAddress2.Text = tb_Address2.Text;
			tb_ShippingCity.Text = tb_City.Text;
			tb_ShippingState.Text = tb_State.Text;
			tb_ShippingZip.Text = tb_Zip.Text;
			cb_ShippingCountry.SelectedIndex = cb_Country.SelectedIndex;
			ctl_ShippingPhone.SetNumber(ctl_Phone.ToString());
		}

		/// <summary>
		/// Refreshes products from the server and lets the user pick some. Picks whose ProductName
		/// is not already in the cart are added with quantity 1; a product already in the cart
		/// keeps its quantity.
		/// </summary>
		private void btn_SearchItems_Click(object sender, RoutedEventArgs e)
		{
			RefreshProducts();

			var oSearchItems = new WindowPOSItemSearch(_oProductList);
			oSearchItems.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			oSearchItems.ShowDialog();
			if (oSearchItems.DialogResult == true)
			{
				List<ProductInfo> oResult = oSearchItems.ResultList;
				foreach (ProductInfo oProduct in oResult)
				{
					bool boAlreadyInList = false;
					foreach (ProductInfo oInListProduct in this.ShoppingCart)
					{
						if (oProduct.ProductName == oInListProduct.ProductName)
						{
							boAlreadyInList = true;
							break;
						}
					}

					if (!boAlreadyInList)
					{
						oProduct.Quantity = 1;
						// Add selected Products to the Cart.
						this.ShoppingCart.Add(oProduct);
					}
				}

				// Do some totaling for Costs
				decimal iSubTotal = 0;
				// The subtotal is recomputed from every cart item's FinalTotal, not just the new
				// ones.
				foreach (ProductInfo prod in this.ShoppingCart)
				{
					iSubTotal += prod.FinalTotal;
				}

				tb_SubTotal.Text = iSubTotal.ToString("F");
				tb_FinalSubTotal.Text = iSubTotal.ToString("F");
				CalculateTotalCost();

				// Rebinding both views keeps them on the current ShoppingCart instance, which
				// clearing replaces.
				lv_ShoppingCart.ItemsSource = this.ShoppingCart;
				lv_FinalCart.ItemsSource = this.ShoppingCart;
				// Checkout buttons are enabled only when the cart is non-empty;
				// btn_RemoveSelectedItems_Click disables them again when the cart empties.
				if (this.ShoppingCart.Count > 0)
				{
					btn_ProcessPayment.IsEnabled = true;
					btn_QuickCheckout.IsEnabled = true;
					btn_CheckOutQuickCard.IsEnabled = true;
				}
			}
		}

		/// <summary>
		/// Removes the selected cart items by ProductName. Names are collected first because
		/// removing from ShoppingCart while enumerating SelectedItems would change that
		/// enumeration.
		/// </summary>
		private void btn_RemoveSelectedItems_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// With nothing selected, the message is shown and the loops below find nothing to
				// remove.
				if (lv_ShoppingCart.SelectedItems.Count <= 0)
				{
					MessageBox.Show("You must select at least one item to remove.");
				}

				List<string> oRemoveList = new List<string>();
				foreach (ProductInfo oProduct in lv_ShoppingCart.SelectedItems)
				{
					oRemoveList.Add(oProduct.ProductName);
				}

				foreach (string sRemoveName in oRemoveList)
				{
					int iFind = -1;
					for (int iIndex = 0; iIndex < this.ShoppingCart.Count; iIndex++)
					{
						if (sRemoveName == this.ShoppingCart.ElementAt(iIndex).ProductName)
						{
							iFind = iIndex;
							break;
						}
					}

					if (iFind >= 0)
					{
						this.ShoppingCart[iFind].Quantity = 0;
						this.ShoppingCart.RemoveAt(iFind);
					}
				}

				if (this.ShoppingCart.Count <= 0)
				{
					btn_ProcessPayment.IsEnabled = false;
					btn_QuickCheckout.IsEnabled = false;
					btn_CheckOutQuickCard.IsEnabled = false;
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show(oException.Message);
			}
		}

		/// <summary>
		/// When ticked, the checkout fields show the customer's masked card, and CheckoutCard takes
		/// ContactCard's details with the customer-tab names. The reader button is disabled so a
		/// read cannot replace that card. Unticking only re-enables the reader and keeps the copied
		/// card.
		/// </summary>
		private void cb_UseCardOnFile_Click(object sender, RoutedEventArgs e)
		{
			if (cb_UseCardOnFile.IsChecked == true)
			{
				btn_FinalReadCard.IsEnabled = false;
				tb_CheckoutCardHolderTypeName.Text = tb_CardHolderTypeName.Text;
				tb_CheckoutCardHolderNumbers.Text = tb_CardHolderNumbers.Text;
				tb_CheckoutCardExp.Text = tb_CardExp.Text;
				if (CheckoutCard == null)
				{
					CheckoutCard = new CreditCardHelper.RawCardInfo();
				}
				if (ContactCard != null)
				{
					CheckoutCard.FirstName = tb_FirstName.Text;
					CheckoutCard.LastName = tb_LastName.Text;
					CheckoutCard.CardType = ContactCard.CardType;
					CheckoutCard.CardNo = ContactCard.CardNo;
					CheckoutCard.ExpDate = ContactCard.ExpDate;
					CheckoutCard.Validate = ContactCard.Validate;
				}
			}
			else
			{
				btn_FinalReadCard.IsEnabled = true;
			}
		}



		private void btn_CustSkipAndCheckout_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex = CST_TAB_CHECKOUT;
		}

		/// <summary>
		/// Saves first and moves to checkout only if the save reached the server successfully.
		/// </summary>
		private void btn_CustSaveAndCheckout_Click(object sender, RoutedEventArgs e)
		{
			btn_SaveContact_Click(sender, e);
			if (_bContactSaved)
				tc_Tabs.SelectedIndex = CST_TAB_CHECKOUT;
		}

		private void btn_CartJumpToCheckout_Click(object sender, RoutedEventArgs e)
		{
			// Jump to Checkout.
			tc_Tabs.SelectedIndex = CST_TAB_CHECKOUT;
		}

		private void btn_CartJumpToLookUpCustomer_Click(object sender, RoutedEventArgs e)
		{
			// Jump to CUstomer tab.
			tc_Tabs.SelectedIndex = CST_TAB_CUSTOMER;
		}

		// NAVIGATION EVENTS /////////////
		private void btn_CartNext_Click(object sender, RoutedEventArgs e)
		{
			// Steps to the adjacent tab, relying on the CST_TAB order; the other Next and Prev
			// handlers below do the same.
			tc_Tabs.SelectedIndex += 1;
		}
		private void btn_OrderNext_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex += 1;
		}
		private void btn_CustPrev_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex -= 1;
		}
		private void btn_CustNext_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex += 1;
		}
		private void btn_CheckOutNext_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex += 1;
		}
		private void btn_CheckOutPrev_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex -= 1;
		}
		private void btn_OrderPrev_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex -= 1;
		}
		private void btn_EditContact_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex = CST_TAB_CUSTOMER;
		}
		private void btn_EditCart_Click(object sender, RoutedEventArgs e)
		{
			tc_Tabs.SelectedIndex = CST_TAB_CART;
		}

		/// <summary>
		/// Resets shipping to 0.00 on every change. Pickup disables the shipping box and the quote
		/// button. Other methods enable them and flag empty state or zip boxes in red until
		/// something is typed into them.
		/// </summary>
		private void cb_DeliveryMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//disable cost and tax fields
			string sMethod = ((ComboItem)cb_DeliveryMethod.SelectedItem).Value;
			tb_FinalShippingCost.Text = 0.ToString("F");
			if (sMethod == "pickup")
			{
				tb_CheckOutShippingState.Background = Brushes.White;
				tb_CheckOutShippingZip.Background = Brushes.White;
				tb_FinalShippingCost.IsEnabled = false;
				btn_CalculateShippingTax.IsEnabled = false;
				return;
			}
			else
			{
				if (tb_CheckOutShippingState.Text.Trim() == "")
				{
					tb_CheckOutShippingState.Background = Brushes.Red;
				}
				if (tb_CheckOutShippingZip.Text.Trim() == "")
				{
					tb_CheckOutShippingZip.Background = Brushes.Red;
				}
			}
			tb_FinalShippingCost.IsEnabled = true;
			btn_CalculateShippingTax.IsEnabled = true;
		}

		//http://stackoverflow.com/questions/3079975/wpf-custom-title-bar-why-textbox-is-focused-on-start
		private void OnWindowClick(object sender, MouseEventArgs e)
		{
			txtBox1.Focus();
		}

		/// <summary>
		/// Converts a decimal string to whole cents by truncation: "19.99" gives "1999" and "2.005"
		/// gives "200". Unparseable text falls back to -1 and returns "-100".
		/// </summary>
		public string ConvertDecimalToCents(string i_sDecimal)
		{
			decimal iAmount = StringHelper.ParseDecimal(i_sDecimal, -1);
			return (((int)(iAmount * 100))).ToString();
		}

		/// <summary>
		/// Contact block embedded in the order XML. Besides the saved-contact fields, it carries
		/// SendEmail from the receipt checkbox and the chosen ShippingMethod, and no card data.
		/// </summary>
		private string BuildContactXml()
		{
			StringBuilder sbContactInfo = new StringBuilder();

			sbContactInfo.Append("<Contact>");
			string sError = "";
			ConnectionBOL.CRMGetAccountID(out sError);

			XmlHelper.AddValueCData(sbContactInfo, "Email", tb_EmailAddress.Text.Trim());
			if (cb_EmailReceipt.IsChecked == true)
				XmlHelper.AddValueCData(sbContactInfo, "SendEmail", "true");
			else
				XmlHelper.AddValueCData(sbContactInfo, "SendEmail", "false");
			sbContactInfo.AppendLine("<FullName><![CDATA[" + tb_FirstName.Text.Trim() + " " + tb_LastName.Text.Trim() + "]]></FullName>");
			sbContactInfo.AppendLine("<FirstName><![CDATA[" + tb_FirstName.Text.Trim() + "]]></FirstName>");
			sbContactInfo.AppendLine("<LastName><![CDATA[" + tb_LastName.Text.Trim() + "]]></LastName>");
			sbContactInfo.AppendLine("<Phone><![CDATA[" + ctl_Phone.ToString() + "]]></Phone>");
			sbContactInfo.AppendLine("<CellPhone><![CDATA[" + ctl_CellPhone.ToString() + "]]></CellPhone>");
			sbContactInfo.AppendLine("<Address><![CDATA[" + tb_Address1.Text.Trim() + "]]></Address>");
			sbContactInfo.AppendLine("<City><![CDATA[" + tb_City.Text.Trim() + "]]></City>");
			sbContactInfo.AppendLine("<State><![CDATA[" + tb_State.Text.Trim() + "]]></State>");
			sbContactInfo.AppendLine("<ZIP><![CDATA[" + tb_Zip.Text.Trim() + "]]></ZIP>");
			sbContactInfo.AppendLine("<Country><![CDATA[" + ((ComboItem)cb_Country.SelectedItem).Value + "]]></Country>");
			sbContactInfo.AppendLine("<BillingFirstName><![CDATA[" + tb_FirstName.Text.Trim() + "]]></BillingFirstName>");
			sbContactInfo.AppendLine("<BillingLastName><![CDATA[" + tb_LastName.Text.Trim() + "]]></BillingLastName>");
			sbContactInfo.AppendLine("<BillingAddress1><![CDATA[" + tb_Address1.Text.Trim() + "]]></BillingAddress1>");
			sbContactInfo.AppendLine("<BillingAddress2><![CDATA[" + tb_Address2.Text.Trim() + "]]></BillingAddress2>");
			sbContactInfo.AppendLine("<BillingCity><![CDATA[" + tb_City.Text.Trim() + "]]></BillingCity>");
			sbContactInfo.AppendLine("<BillingZIPCode><![CDATA[" + tb_Zip.Text.Trim() + "]]></BillingZIPCode>");
			sbContactInfo.AppendLine("<BillingState><![CDATA[" + tb_State.Text.Trim() + "]]></BillingState>");
			sbContactInfo.AppendLine("<BillingCountry><![CDATA[" + ((ComboItem)cb_Country.SelectedItem).Value + "]]></BillingCountry>");
			sbContactInfo.AppendLine("<BillingPhone><![CDATA[" + ctl_Phone.ToString() + "]]></BillingPhone>");

			sbContactInfo.AppendLine("<ShippingBirthDate><![CDATA[" + ctl_DOB.ToString() + "]]></ShippingBirthDate>");
			sbContactInfo.AppendLine("<ShippingFirstName><![CDATA[" + tb_ShippingFirstName.Text.Trim() + "]]></ShippingFirstName>");
			sbContactInfo.AppendLine("<ShippingLastName><![CDATA[" + tb_ShippingLastName.Text.Trim() + "]]></ShippingLastName>");
			sbContactInfo.AppendLine("<ShippingAddress1><![CDATA[" + tb_ShippingAddress1.Text.Trim() + "]]></ShippingAddress1>");
			sbContactInfo.AppendLine("<ShippingAddress2><![CDATA[" + tb_ShippingAddress2.Text.Trim() + "]]></ShippingAddress2>");
			sbContactInfo.AppendLine("<ShippingCity><![CDATA[" + tb_ShippingCity.Text.Trim() + "]]></ShippingCity>");
			sbContactInfo.AppendLine("<ShippingZIPCode><![CDATA[" + tb_ShippingZip.Text.Trim() + "]]></ShippingZIPCode>");
			sbContactInfo.AppendLine("<ShippingState><![CDATA[" + tb_ShippingState.Text.Trim() + "]]></ShippingState>");
			sbContactInfo.AppendLine("<ShippingCountry><![CDATA[" + ((ComboItem)cb_ShippingCountry.SelectedItem).Value + "]]></ShippingCountry>");
			sbContactInfo.AppendLine("<ShippingPhone><![CDATA[" + ctl_ShippingPhone.ToString() + "]]></ShippingPhone>");
			sbContactInfo.AppendLine("<ShippingMethod><![CDATA[" + ((ComboItem)cb_DeliveryMethod.SelectedItem).Value + "]]></ShippingMethod>");
			string sContactGroups = ctrlCheckList.GetCheckedValues();
			sbContactInfo.AppendLine("<Groups><![CDATA[" + sContactGroups + "]]></Groups>");
			sbContactInfo.AppendLine("</Contact>");

			return (sbContactInfo.ToString());
		}

		/// <summary>
		/// Builds one ProductInfo element per cart item with a positive quantity, with money fields
		/// in cents. Example: price 20.00, quantity 3 and Discount 10 give price 2000, discount
		/// 1000 and discount_amount 600.
		/// </summary>
		private string BuildProductXml()
		{
			StringBuilder sbProductInfo = new StringBuilder();

			foreach (ProductInfo oProduct in this.ShoppingCart)
			{
				if (oProduct.Quantity > 0)
				{
					sbProductInfo.Append("<ProductInfo>");
					XmlHelper.AddValueCData(sbProductInfo, "id", oProduct.ProductID);
					XmlHelper.AddValueCData(sbProductInfo, "name", oProduct.ProductName);
					XmlHelper.AddValueCData(sbProductInfo, "sku", oProduct.ProductSKU);
					XmlHelper.AddValueCData(sbProductInfo, "weight", oProduct.ProductWeight);
					string sPrice = ConvertDecimalToCents(oProduct.ProductPrice.ToString());
					int iPrice = StringHelper.ParseInt32(sPrice, -1);
					XmlHelper.AddValueCData(sbProductInfo, "price", iPrice.ToString());
					XmlHelper.AddValueCData(sbProductInfo, "quantity", oProduct.Quantity.ToString());
					// Discount is treated as a percentage of price times quantity.
					decimal iCalculatedDiscount = oProduct.Discount / 100;
					decimal iDiscAmount = (oProduct.ProductPrice * oProduct.Quantity) * iCalculatedDiscount;
					string sDiscount = ConvertDecimalToCents(iDiscAmount.ToString());
					XmlHelper.AddValueCData(sbProductInfo, "discount", ConvertDecimalToCents(oProduct.Discount.ToString()));
					XmlHelper.AddValueCData(sbProductInfo, "discount_amount", sDiscount);
					XmlHelper.AddValueCData(sbProductInfo, "total", ConvertDecimalToCents(oProduct.FinalTotal.ToString()));
					sbProductInfo.Append("</ProductInfo>");
				}
			}
			return sbProductInfo.ToString();
		}

		/// <summary>
		/// Returns an empty string only when CheckoutCard is null, which btn_ProcessPayment_Click
		/// uses to detect a missing card. After a reset CheckoutCard is a new, empty RawCardInfo,
		/// so elements are still returned. Names come from the checkout boxes, not from the card.
		/// </summary>
		private string BuildCardInfoXml()
		{
			StringBuilder sbCardInfo = new StringBuilder();

			if (CheckoutCard != null)
			{
				XmlHelper.AddValueCData(sbCardInfo, "FirstName", tb_CheckOutFirstName.Text);
				XmlHelper.AddValueCData(sbCardInfo, "LastName", tb_CheckOutLastName.Text);
				XmlHelper.AddValueCData(sbCardInfo, "Type", CheckoutCard.CardType);
				XmlHelper.AddValueCData(sbCardInfo, "Number", CheckoutCard.CardNo);
				XmlHelper.AddValueCData(sbCardInfo, "Expiration", CheckoutCard.ExpDate);
				// The security code is read from its box and is not stored on CheckoutCard.
				XmlHelper.AddValueCData(sbCardInfo, "Security", tb_CheckoutCardHolderSecurity.Text);
			}

			return sbCardInfo.ToString();
		}

		/// <summary>
		/// Mirrors non-empty customer fields onto the checkout tab on each key release. An emptied
		/// field is not copied, so its checkout copy keeps the last value.
		/// </summary>
		private void tb_ContactUpdate_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (tb_FirstName.Text != "")
			{
				tb_CheckOutFirstName.Text = tb_FirstName.Text;
			}
			if (tb_LastName.Text != "")
			{
				tb_CheckOutLastName.Text = tb_LastName.Text;
			}
			if (tb_Zip.Text != "")
			{
				tb_CheckOutZipCode.Text = tb_Zip.Text;
			}
			if (tb_ShippingState.Text != "")
			{
				tb_CheckOutShippingState.Text = tb_ShippingState.Text;
			}
			if (tb_ShippingZip.Text != "")
			{
				tb_CheckOutShippingZip.Text = tb_ShippingZip.Text;
			}
			if (tb_EmailAddress.Text != "")
			{
				tb_CheckoutEmailAddress.Text = tb_EmailAddress.Text;
			}
			if (ctl_DOB.ToString() != "")
			{
				ctl_CheckOutDOB.SetDate(ctl_DOB.ToString());
			}
		}

		/// <summary>
		/// Reverse direction of tb_ContactUpdate_KeyUp, with the same rule that empty values are
		/// not copied.
		/// </summary>
		private void tb_CheckOutUpdate_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (tb_CheckOutFirstName.Text != "")
			{
				tb_FirstName.Text = tb_CheckOutFirstName.Text;
			}
			if (tb_CheckOutLastName.Text != "")
			{
				tb_LastName.Text = tb_CheckOutLastName.Text;
			}
			if (tb_CheckOutZipCode.Text != "")
			{
				tb_Zip.Text = tb_CheckOutZipCode.Text;
			}
			if (tb_CheckOutShippingZip.Text != "")
			{
				tb_ShippingZip.Text = tb_CheckOutShippingZip.Text;
			}
			if (tb_CheckOutShippingState.Text != "")
			{
				tb_ShippingState.Text = tb_CheckOutShippingState.Text;
			}
			if (tb_CheckoutEmailAddress.Text != "")
			{
				tb_EmailAddress.Text = tb_CheckoutEmailAddress.Text;
			}
			if (ctl_CheckOutDOB.ToString() != "")
			{
				ctl_DOB.SetDate(ctl_CheckOutDOB.ToString());
			}
		}

		/// <summary>
		/// A new collection replaces the cart instead of clearing it, so both list views must be
		/// rebound. The product copies are rebuilt from the session without calling the server.
		/// </summary>
		private void btn_ClearCart_Click(object sender, RoutedEventArgs e)
		{
			this.ShoppingCart = new ObservableCollection<ProductInfo>();
			lv_ShoppingCart.ItemsSource = this.ShoppingCart;
			lv_FinalCart.ItemsSource = this.ShoppingCart;

			_oProductList.Clear();
			foreach (ProductInfo prod in Session.Instance.ProductList)
			{
				ProductInfo oProductClone = (ProductInfo)prod.Clone();
				oProductClone.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(prod_PropertyChanged);
				_oProductList.Add(oProductClone);
			}
			// ClearCosts blanks the boxes, then CalculateTotalCost writes 0.00 back into them.
			ClearCosts();
			CalculateTotalCost();
		}

		private void ClearCosts()
		{
			tb_SubTotal.Clear();
			tb_GrandTotal.Clear();
			tb_GlobalDiscount.Clear();
			tb_GlobalDiscount_Amount.Clear();

			tb_FinalSubTotal.Clear();
			tb_FinalTax.Clear();
			tb_FinalShippingCost.Clear();
			tb_FinalGlobalDiscount.Clear();
			tb_FinalGrandTotal.Clear();
		}

		/// <summary>
		/// Asks for confirmation, then clears payment, customer and cart and returns to the cart
		/// tab; any answer but Yes leaves the sale untouched.
		/// </summary>
		private void btn_CancelTransaction_Click(object sender, RoutedEventArgs e)
		{

			// Displays a MessageBox using the configurations
			var messageBoxText = "Are you sure you want to cancel this transaction?";
			var caption = "Cancel Transaction";
			MessageBoxButton oButtons = MessageBoxButton.YesNo;
			MessageBoxImage oImage = MessageBoxImage.Exclamation;
			MessageBoxResult result = MessageBox.Show(messageBoxText, caption, oButtons, oImage);

			switch (result)
			{
				case MessageBoxResult.Yes:
					break;
				case MessageBoxResult.No:
					return;
				default:
					return;
			}

			CheckoutCard = new CreditCardHelper.RawCardInfo();
			ContactCard = new CreditCardHelper.RawCardInfo();
			tb_CheckoutCardExp.Clear();
			tb_CheckoutCardHolderNumbers.Clear();
			tb_CheckoutCardHolderSecurity.Clear();
			tb_CheckoutCardHolderTypeName.Clear();
			// Unticked before btn_ClearContact_Click runs, so that handler skips its own
			// checkout-card clearing.
			cb_UseCardOnFile.IsChecked = false;
			tb_CashAmount.Clear();
			tb_CardAmount.Clear();
			tb_CheckAmount.Clear();
			tb_StoreCreditAmount.Clear();
			TallyTotalPaid();
			cb_DeliveryMethod.SelectedIndex = 0;

			btn_ClearContact_Click(sender, e);
			btn_ClearCart_Click(sender, e);

			tc_Tabs.SelectedIndex = CST_TAB_CART;
		}

		/// <summary>
		/// Validates the checkout tab and asks for confirmation unless the registry setting turns
		/// the prompt off. It then builds the order XML in cents and submits it through the busy
		/// screen with SubmitOrder.
		/// </summary>
		private void btn_ProcessPayment_Click(object sender, RoutedEventArgs e)
		{
			// Actual form validation and data aggregation
			try
			{
				string sMethod = ((ComboItem)cb_DeliveryMethod.SelectedItem).Value;
				string sPayment = ((ComboItem)cb_PaymentMethod.SelectedItem).Value;

				// All amounts become integer cents by truncation. Totals default to -1 when
				// unparseable, so an empty box becomes -100 and fails the checks below; payment
				// boxes default to 0.
				int iDiscount = (int)(100 * StringHelper.ParseDecimal(tb_FinalGlobalDiscount.Text, 0));
				int iGlobalDiscount = (int)(100 * StringHelper.ParseDecimal(tb_FinalGlobalDiscount_Amount.Text, 0));
				int iShipping = (int)(100 * StringHelper.ParseDecimal(tb_FinalShippingCost.Text, -1));
				int iTax = (int)(100 * StringHelper.ParseDecimal(tb_FinalTax.Text, -1));
				int iSubtotal = (int)(100 * StringHelper.ParseDecimal(tb_FinalSubTotal.Text, -1));
				int iGrandTotal = (int)(100 * StringHelper.ParseDecimal(tb_FinalGrandTotal.Text, -1));
				int iCashAmount = (int)(100 * StringHelper.ParseDecimal(tb_CashAmount.Text, 0));
				int iChange = (int)(100 * StringHelper.ParseDecimal(tb_ChangeAmount.Text, 0));
				// Cash is sent net of change. Example: 50.00 handed over with 6.80 change posts
				// 4320.
				iCashAmount -= iChange;
				int iCardAmount = (int)(100 * StringHelper.ParseDecimal(tb_CardAmount.Text, 0));
				int iCheckAmount = (int)(100 * StringHelper.ParseDecimal(tb_CheckAmount.Text, 0));
				int iCreditAmount = (int)(100 * StringHelper.ParseDecimal(tb_StoreCreditAmount.Text, 0));

				// At least one payment amount must be positive, whichever method is selected.
				if (iCashAmount <= 0 && iCardAmount <= 0 && iCheckAmount <= 0 && iCreditAmount <= 0)
				{
					MessageBox.Show("There must be a valid payment greater then $0");
					return;
				}
				if (iGrandTotal <= 0)
				{
					MessageBox.Show("Transactions must be greater then $0.");
					return;
				}
				if (iSubtotal <= 0)
				{
					MessageBox.Show("You must have an item in you shopping cart");
					return;
				}
				if (iTax < 0)
				{
					MessageBox.Show("Tax Cannot be less then $0");
					return;
				}
				if (iShipping < 0)
				{
					MessageBox.Show("Your shipping cost cannot be less then $0");
					return;
				}
				// Names are required for every payment method except cash.
				if (tb_CheckOutFirstName.Text == "" && sPayment.ToLower() != "cash")
				{
					MessageBox.Show("Please provide a first name");
					return;
				}
				if (tb_CheckOutLastName.Text == "" && sPayment.ToLower() != "cash")
				{
					MessageBox.Show("Please provide a last name");
					return;
				}
				// The customer-tab shipping fields are required unless the delivery method is
				// pickup.
				if (sMethod != "pickup")
				{
					if (tb_ShippingAddress1.Text == "")
					{
						MessageBox.Show("Please provide a shipping address");
						return;
					}
					if (tb_ShippingCity.Text == "")
					{
						MessageBox.Show("Please provide a city to ship to");
						return;
					}
					if (cb_ShippingCountry.Text == "")
					{
						MessageBox.Show("Please provide a country to ship to. (ex. US)");
						return;
					}
					if (tb_ShippingState.Text == "")
					{
						MessageBox.Show("Please provide a state to ship to. (ex. OR)");
						return;
					}
					if (tb_ShippingZip.Text == "")
					{
						MessageBox.Show("Please provide a shipping zip code");
						return;
					}
				}
				if (cb_EmailReceipt.IsChecked == true)
				{
					if (tb_CheckoutEmailAddress.Text == "")
					{
						MessageBox.Show("Please provide an email for the reciept");
						return;
					}
					else if (!StringHelper.IsEmailAddress(tb_CheckoutEmailAddress.Text))
					{
						MessageBox.Show("Please enter a valid email address");
						return;
					}
				}
				// Card checks apply only when card is the method and the card amount is positive;
				// the number itself is checked only when the card's Validate flag is set.
				if (iCardAmount > 0 && sPayment.ToLower() == "card")
				{
					if (CheckoutCard == null)
					{
						MessageBox.Show("Please enter a valid card");
						return;
					}
					if (CheckoutCard.Validate && !CreditCardHelper.IsCreditCardValid(CheckoutCard.CardNo, null))
					{
						MessageBox.Show("Please enter a valid card number");
						return;
					}
					if (CheckoutCard.ExpDate.Length != 4)
					{
						MessageBox.Show("Please enter a valid expiration date. (e.x. MMYY)");
						return;
					}
				}

				//show an order popup
				if (!RegistryHelper.DesktopPOSDisableProcessWarning)
				{
					// The prompt shows tb_GrandTotal, which CalculateTotalCost keeps equal to
					// tb_FinalGrandTotal; closing or cancelling it stops the submit.
					bool? orderResult = new WindowPOSOrderConfirmation("Process order for " + tb_GrandTotal.Text + "?")
					{
						Owner = this,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					}.ShowDialog();

					//wait for the result
					if (orderResult == null || orderResult == false)
						return;
				}

				StringBuilder sbPostXml = new StringBuilder();
				sbPostXml.Append("<root>");

				//general finance
				sbPostXml.Append("<General>");
				sbPostXml.Append("<SubTotal>" + iSubtotal.ToString() + "</SubTotal>");
				sbPostXml.Append("<GlobalDiscount>" + iDiscount + "</GlobalDiscount>");
				sbPostXml.Append("<GlobalDiscountAmount>" + iGlobalDiscount + "</GlobalDiscountAmount>");
				sbPostXml.Append("<ShippingTotal>" + iShipping.ToString() + "</ShippingTotal>");
				sbPostXml.Append("<TaxTotal>" + iTax.ToString() + "</TaxTotal>");
				sbPostXml.Append("<GrandTotal>" + iGrandTotal.ToString() + "</GrandTotal>");
				sbPostXml.Append("<PaymentMethod>" + sPayment + "</PaymentMethod>");
				sbPostXml.Append("<PaymentArray>");
				sbPostXml.Append("<Cash>" + iCashAmount.ToString() + "</Cash>");
				sbPostXml.Append("<Card>" + iCardAmount.ToString() + "</Card>");
				// The check number is checked while the XML is being built, after the confirmation
				// prompt has already been answered.
				if (iCheckAmount > 0 && tb_CheckNumber.Text == "")
				{
					MessageBox.Show("Please enter a valid check number");
					return;
				}
				sbPostXml.Append("<Check>" + iCheckAmount.ToString() + "</Check>");
				XmlHelper.AddValueCData(sbPostXml, "CheckNumber", tb_CheckNumber.Text);
				sbPostXml.Append("<StoreCredit>" + iCreditAmount.ToString() + "</StoreCredit>");
				sbPostXml.Append("</PaymentArray>");

				//append card info to xml for post
				string sCardInfo = BuildCardInfoXml();
				// A card payment with a positive amount needs card data; every other case appends
				// CardInfo, which may be empty for non-card payments.
				if (sCardInfo == "" && sPayment.ToLower() == "card")
				{
					if (iCardAmount > 0)
					{
						MessageBox.Show("Please read in a card");
						return;
					}
				}
				else
				{
					sbPostXml.Append("<CardInfo>");
					sbPostXml.Append(sCardInfo);
					sbPostXml.Append("</CardInfo>");
				}
				//append contact info to xml for post
				string sContactInfo = BuildContactXml();
				// Contact details and CardInfo sit inside General, and the products follow after
				// it.
				sbPostXml.Append(sContactInfo);

				sbPostXml.Append("</General>");

				//also append product info to xml for post
				string sXmlProductInfo = BuildProductXml();
				sbPostXml.Append(sXmlProductInfo);

				sbPostXml.Append("</root>");

				_oBusyWindow = new WindowBusyScreen();
				_oBusyWindow.StartDialog(new WindowBusyScreen.Callback(SubmitOrder), sbPostXml.ToString());
			}
			catch (Exception oException)
			{
				MessageBox.Show("Was Unable to submit order. Message: " + oException.Message);
			}
		}

		//This is another thread. Please do mark sure to avoid using any UI elements. Use the disaptcher to write to the UI Elements.
		private bool SubmitOrder(object i_sXml, out string o_sErrorMessage)
		{
			// Runs on the busy screen's callback thread, where the submit call blocks, and all
			// window updates go through BeginInvoke. On success the queue reloads, the screen is
			// cleared and the Order tab selects the first order. On failure only the selection is
			// reset, and the message goes back through o_sErrorMessage.
			string sOrderXml;
			o_sErrorMessage = "";
			try
			{
				sOrderXml = (string)i_sXml;
				string sXmlReply = ConnectionBOL.POSSubmitOrder(sOrderXml.ToString());
				this.Dispatcher.BeginInvoke(new System.Action(() =>
				{
					string sOrderNumber = XmlHelper.GetValue(sXmlReply, "orderno");
					string sMessage = XmlHelper.GetValue(sXmlReply, "message");

					// Selecting index 0 afterwards triggers lv_OrderQueue_SelectionChanged and a
					// receipt preview.
					ReloadOrders();
					ClearScreen();
					tc_Tabs.SelectedIndex = CST_TAB_ORDER;

					if (lv_OrderQueue.Items.Count > 0)
					{
						lv_OrderQueue.SelectedIndex = 0;
					}
				}));
				return true;
			}
			catch (Exception oException)
			{
				this.Dispatcher.BeginInvoke(new System.Action(() =>
				{
					if (lv_OrderQueue.Items.Count > 0)
					{
						lv_OrderQueue.SelectedIndex = 0;
					}
				}));
				o_sErrorMessage = oException.Message;
				return false;
			}
		}

		/// <summary>
		/// Resets the sale after a successful submit: cards, payment amounts, both payment combos,
		/// delivery method, customer and checkout fields, cart and costs.
		/// </summary>
		public void ClearScreen()
		{
			CheckoutCard = new CreditCardHelper.RawCardInfo();
			ContactCard = new CreditCardHelper.RawCardInfo();
			tb_CheckoutCardExp.Clear();
			tb_CheckoutCardHolderNumbers.Clear();
			tb_CheckoutCardHolderSecurity.Clear();
			tb_CheckoutCardHolderTypeName.Clear();
			cb_UseCardOnFile.IsChecked = false;
			tb_CashAmount.Clear();
			tb_CardAmount.Clear();
			tb_CheckAmount.Clear();
			tb_StoreCreditAmount.Clear();
			// Called after the amount boxes are cleared, so the paid total and change reset to
			// zero.
			TallyTotalPaid();
			cb_PaymentMethod.SelectedIndex = 0;
			cb_QuickPaymentMethod.SelectedIndex = 0;
			cb_DeliveryMethod.SelectedIndex = 0;

			tb_FirstName.Clear();
			tb_LastName.Clear();
			tb_EmailAddress.Clear();
			tb_Address1.Clear();
			tb_Address2.Clear();
			tb_City.Clear();
			tb_State.Clear();
			tb_Zip.Clear();
			cb_Country.SelectedIndex = 0;
			ctl_DOB.Clear();
			tb_ShippingFirstName.Clear();
			tb_ShippingLastName.Clear();
			tb_ShippingAddress1.Clear();
			tb_ShippingAddress2.Clear();
			tb_ShippingCity.Clear();
			tb_ShippingState.Clear();
			tb_ShippingZip.Clear();
			cb_ShippingCountry.SelectedIndex = 0;
			ctl_Phone.SetNumber("");
			ctl_CellPhone.SetNumber("");
			ctl_ShippingPhone.SetNumber("");
			ctrlCheckList.Reset();

			tb_CheckOutFirstName.Clear();
			tb_CheckOutLastName.Clear();
			tb_CheckOutZipCode.Clear();
			tb_CheckOutShippingState.Clear();
			tb_CheckoutEmailAddress.Clear();
			ctl_CheckOutDOB.Clear();
			tb_CardHolderNumbers.Clear();
			tb_CardHolderTypeName.Clear();
			tb_CardExp.Clear();

			this.ShoppingCart = new ObservableCollection<ProductInfo>();
			lv_ShoppingCart.ItemsSource = this.ShoppingCart;
			lv_FinalCart.ItemsSource = this.ShoppingCart;

			_oProductList.Clear();
			foreach (ProductInfo prod in Session.Instance.ProductList)
			{
				ProductInfo oProductClone = (ProductInfo)prod.Clone();
				oProductClone.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(prod_PropertyChanged);
				_oProductList.Add(oProductClone);
			}
			ClearCosts();
			CalculateTotalCost();
		}

		/// <summary>
		/// Voids the selected processed order through the server after a Yes. The reply text is
		/// shown as-is, and the queue reloads, also after an error.
		/// </summary>
		private void btn_VoidOrder_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ProductOrderInfo oOrder = (ProductOrderInfo)lv_OrderQueue.SelectedItem;
				if (oOrder != null)
				{
					if (!oOrder.IsProcessed)
					{
						MessageBox.Show("Unable to void unprocessed orders.");
						return;
					}

					// Displays a MessageBox using the configurations
					string messageBoxText = "Are you sure you want to void the selected order?";
					MessageBoxImage oIcon = MessageBoxImage.Exclamation;
					MessageBoxResult result = MessageBox.Show(messageBoxText, "Void Order", MessageBoxButton.YesNo, oIcon);
					switch (result)
					{
						case MessageBoxResult.Yes:
							break;
						case MessageBoxResult.No:
							return;
						default:
							return;
					}

					//Post the void
					string sReply = ConnectionBOL.POSVoidOrder(oOrder.TransactionReference, oOrder.OrderNo, oOrder.Amount);
					//Parse the response and report to user
					MessageBox.Show(sReply);

					ReloadOrders();
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show(oException.Message);
				ReloadOrders();
			}
		}

		/// <summary>
		/// Opens the refund dialog for a processed order; the queue reloads whatever the dialog
		/// returns.
		/// </summary>
		private void btn_RefundOrder_Click(object sender, RoutedEventArgs e)
		{
			//Get the selected order
			try
			{
				ProductOrderInfo oOrder = (ProductOrderInfo)lv_OrderQueue.SelectedItem;
				if (oOrder != null)
				{
					if (!oOrder.IsProcessed)
					{
						MessageBox.Show("Unable to void unprocessed orders.");
						return;
					}

					//show the refund dialog
					var oRefundWindow = new WindowPOSRefund(oOrder);
					oRefundWindow.ShowDialog();

					//wait for the result
					if (oRefundWindow.DialogResult == true)
					{
						ReloadOrders();
					}
					else
					{
						ReloadOrders();
					}
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show(oException.Message);
				ReloadOrders();
			}
		}

		private void btn_Refresh_Click(object sender, RoutedEventArgs e)
		{
			ReloadOrders();
		}

		/// <summary>
		/// Requests the order list for the selected date range, newest first. This method does not
		/// touch lv_OrderQueue; UpdateOrderList rebuilds it when Session raises
		/// ProductOrderListChanged. A missing date throws on Value and is reported, and the wait
		/// cursor is reset on both paths.
		/// </summary>
		private void ReloadOrders()
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				string sDateStart = dp_OrderDateStart.SelectedDate.Value.ToString("yyyy-MM-dd");
				string sDateEnd = dp_OrderDateEnd.SelectedDate.Value.ToString("yyyy-MM-dd");

				ConnectionBOL.GetOrderList("date_created", "desc", sDateStart, sDateEnd);
				Mouse.OverrideCursor = null;
			}
			catch (Exception oException)
			{
				Mouse.OverrideCursor = null;
				MessageBox.Show("Could not fetch order list. Reason: " + oException.Message, "Information");
			}
		}

		/// <summary>
		/// Hides every payment panel, clears all amount boxes, shows the panel for the chosen
		/// method and retallies, so switching method discards amounts already typed.
		/// </summary>
		private void cb_PaymentMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string sMethod = ((ComboItem)cb_PaymentMethod.SelectedItem).Value;

			sp_PaymentCard.Visibility = Visibility.Hidden;
			sp_PaymentCheck.Visibility = Visibility.Hidden;
			sp_PaymentStoreCredit.Visibility = Visibility.Hidden;
			sp_PaymentCash.Visibility = Visibility.Hidden;
			tb_CardAmount.Clear();
			tb_CashAmount.Clear();
			tb_CheckAmount.Clear();
			tb_StoreCreditAmount.Clear();
			CheckRequiredFields(sMethod.ToLower());

			switch (sMethod.ToLower())
			{
				case "cash":
					sp_PaymentCash.Visibility = Visibility.Visible;
					break;
				case "card":
					sp_PaymentCard.Visibility = Visibility.Visible;
					break;
				case "check":
					sp_PaymentCheck.Visibility = Visibility.Visible;
					break;
				case "credit":
					sp_PaymentStoreCredit.Visibility = Visibility.Visible;
					break;
				default:
					break;
			}
			TallyTotalPaid();
		}

		/// <summary>
		/// Colours the checkout name labels: green when filled and red when empty, or both green
		/// for cash, since names are not required then.
		/// </summary>
		private void CheckRequiredFields(string i_sMethod)
		{
			txt_CheckOutFirstName.Foreground = Brushes.Red;
			txt_CheckOutLastName.Foreground = Brushes.Red;

			if (i_sMethod.Trim() == "cash")
			{
				txt_CheckOutFirstName.Foreground = Brushes.Green;
				txt_CheckOutLastName.Foreground = Brushes.Green;

				return;
			}

			if (tb_CheckOutFirstName.Text.Length > 0)
				txt_CheckOutFirstName.Foreground = Brushes.Green;

			if (tb_CheckOutLastName.Text.Length > 0)
				txt_CheckOutLastName.Foreground = Brushes.Green;
		}

		/// <summary>
		/// Mirrors the quick checkout choice into cb_PaymentMethod by index, which relies on Card
		/// and Cash being entries 0 and 1 in both combos. When the index changes, that assignment
		/// runs the main handler first, which hides the panels; the matching panels are then shown
		/// here.
		/// </summary>
		private void cb_QuickPaymentMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboItem oMethod = (ComboItem)cb_QuickPaymentMethod.SelectedItem;

			cb_PaymentMethod.SelectedIndex = cb_QuickPaymentMethod.SelectedIndex;
			if (oMethod != null)
			{
				if (oMethod.Value.ToLower() == "card")
				{
					CheckRequiredFields((oMethod.Value.ToLower()));
					sp_QuickPaymentCard.Visibility = Visibility.Visible;
					sp_PaymentCard.Visibility = Visibility.Visible;
					sp_QuickPaymentCash.Visibility = Visibility.Hidden;
					sp_PaymentCash.Visibility = Visibility.Hidden;
				}
				else if (oMethod.Value.ToLower() == "cash")
				{
					CheckRequiredFields((oMethod.Value.ToLower()));
					sp_QuickPaymentCash.Visibility = Visibility.Visible;
					sp_PaymentCash.Visibility = Visibility.Visible;
					sp_QuickPaymentCard.Visibility = Visibility.Hidden;
					sp_PaymentCard.Visibility = Visibility.Hidden;
				}
			}
		}

		private void btn_IssueCredit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var oCreditWindow = new WindowIssueCredit();
				oCreditWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				oCreditWindow.ShowDialog();

				//wait for the result
				if (oCreditWindow.DialogResult == true)
				{
					ReloadOrders();
				}
				else
				{
					ReloadOrders();
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show(oException.Message);
				ReloadOrders();
			}
		}

		/// <summary>
		/// Normalises a stored expiry to MMYY. Examples: "3/2014" gives "0314", "11/13" gives
		/// "1113", "122011" gives "1211", and "0314" passes through. Other lengths, or month parts
		/// longer than two digits, show a message and return an empty string.
		/// </summary>
		private string ParseExpDate(string i_sExpDate)
		{
			string sExpDate = "";

			if (i_sExpDate == "")
			{
				return "";
			}

			//11/13
			if (i_sExpDate.Contains('/'))
			{
				// Only the first two parts are used; a value without a second part returns empty.
				string[] sSplit = i_sExpDate.Split('/');
				if (sSplit.Length == 1)
				{
					MessageBox.Show("Please correct customers DOB");
					return sExpDate;
				}
				string sExpMonth = sSplit[0].Trim(); //"03" "3"
				string sExpYear = sSplit[1].Trim(); //"12" "2012"

				sExpDate = "";
				switch (sExpMonth.Length)
				{
					case 1:
						sExpDate = sExpDate + "0" + sExpMonth;
						break;
					case 2:
						sExpDate += sExpMonth;
						break;
					default:
						MessageBox.Show("Please correct customers CC expiration. Expected MMYY");
						return sExpDate;
				}

				switch (sExpYear.Length)
				{
					case 1:
						sExpDate = sExpDate + "0" + sExpYear;
						break;
					case 2:
						sExpDate += sExpYear;
						break;
					// A three-digit year keeps its last two digits, e.g. "014" gives "14".
					case 3:
						sExpDate += sExpYear.Substring(1);
						break;
					case 4:
						sExpDate += sExpYear.Substring(2);
						break;
					default:
						MessageBox.Show("Please correct customers CC expiration. Expected MMYY");
						return sExpDate;
				}

			}
			//1113
			//0314
			//122011
			else if (i_sExpDate.Length == 4)
			{
				string sMonth = i_sExpDate.Substring(0, 2);
				string sYear = i_sExpDate.Substring(2, 2);
				sExpDate = sMonth + sYear;
			}
			else if (i_sExpDate.Length == 6)
			{
				string sMonth = i_sExpDate.Substring(0, 2);
				string sYear = i_sExpDate.Substring(4, 2);
				sExpDate = sMonth + sYear;
			}
			else
			{
				MessageBox.Show("Please correct customers CC expiration. Expected MMYY");
				return sExpDate;
			}
			return sExpDate;
		}

		/// <summary>
		/// Lower-cases, then title-cases with en-US rules, so "JANE" becomes "Jane" and "mcDONALD"
		/// becomes "Mcdonald".
		/// </summary>
		public string ToCamelCase(string i_sString)
		{
			string sTemp = i_sString.ToLower();
			TextInfo txInfo = new CultureInfo("en-US", false).TextInfo;
			sTemp = txInfo.ToTitleCase(sTemp);
			return sTemp;
		}

		/// <summary>
		/// Same reset as btn_CancelTransaction_Click, without the confirmation prompt.
		/// </summary>
		private void btn_NewTransaction_Click(object sender, RoutedEventArgs e)
		{
			CheckoutCard = new CreditCardHelper.RawCardInfo();
			ContactCard = new CreditCardHelper.RawCardInfo();
			tb_CheckoutCardExp.Clear();
			tb_CheckoutCardHolderNumbers.Clear();
			tb_CheckoutCardHolderSecurity.Clear();
			tb_CheckoutCardHolderTypeName.Clear();
			cb_UseCardOnFile.IsChecked = false;
			tb_CashAmount.Clear();
			tb_CardAmount.Clear();
			tb_CheckAmount.Clear();
			tb_StoreCreditAmount.Clear();
			TallyTotalPaid();
			cb_DeliveryMethod.SelectedIndex = 0;

			btn_ClearContact_Click(sender, e);
			btn_ClearCart_Click(sender, e);

			tc_Tabs.SelectedIndex = CST_TAB_CART;
		}

		/// <summary>
		/// Removes the red highlight once the box has non-blank text.
		/// </summary>
		private void tb_CheckOutShippingState_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (tb_CheckOutShippingState.Text.Trim() != "")
			{
				tb_CheckOutShippingState.Background = Brushes.White;
			}
		}

		private void tb_CheckOutShippingZip_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (tb_CheckOutShippingZip.Text.Trim() != "")
			{
				tb_CheckOutShippingZip.Background = Brushes.White;
			}
		}

		/// <summary>
		/// Shared by both receipt checkboxes: whichever was clicked sets both boxes and both email
		/// fields to its state.
		/// </summary>
		private void cb_EmailReceipt_Click(object sender, RoutedEventArgs e)
		{
			CheckBox oCheckBox = (CheckBox)sender;
			if (oCheckBox != null)
			{
				if (oCheckBox.IsChecked == true)
				{
					cb_EmailReceipt.IsChecked = true;
					cb_QuickEmailReceipt.IsChecked = true;
					tb_CheckoutEmailAddress.IsEnabled = true;
					tb_QuickCheckoutEmailAddress.IsEnabled = true;

				}
				else
				{
					cb_EmailReceipt.IsChecked = false;
					cb_QuickEmailReceipt.IsChecked = false;
					tb_CheckoutEmailAddress.IsEnabled = false;
					tb_QuickCheckoutEmailAddress.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Reads a card first when CheckoutCard is missing or has no number, and stops if there is
		/// still none; then shows the order summary for the quick card checkout.
		/// </summary>
		private void btn_CheckOutQuickCard_Click(object sender, RoutedEventArgs e)
		{
			if (CheckoutCard == null || string.IsNullOrWhiteSpace(CheckoutCard.CardNo))
			{
				btn_ReadCard_Click(sender, e);
				if (CheckoutCard == null || string.IsNullOrWhiteSpace(CheckoutCard.CardNo))
					return;
			}

			StringBuilder sbResult = new StringBuilder("");

			sbResult.AppendLine("Please review and confirm this order");
			sbResult.AppendLine("");
			sbResult.AppendLine("Contact Information");
			sbResult.AppendLine("First Name:  " + tb_CheckOutFirstName.Text);
			sbResult.AppendLine("Last Name:   " + tb_CheckOutLastName.Text);
			sbResult.AppendLine("Billing Zip: " + tb_CheckOutZipCode.Text);

			sbResult.AppendLine("");
			sbResult.AppendLine("Pament Type: " + ((ComboItem)cb_PaymentMethod.SelectedItem).Text);
			sbResult.AppendLine("Card Information");
			sbResult.AppendLine("Card No:     " + CheckoutCard.CardNo);
			sbResult.AppendLine("Card exp:    " + CheckoutCard.ExpDate);
			sbResult.AppendLine("Card Type:   " + CheckoutCard.CardType);
			sbResult.AppendLine("");
			sbResult.AppendLine("Order Total: " + tb_FinalGrandTotal.Text);

			MessageBox.Show(sbResult.ToString(), "Confirm", MessageBoxButton.OKCancel);
		}

		private void tb_CheckOutFirstName_TextChanged(object sender, TextChangedEventArgs e)
		{
			ComboItem oItem = (ComboItem)cb_PaymentMethod.SelectedItem;

			// && binds tighter than ||, so the label is green when the name is non-blank or the
			// payment method is cash.
			if (tb_CheckOutFirstName.Text != null && tb_CheckOutFirstName.Text.Trim() != "" || oItem.Value == "cash")
			{
				txt_CheckOutFirstName.Foreground = Brushes.Green;
			}
			else
			{
				txt_CheckOutFirstName.Foreground = Brushes.Red;
			}
		}

		private void tb_CheckOutLastName_TextChanged(object sender, TextChangedEventArgs e)
		{
			ComboItem oItem = (ComboItem)cb_PaymentMethod.SelectedItem;

			if (tb_CheckOutLastName.Text != null && tb_CheckOutLastName.Text.Trim() != "" || oItem.Value == "cash")
			{
				txt_CheckOutLastName.Foreground = Brushes.Green;
			}
			else
			{
				txt_CheckOutLastName.Foreground = Brushes.Red;
			}
		}


		/// <summary>
		/// Keeps the cart-tab and checkout-tab discount modes in step: percent mode enables only
		/// the percentage boxes and dollar mode only the amount boxes.
		/// </summary>
		private void rb_Button_Click(object sender, RoutedEventArgs e)
		{
			if (rb_Percent.IsChecked == true)
			{
				rb_FinalPercent.IsChecked = true;
				rb_FinalDollar.IsChecked = false;

				tb_GlobalDiscount_Amount.IsEnabled = false;
				tb_GlobalDiscount.IsEnabled = true;
				tb_FinalGlobalDiscount_Amount.IsEnabled = false;
				tb_FinalGlobalDiscount.IsEnabled = true;
			}
			else
			{
				rb_FinalPercent.IsChecked = false;
				rb_FinalDollar.IsChecked = true;

				tb_GlobalDiscount_Amount.IsEnabled = true;
				tb_GlobalDiscount.IsEnabled = false;
				tb_FinalGlobalDiscount_Amount.IsEnabled = true;
				tb_FinalGlobalDiscount.IsEnabled = false;
			}
		}

		/// <summary>
		/// Checkout-tab counterpart of rb_Button_Click, with the same enabling rules.
		/// </summary>
		private void rb_FinalButton_Click(object sender, RoutedEventArgs e)
		{
			if (rb_FinalPercent.IsChecked == true)
			{
				rb_Percent.IsChecked = true;
				rb_Dollar.IsChecked = false;

				tb_GlobalDiscount_Amount.IsEnabled = false;
				tb_GlobalDiscount.IsEnabled = true;
				tb_FinalGlobalDiscount_Amount.IsEnabled = false;
				tb_FinalGlobalDiscount.IsEnabled = true;
			}
			else
			{
				rb_Percent.IsChecked = false;
				rb_Dollar.IsChecked = true;

				tb_GlobalDiscount_Amount.IsEnabled = true;
				tb_GlobalDiscount.IsEnabled = false;
				tb_FinalGlobalDiscount_Amount.IsEnabled = true;
				tb_FinalGlobalDiscount.IsEnabled = false;
			}
		}

		/// <summary>
		/// The three DOB controls copy to each other when one loses focus, so the one edited last
		/// wins.
		/// </summary>
		private void ctl_QuickCheckOutDOB_LostFocus(object sender, RoutedEventArgs e)
		{
			ctl_DOB.SetDate(ctl_QuickCheckOutDOB.ToString());
			ctl_CheckOutDOB.SetDate(ctl_QuickCheckOutDOB.ToString());
		}

		private void ctl_CheckOutDOB_LostFocus(object sender, RoutedEventArgs e)
		{
			ctl_QuickCheckOutDOB.SetDate(ctl_CheckOutDOB.ToString());
			ctl_DOB.SetDate(ctl_CheckOutDOB.ToString());
		}

		private void ctl_DOB_LostFocus(object sender, RoutedEventArgs e)
		{
			ctl_QuickCheckOutDOB.SetDate(ctl_DOB.ToString());
			ctl_CheckOutDOB.SetDate(ctl_DOB.ToString());
		}

		/// <summary>
		/// Joins the receipts of every selected order into one HTML page with asterisk separators
		/// and opens it in a non-modal receipt window; nothing opens when no order is selected.
		/// </summary>
		private void btn_PrintOrderWithoutCreditCard_Click(object sender, RoutedEventArgs oEvent)
		{
			int iCount = 0;
			StringBuilder sbContent = new StringBuilder("<html><head><style>");
			sbContent.Append("body { width: 800px; } \n");
			sbContent.Append("body, table { font-family: arial; font-size: 14px;}  \n");
			sbContent.Append("</style></head><body>");
			foreach (ProductOrderInfo oOrderInfo in lv_OrderQueue.SelectedItems)
			{
				try
				{
					// iCount is increased before the receipt is read, so an order whose Receipt
					// throws still counts.
					iCount++;
					sbContent.Append("************************************************************<br/>");
					sbContent.Append("************************************************************<br/>");
					sbContent.Append(oOrderInfo.Receipt);
					sbContent.Append("<br/>");
					sbContent.Append("<br/>");
				}
				catch (Exception oException)
				{
					MessageBox.Show("Could not retrieve order." + "\nReason: " + oException.Message, "Information");
				}
			}
			sbContent.Append("</body></html>");

			if (iCount > 0)
				new WindowProductReceipt(sbContent.ToString()) { Title = "View and print orders" }.Show();
		}
	}
}
