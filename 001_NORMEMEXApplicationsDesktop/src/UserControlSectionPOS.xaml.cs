/*
 * Runs a point-of-sale screen. It lists products grouped by category, keeps the subtotal,
 * shipping, tax, discount and grand-total boxes in step, asks the server for shipping and tax, and
 * submits an order as an XML document. Product edits flow from each product clone's
 * PropertyChanged through prod_PropertyChanged into CalculateTotalCost. The text boxes hold
 * amounts as dollar strings, while every XML request carries whole cents. Both server calls run
 * through WindowBusyScreen.StartDialog with the XML as argument and apply their results through
 * the Dispatcher, and the order queue is rebuilt whenever Session raises ProductOrderListChanged.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionPOS.xaml
    /// </summary>
    public partial class UserControlSectionPOS : System.Windows.Controls.UserControl
    {
        public Dictionary<string, ProductInfo> _oShopingCart = new Dictionary<string, ProductInfo>();
        public Dictionary<string, int> _oShoppingCartQTY = new Dictionary<string, int>();
        public Dictionary<string, decimal> _oShoppingCartDiscount = new Dictionary<string, decimal>();

        /// <summary>
        /// Backing list for lv_OrderQueue; UpdateOrderList refills it in place from the session's
        /// order list.
        /// </summary>
        private ObservableCollection<ProductOrderInfo> _oProductOrderList = new ObservableCollection<ProductOrderInfo>();
        public ObservableCollection<ProductOrderInfo> ProductOrderList
        {


            get
            {
                return _oProductOrderList;
            }

        }


        /// <summary>
        /// Holds this screen's clones of the session products; lv_Products binds to it, and
        /// BuildProductXml and ClearCart walk it.
        /// </summary>
        private ObservableCollection<ProductInfo> _oProductList = new ObservableCollection<ProductInfo>();
        public ObservableCollection<ProductInfo> ProductList
        {
            get
            {
                return _oProductList;
            }
            set
            {
                _oProductList = value;
            }
        }

        /// <summary>
        /// Set by the card reader dialog or built by CardUpdate as the card fields are typed; a
        /// non-null value is what makes BuildCardInfoXml emit a CardInfo element.
        /// </summary>
        public CreditCardHelper.RawCardInfo Card { get; set; }
        private StringBuilder _sbCard = new StringBuilder(); 
        public WindowBusyScreen _oBusy = new WindowBusyScreen();
        /// <summary>
        /// DataContext is set to the control itself so the XAML can bind to ProductList and
        /// ProductOrderList. Products are fetched only when the session has none; otherwise
        /// lv_Products stays unbound until btn_Refresh_Click calls RefreshProducts.
        /// </summary>
        public UserControlSectionPOS()
        {
            this.InitializeComponent();
            this.DataContext = this;

            if (Session.Instance.ProductList == null || Session.Instance.ProductList.Count <= 0)
            {
                this.RefreshProducts();
            }

            // Pickup always comes first with value "pickup", the value every shipping branch
            // tests; each carrier method follows with its Abbreviation as value.
            this.cb_DeliveryMethod.Items.Clear();
            cb_DeliveryMethod.Items.Add(new ComboItem("Pickup", "pickup"));
            foreach (ProductShippingMethodInfo oMethodInfo in Session.Instance.ProductCarrierMethodList)
            {
                cb_DeliveryMethod.Items.Add(new ComboItem(oMethodInfo.Name, oMethodInfo.Abbreviation ));
            }
            this.cb_DeliveryMethod.SelectedIndex = 0;


            cb_PaymentMethod.Items.Add(new ComboItem("Card", "card"));
            cb_PaymentMethod.Items.Add(new ComboItem("Cash", "cash"));
            cb_PaymentMethod.SelectedIndex = 0;
            this._sbCard.Clear();
            this.Card = null;


            // Subscribed before ReloadOrders so that an order-list change raised by that fetch
            // still reaches UpdateOrderList.
            Session.Instance.ProductOrderListChanged += new EventHandler(Session_ProductOrderListChanged);

            this.ReloadOrders();
        }

        /// <summary>
        /// Asks for orders created from two days ago through today, newest first, with dates as
        /// yyyy-MM-dd; a failure is shown to the user rather than thrown out of the constructor.
        /// </summary>
        private void ReloadOrders()
        {
            try
            {
                string sFromDate = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd");
                string sToDate = DateTime.Now.ToString("yyyy-MM-dd");

                ConnectionBOL.GetOrderList("date_created", "desc", sFromDate, sToDate);

            }
            catch (Exception e_Ex)
            {
                MessageBox.Show("Could not fetch order list. Reason: " + e_Ex.Message, "Information");


            }
        }

        /// <summary>
        /// BeginInvoke queues UpdateOrderList on the list view's Dispatcher, so the bound
        /// collection is changed only on the UI thread whichever thread raised the event.
        /// </summary>
        private void Session_ProductOrderListChanged(object sender, EventArgs e)
        {
            this.lv_OrderQueue.Dispatcher.BeginInvoke(new NoArgDelegate(UpdateOrderList), new object[] { });

        }

       

        /// <summary>
        /// Locks the session list so code holding the same lock cannot change it while it is
        /// enumerated, then copies every order into the bound collection.
        /// </summary>
        private void UpdateOrderList()
        {
            lock (Session.Instance.ProductOrderList)
            {

                this._oProductOrderList.Clear();

                foreach (ProductOrderInfo oOrder in Session.Instance.ProductOrderList)
                {
                    this._oProductOrderList.Add(oOrder);
                }

                this.lv_OrderQueue.ItemsSource = this.ProductOrderList;
            }

        }

        /// <summary>
        /// Each product is cloned before it goes into the view, so quantities and discounts typed
        /// here are set on the clone and not on the object held in the session list. The clone's
        /// PropertyChanged is hooked so any FinalTotal change recomputes the totals.
        /// </summary>
        private void RefreshProducts()
        {
            
            ConnectionBOL.POSGetProducts();

            this._oProductList.Clear();
            foreach (ProductInfo oProduct in Session.Instance.ProductList)
            {
                ProductInfo oProductClone = (ProductInfo)oProduct.Clone();
                oProductClone.PropertyChanged += prod_PropertyChanged;
                this._oProductList.Add(oProductClone);
            }


            if (this._oProductList != null || this._oProductList.Count > 0)
            {

                this.lv_Products.ItemsSource = this.ProductList;

                // Creates View
                ICollectionView view = CollectionViewSource.GetDefaultView(this.lv_Products.ItemsSource);
                // Grouping Options
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("ProductCategory");
                // Clear and Create
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(groupDescription);
            }
        }
        /// <summary>
        /// Reacts only to FinalTotal. The subtotal is summed again over every product rather than
        /// adjusted by the change, e.g. totals of 4.50 and 3.25 give 7.75, and CalculateTotalCost
        /// then redoes the grand total.
        /// </summary>
        public void prod_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e != null && e.PropertyName == "FinalTotal")
            {
                decimal dSubTotal = new decimal();
                foreach (ProductInfo oProduct in this._oProductList)
                {
                    dSubTotal += oProduct.FinalTotal;
                }

                this.tb_SubTotal.Text = dSubTotal.ToString();

                this.CalculateTotalCost();

            }
        }

        /// <summary>
        /// The card fields are blanked first so a failed or cancelled read leaves none of the
        /// previous card shown.
        /// </summary>
        private void btn_ReadCard_Click(object sender, RoutedEventArgs e)
        {

            this.tb_CardHolderTypeName.Text = "";
            this.tb_CardExp.Text = "";
            this.tb_CardHolderNumbers.Text = "";

            // ShowDialog blocks until the reader window closes, after which its Card property
            // holds the result or null.
            WindowPOSReadCard oCardForm = new WindowPOSReadCard();
            oCardForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            oCardForm.Width = 300;
            oCardForm.Height = 300;

            oCardForm.ShowDialog();
            this.Card = oCardForm.Card;

            if (this.Card != null)
            {

                // A card that fails the helper's check is dropped, so BuildCardInfoXml will not
                // send it.
                if (!CreditCardHelper.IsCreditCardValid(this.Card.CardNo, this.Card.CardType))
                {
                    MessageBox.Show("Card was invalid please try again.");
                    this.Card = null;
                    return;
                }

                this.tb_FirstName.Text = this.Card.FirstName;
                this.tb_LastName.Text = this.Card.LastName;
                this.tb_CardHolderTypeName.Text = this.Card.CardType;

                string sYear = this.Card.ExpDate.Substring(2);
                string sMonth = this.Card.ExpDate.Substring(0, 2);
                this.tb_CardExp.Text = sYear + sMonth;
                this.tb_CardHolderNumbers.Text = this.Card.CardNo;

            }
            else
            {
                MessageBox.Show("Was unable to read given card. Please try again");
            }

        }

        /// <summary>
        /// The totals are emptied before the products are reloaded.
        /// </summary>
        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            this.tb_SubTotal.Clear();
            this.tb_Tax.Clear();
            this.tb_ShippingCost.Clear();
            this.tb_GrandTotal.Clear();

            this.RefreshProducts();

        }

        /// <summary>
        /// Pickup needs no address, so both shipping panels are collapsed; any carrier shows them.
        /// </summary>
        private void cb_DeliveryMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            string sType = ((ComboItem)cb_DeliveryMethod.SelectedItem).Value;
            if (sType == "pickup")
            {
                this.sp_ShippingInfoTop.Visibility = System.Windows.Visibility.Collapsed;
                this.sp_ShippingInfoBottom.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.sp_ShippingInfoTop.Visibility = System.Windows.Visibility.Visible;
                this.sp_ShippingInfoBottom.Visibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// The shipping and tax boxes are emptied first so a failed request cannot leave old
        /// figures beside a new subtotal.
        /// </summary>
        private void btn_CalculateShippingTax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.tb_ShippingCost.Text = "";
                this.tb_Tax.Text = "";


                string sType = ((ComboItem)cb_DeliveryMethod.SelectedItem).Value;
                // Dollars become cents by multiplying by 100 and truncating: "12.349" gives 1234.
                // An unparsable or empty subtotal defaults to -1, giving -100, so it is stopped by
                // the check below.
                int iSubTotalinCents = (int)(StringHelper.ParseDecimal(this.tb_SubTotal.Text, -1) * 100);
                if (iSubTotalinCents <= 0)
                {
                    MessageBox.Show("There is no items in the cart. Please add an Item.");
                    return;
                }

                // Pickup sets tax and shipping to zero without asking the server.
                if (sType == "pickup")
                {
                    this.tb_Tax.Text = "0";
                    this.tb_ShippingCost.Text = "0";
                    return;
                }

                if (this.tb_ZipCode.Text == "")
                {
                    MessageBox.Show("Please enter a zip code");
                    return;
                }
                if (this.tb_ShippingState.Text == "")
                {
                    MessageBox.Show("Please enter a State code");
                    return;
                }

                // The request holds destination state, zip, carrier value and subtotal in cents
                // under General, followed by one ProductInfo element per product with a quantity.
                StringBuilder sbBuilder = new StringBuilder();
                sbBuilder.Append("<root>");
                sbBuilder.Append("<General>");
                XmlHelper.AddValueCData(sbBuilder, "StateTo", this.tb_ShippingState.Text);
                XmlHelper.AddValueCData(sbBuilder, "ZipTo", this.tb_ZipCode.Text);
                XmlHelper.AddValueCData(sbBuilder, "Method", sType);
                sbBuilder.Append("<SubTotal>" + iSubTotalinCents.ToString() + "</SubTotal>");
                sbBuilder.Append("</General>");
                string sProduct = this.BuildProductXml();
                sbBuilder.Append(sProduct);
                sbBuilder.Append("</root>");


                this._oBusy = new WindowBusyScreen();

                // StartDialog runs CalculateShippingAndTax with the XML string as its object
                // argument while the busy window is shown.
                this._oBusy.StartDialog(CalculateShippingAndTax, sbBuilder.ToString());

            }
            catch (Exception e_Ex)
            {
                MessageBox.Show("An error was found when attempting to calculate shipping and tax. Message: " + e_Ex.Message);
            }

        }

        /// <summary>
        /// Returns true once the server has replied and the UI update is queued; false, with a
        /// message in o_sErrorMessage, only if the call or cast throws. Problems inside the reply
        /// are reported later by the queued action, not through the return value.
        /// </summary>
        private bool CalculateShippingAndTax(object i_sXml, out string o_sErrorMessage)
        {
            o_sErrorMessage = "";
            string sXml = "";
            try
            {
                sXml = (string)i_sXml;
                string sXmlReply = ConnectionBOL.POSGetShippingAndTax(sXml);

                // The reply is applied through BeginInvoke because the text boxes belong to the
                // control's Dispatcher thread.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    string sShipping = XmlHelper.GetValue(sXmlReply, "Shipping");
                    string sTax = XmlHelper.GetValue(sXmlReply, "Tax");

                    StringBuilder sbErrorMessage = new StringBuilder();
                    // "-1" from the server marks a failed shipping calculation; any other value is
                    // cents, so "1250" is shown as 12.50.
                    if (sShipping == "-1")
                    {
                        sbErrorMessage.AppendLine("Failed to calculate shipping for the zip code '" + this.tb_ZipCode.Text + "'. Please input a correct zip code");
                    }
                    else
                    {
                        int iShipping = StringHelper.ParseInt32(sShipping, -1);

                        decimal dcShipping = (decimal)iShipping / 100;
                        sShipping = dcShipping.ToString("F");
                        this.tb_ShippingCost.Text = sShipping;
                        

                    }

                    if (sTax == "-1")
                    {
                        sbErrorMessage.AppendLine("Failed to calculate tax for the state '" + this.tb_ShippingState.Text + "'. Please input a correct state code. (e.x. OR)");
                    }
                    else
                    {
                        int iTax = StringHelper.ParseInt32(sTax, -1);

                        decimal dcTax = (decimal)iTax / 100;
                        sTax = dcTax.ToString("F");
                        this.tb_Tax.Text = sTax;

                        
                    }

                    // The grand total is recomputed after both values are written, even when one
                    // of them failed, and the collected errors are shown together afterwards.
                    this.CalculateTotalCost();

                    if (sbErrorMessage.ToString().Trim() != "")
                    {
                        MessageBox.Show(sbErrorMessage.ToString());
                    }
                }));

                return true;
            }
            catch (Exception e_Ex)
            {
                o_sErrorMessage = "Failed to calculate shipping and tax.\r\n\n" + "Reason: " + e_Ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Validation runs in a fixed order and stops at the first failure. Empty amount boxes
        /// parse to -1 and so become -100 cents, which fails the checks below; an order therefore
        /// needs shipping and tax to have been filled, by CalculateShippingAndTax or
        /// CalculateTotalCost.
        /// </summary>
        private void btn_ProcessPayment_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                string sPaymentMethod = ((ComboItem)this.cb_PaymentMethod.SelectedItem).Value;
                string sDeliveryMethod = ((ComboItem)this.cb_DeliveryMethod.SelectedItem).Value;

                // The global discount is sent as a whole percent with 0 when the box does not
                // parse.
                int iGlobalDiscountInPencent = StringHelper.ParseInt32(this.tb_GlobalDiscount.Text, 0);

                int iShippingCostsInCents = (int)(StringHelper.ParseDecimal(this.tb_ShippingCost.Text, -1) * 100);
                int iTaxCostinCents = (int)(StringHelper.ParseDecimal(this.tb_Tax.Text, -1) * 100);
                int iSubTotalinCents = (int)(StringHelper.ParseDecimal(this.tb_SubTotal.Text, -1) * 100);
                int iGrandTotalCostsinCents = (int)(StringHelper.ParseDecimal(this.tb_GrandTotal.Text, -1) * 100);

                if (iGrandTotalCostsinCents <= 0)
                {
                    MessageBox.Show("Orders must be greater then $0.");
                    return;
                }
                if (iSubTotalinCents <= 0)
                {
                    MessageBox.Show("You must have an item in you shopping cart");
                    return;
                }
                if (iTaxCostinCents < 0)
                {
                    MessageBox.Show("You cannot have a negative discount");
                    return;
                }
                if (iShippingCostsInCents < 0)
                {
                    MessageBox.Show("Your shipping cost cannot be less then $0");
                    return;
                }

                if (this.tb_FirstName.Text == "")
                {
                    MessageBox.Show("Please provide a first name");
                    return;
                }

                if (this.tb_LastName.Text == "")
                {
                    MessageBox.Show("Please provide a last name");
                    return;
                }
                // A zip code is required for pickup as well as for delivery.
                if (this.tb_ZipCode.Text == "")
                {
                    MessageBox.Show("Please provide a zip code");
                    return;
                }

                if (sDeliveryMethod != "pickup")
                {
                    if (this.tb_ShippingAddress1.Text == "")
                    {
                        MessageBox.Show("Please provide a shipping address");
                        return;
                    }
                    if (this.tb_ShippingCity.Text == "")
                    {
                        MessageBox.Show("Please provide a city to ship to");
                        return;
                    }
                    if (this.tb_ShippingCountry.Text == "")
                    {
                        MessageBox.Show("Please provide a country to ship to. (ex. US)");
                        return;
                    }
                    if (this.tb_ShippingState.Text == "")
                    {
                        MessageBox.Show("Please provide a state to ship to. (ex. OR)");
                        return;
                    }
                }

                // An email address is checked only when a receipt is requested.
                if (this.cb_EmailReceipt.IsChecked == true)
                {
                    if (this.tb_EmailAddress.Text == "")
                    {
                        MessageBox.Show("Please provide an email for the reciept");
                        return;
                    }

                    if (!StringHelper.IsEmailAddress(this.tb_EmailAddress.Text))
                    {
                        MessageBox.Show("Please enter a valid email address");

                        return;
                    }



                }

                // Answering No cancels the order before any XML is built.
                if (MessageBox.Show("Process order for " + this.tb_GrandTotal.Text + " via " + sPaymentMethod + "?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.No)
                {
                    return;
                }


                // Layout: root holds General with all totals in cents, payment method, optional
                // CardInfo and Contact, followed by the product elements.
                StringBuilder sbBuilder = new StringBuilder();
                sbBuilder.Append("<root>");

                sbBuilder.Append("<General>");

                sbBuilder.Append("<SubTotal>" + iSubTotalinCents.ToString() + "</SubTotal>");
                sbBuilder.Append("<GlobalDiscount>"+ iGlobalDiscountInPencent + "</GlobalDiscount>");

                sbBuilder.Append("<ShippingTotal>" + iShippingCostsInCents.ToString() + "</ShippingTotal>");
                sbBuilder.Append("<TaxTotal>" + iTaxCostinCents.ToString() + "</TaxTotal>");
                sbBuilder.Append("<GrandTotal>" + iGrandTotalCostsinCents.ToString() + "</GrandTotal>");


                sbBuilder.Append("<PaymentMethod>" + sPaymentMethod + "</PaymentMethod>");

                // An empty string means no card is held; that blocks only card payments, while a
                // cash order still carries a card that was read or typed.
                string sCard = this.BuildCardInfoXml();
                if (sCard == "")
                {
                    if (sPaymentMethod == "card")
                    {
                        MessageBox.Show("Please read in a card");
                        return;
                    }
                }
                else
                {
                    sbBuilder.Append(sCard);
                }

                string sContact = this.BuildContactXml();

                sbBuilder.Append(sContact);

                sbBuilder.Append("</General>");

                string sProduct = this.BuildProductXml();

                sbBuilder.Append(sProduct);


                sbBuilder.Append("</root>");

                this._oBusy = new WindowBusyScreen();
                // StartDialog runs SubmitOrder with the finished XML while the busy window is
                // shown.
                this._oBusy.StartDialog(this.SubmitOrder, sbBuilder.ToString());
            }
            catch (Exception e_Ex)
            {
                MessageBox.Show("Was Unable to submit order. Message: " + e_Ex.Message);
            }
        }

        /// <summary>
        /// Returns true once the server reply is received and the follow-up is queued. The queued
        /// action reads orderno and message from the reply, reloads the recent orders, clears the
        /// whole form and then shows the result.
        /// </summary>
        private bool SubmitOrder(object i_sXml, out string o_sErrorMessage)
        {
            o_sErrorMessage = "";
            string sXml = "";
            try
            {
                sXml = (string)i_sXml;
                string sXmlReply = ConnectionBOL.POSSubmitOrder(sXml.ToString());

                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    string sOrderNo = XmlHelper.GetValue(sXmlReply, "orderno");
                    string sMessage = XmlHelper.GetValue(sXmlReply, "message");
                    string sResultString = "Order Number: " + sOrderNo + " " + sMessage;

                    this.ReloadOrders();

                    this.ClearAll();

                    MessageBox.Show(sResultString);
                }));

                return true;
            }
            catch (Exception e_Ex)
            {
                o_sErrorMessage = "Order submission failed. Reason: " + e_Ex.Message;


                return false;
            }

        }

        /// <summary>
        /// Combo entry whose ToString supplies the displayed Text, while Value is the code tested
        /// by the handlers and written into the XML.
        /// </summary>
        class ComboItem
        {
            public string Text;
            public string Value;
            public ComboItem(string i_sText, string i_sValue)
            {
                this.Text = i_sText;
                this.Value = i_sValue;
            }
            public override string ToString()
            {
                return this.Text;
            }
        }

        /// <summary>
        /// NoArgDelegate wraps UpdateOrderList for Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void NoArgDelegate();
        private delegate void OneArgDelegate(string i_sArg);

        /// <summary>
        /// The email panel is enabled only while the receipt box is checked.
        /// </summary>
        private void cb_EmailReceipt_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb != null)
            {
                if (cb.IsChecked == true)
                {
                    this.sp_EmailBox.IsEnabled = true;

                }
                else
                {
                    this.sp_EmailBox.IsEnabled = false;


                }
            }
        }

        private void lv_Products_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Console.WriteLine("Test");
        }

        /// <summary>
        /// Each amount box is parsed with 0 as default and written back rounded to two places, and
        /// the discount percent is clamped to 0 to 100. The discount applies to shipping and tax as
        /// well: subtotal 10.00, shipping 5.00, tax 1.00 and discount 10 give 16.00 × 90 / 100 =
        /// 14.40.
        /// </summary>
        private void CalculateTotalCost()
        {
            this.tb_GrandTotal.Clear();
            decimal dSubTotal = StringHelper.ParseDecimal(tb_SubTotal.Text, 0);
            this.tb_SubTotal.Text = Math.Round(dSubTotal, 2).ToString("F");

            decimal dShipping = StringHelper.ParseDecimal(this.tb_ShippingCost.Text, 0);
            this.tb_ShippingCost.Text = Math.Round(dShipping, 2).ToString("F");

            decimal dTax = StringHelper.ParseDecimal(this.tb_Tax.Text, 0);
            this.tb_Tax.Text = Math.Round(dTax, 2).ToString("F");

            decimal dDiscount = StringHelper.ParseDecimal(this.tb_GlobalDiscount.Text, 0);
            if (dDiscount < 0)
            {
                dDiscount = 0;
            }
            if (dDiscount > 100)
            {
                dDiscount = 100;
            }


            decimal dGrandTotal = (dSubTotal + dShipping + dTax) * (100 - dDiscount) / 100;
            dGrandTotal = Math.Round(dGrandTotal, 2);

            this.tb_GrandTotal.Text = dGrandTotal.ToString("F");

        }

        /// <summary>
        /// Truncates rather than rounds: "12.345" becomes 1234.5 and then "1234". Text that does
        /// not parse uses the default -1 and yields "-100".
        /// </summary>
        public string ConvertDecimalToCents(string i_sDecimal)
        {
            decimal dcPrice = StringHelper.ParseDecimal(i_sDecimal, -1);


            return ((int)(dcPrice * 100)).ToString();
        }

        private void tb_SubTotal_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CalculateTotalCost();
        }

        /// <summary>
        /// ShippingMethod carries the display Text of the delivery choice, not its Value, and
        /// SendEmail is "true" only when the receipt box is checked.
        /// </summary>
        private string BuildContactXml()
        {


            string sDeliveryMethodName = ((ComboItem)this.cb_DeliveryMethod.SelectedItem).Text;


            StringBuilder sb = new StringBuilder();
            sb.Append("<Contact>");
            XmlHelper.AddValueCData(sb, "FirstName", this.tb_FirstName.Text);
            XmlHelper.AddValueCData(sb, "LastName", this.tb_LastName.Text);
            XmlHelper.AddValueCData(sb, "DOB", this.tb_DOB.Text);
            XmlHelper.AddValueCData(sb, "Email", this.tb_EmailAddress.Text);
            if (this.cb_EmailReceipt.IsChecked == true)
            {
                XmlHelper.AddValueCData(sb, "SendEmail", "true");
            }
            else
            {
                XmlHelper.AddValueCData(sb, "SendEmail", "false");
            }

            XmlHelper.AddValueCData(sb, "Address1", this.tb_ShippingAddress1.Text);
            XmlHelper.AddValueCData(sb, "Address2", this.tb_ShippingAddress2.Text);
            XmlHelper.AddValueCData(sb, "City", this.tb_ShippingCity.Text);
            XmlHelper.AddValueCData(sb, "State", this.tb_ShippingState.Text);
            XmlHelper.AddValueCData(sb, "Zip", this.tb_ZipCode.Text);
            XmlHelper.AddValueCData(sb, "Country", this.tb_ShippingCountry.Text);

            XmlHelper.AddValueCData(sb, "ShippingMethod", sDeliveryMethodName);
            sb.Append("</Contact>");

            return sb.ToString();
        }

        /// <summary>
        /// Only products with a quantity above zero are sent; price and line total go out in cents.
        /// </summary>
        private string BuildProductXml()
        {
            StringBuilder sbProducts = new StringBuilder();
            foreach (ProductInfo oProduct in this.ProductList)
            {
                if (oProduct.Quantity > 0)
                {
                    sbProducts.Append("<ProductInfo>");
                    XmlHelper.AddValueCData(sbProducts, "id", oProduct.ProductID);
                    XmlHelper.AddValueCData(sbProducts, "name", oProduct.ProductName);
                    XmlHelper.AddValueCData(sbProducts, "sku", oProduct.ProductSKU);
                    XmlHelper.AddValueCData(sbProducts, "weight", oProduct.ProductWeight);
                    XmlHelper.AddValueCData(sbProducts, "price", this.ConvertDecimalToCents(oProduct.ProductPrice.ToString()));
                    XmlHelper.AddValueCData(sbProducts, "quantity", oProduct.Quantity.ToString());
                    XmlHelper.AddValueCData(sbProducts, "total", this.ConvertDecimalToCents(oProduct.FinalTotal.ToString()));
                    sbProducts.Append("</ProductInfo>");
                }
            }
            return sbProducts.ToString();
        }

        /// <summary>
        /// The security code comes from the text box rather than from Card; with no Card the result
        /// is an empty string, which the caller treats as no card.
        /// </summary>
        private string BuildCardInfoXml()
        {
            StringBuilder sbCardInfo = new StringBuilder();
            if (this.Card != null)
            {
                
                sbCardInfo.Append("<CardInfo>");
                XmlHelper.AddValueCData(sbCardInfo, "Type", this.Card.CardType);
                XmlHelper.AddValueCData(sbCardInfo, "Number", this.Card.CardNo);
                XmlHelper.AddValueCData(sbCardInfo, "Expiration", this.Card.ExpDate);
                XmlHelper.AddValueCData(sbCardInfo, "Security", this.tb_CardHolderSecurity.Text);


                sbCardInfo.Append("</CardInfo>");
            }

            return sbCardInfo.ToString();
        }

        private void tb_GlobalDiscount_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CalculateTotalCost();
        }

        /// <summary>
        /// Updates the shown card type whenever the helper recognises the number; a null result
        /// leaves the previous type in place.
        /// </summary>
        private void tb_CardHolderNumbers_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sCardNumber = this.tb_CardHolderNumbers.Text.Trim();
            string sCardType = CreditCardHelper.DetectCreditCardType(sCardNumber, null);
            if (sCardType != null)
            {
                this.tb_CardHolderTypeName.Text = sCardType;
            }
        }

        /// <summary>
        /// Besides detecting the type, this copies the typed number into Card through CardUpdate.
        /// </summary>
        private void tb_CardHolderNumbers_KeyUp(object sender, KeyEventArgs e)
        {
            string sCardNumber = this.tb_CardHolderNumbers.Text.Trim();
            string sCardType = CreditCardHelper.DetectCreditCardType(sCardNumber, null);
            if (sCardType != null)
            {
                this.tb_CardHolderTypeName.Text = sCardType;
            }
            this.CardUpdate();
        }

        /// <summary>
        /// Creates Card on first use, so typing a number or expiry by hand is enough for
        /// BuildCardInfoXml to include a card.
        /// </summary>
        private void CardUpdate()
        {
            if (this.Card == null)
            {
                this.Card = new CreditCardHelper.RawCardInfo();
            }

            this.Card.CardNo = this.tb_CardHolderNumbers.Text;
            this.Card.ExpDate = this.tb_CardExp.Text;
        }

        private void tb_CardExp_KeyUp(object sender, KeyEventArgs e)
        {
            this.CardUpdate();
        }

        /// <summary>
        /// Zeroes quantity and discount on every product and sets all four amount boxes to 0.00.
        /// </summary>
        public void ClearCart()
        {
            foreach (ProductInfo oProduct in this._oProductList)
            {
                oProduct.Quantity = 0;
                oProduct.Discount = 0;
            }
            this.tb_SubTotal.Text = (0).ToString("F");
            this.tb_ShippingCost.Text = (0).ToString("F");
            this.tb_Tax.Text = (0).ToString("F");
            this.tb_GrandTotal.Text = (0).ToString("F");


            // Clearing ItemsSource and setting it again makes the list view rebuild its rows from
            // the reset products.
            this.lv_Products.ItemsSource = null;
            this.lv_Products.ItemsSource = this.ProductList;

        }

        /// <summary>
        /// Clears the cart, contact, address and card fields and drops Card; tb_DOB and
        /// tb_GlobalDiscount keep their text.
        /// </summary>
        public void ClearAll()
        {
            this.ClearCart();
            this.tb_FirstName.Text = "";
            this.tb_LastName.Text = "";
            this.tb_EmailAddress.Text = "";
            this.tb_ShippingAddress1.Text = "";
            this.tb_ShippingAddress2.Text = "";
            this.tb_ShippingCity.Text = "";
            this.tb_ShippingState.Text = "";
            this.tb_ZipCode.Text = "";
            this.tb_ShippingCountry.Text = "";

            if (this.Card != null)
            {
                this.Card = null;
            }

            this.tb_CardExp.Text = "";
            this.tb_CardHolderNumbers.Text = "";
            this.tb_CardHolderSecurity.Text = "";
            this.tb_CardHolderTypeName.Text = "";
        }

        private void btn_ClearCart_Click(object sender, RoutedEventArgs e)
        {
            this.ClearCart();
        }

        private void btn_ClearAll_Click(object sender, RoutedEventArgs e)
        {
            this.ClearAll();

        }

        /// <summary>
        /// When the search dialog returns true, the chosen contact is read from
        /// Session.Instance.ContactToEdit and copied into the name, email, DOB and address fields;
        /// the zip code box is left as it was.
        /// </summary>
        private void btn_SearchContact_Click(object sender, RoutedEventArgs e)
        {
            WindowSearchContact oSearchWindow = new WindowSearchContact();
            if (oSearchWindow.ShowDialog() == true)
            {
                ContactInfo oContact = Session.Instance.ContactToEdit;
                this.tb_EmailAddress.Text = oContact.Email;
                this.tb_DOB.Text = oContact.ShippingDOB;
                this.tb_FirstName.Text = oContact.FirstName;
                this.tb_LastName.Text = oContact.LastName;
                this.tb_ShippingAddress1.Text = oContact.ShippingAddress1;
                this.tb_ShippingAddress2.Text = oContact.ShippingAddress2;
                this.tb_ShippingCity.Text = oContact.ShippingCity;
                this.tb_ShippingCountry.Text = oContact.ShippingCountry;
                this.tb_ShippingState.Text = oContact.ShippingState;
            }
        }

        /// <summary>
        /// A valid, unused email address is required before the add window opens, and any existing
        /// contact with that address stops the save.
        /// </summary>
        private void btn_SaveContact_Click(object sender, RoutedEventArgs e)
        {
            if (this.tb_EmailAddress.Text == "")
            {
                MessageBox.Show("Please provide an email address");
                return;
            }
            if (!StringHelper.IsEmailAddress(this.tb_EmailAddress.Text))
            {
                MessageBox.Show("Please provide a valid email address");

                return;
            }
            List<ContactInfo> oUserList = ConnectionBOL.POSSearchContacts(this.tb_EmailAddress.Text);


            if (oUserList.Count > 0)
            {
                MessageBox.Show("Email address is already in use. Please edit this contact throught the CMS or the Contact Managment section of the desktop.");
                return;
            }

            ContactInfo oContactInfo = new ContactInfo();
            oContactInfo.Email = this.tb_EmailAddress.Text;
            oContactInfo.ShippingDOB = this.tb_DOB.Text;
            oContactInfo.FirstName = this.tb_FirstName.Text;
            oContactInfo.LastName = this.tb_LastName.Text;
            oContactInfo.ShippingAddress1 = this.tb_ShippingAddress1.Text;
            oContactInfo.ShippingAddress2 = this.tb_ShippingAddress2.Text;
            oContactInfo.ShippingCity = this.tb_ShippingCity.Text;
            oContactInfo.ShippingCountry = this.tb_ShippingCountry.Text;
            oContactInfo.ShippingState = this.tb_ShippingState.Text;

            // The add window starts from the fields already typed, and on success the saved
            // contact is read back from Session.Instance.ContactToEdit into the form.
            var oAddWindow = new WindowContactAdd(oContactInfo, true);
            oAddWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (oAddWindow.ShowDialog() == true)
            {
                ContactInfo oUserInfo = Session.Instance.ContactToEdit;
                this.tb_EmailAddress.Text = oUserInfo.Email;
                this.tb_DOB.Text = oUserInfo.ShippingDOB;
                this.tb_FirstName.Text = oUserInfo.FirstName;
                this.tb_LastName.Text = oUserInfo.LastName;
                this.tb_ShippingAddress1.Text = oUserInfo.ShippingAddress1;
                this.tb_ShippingAddress2.Text = oUserInfo.ShippingAddress2;
                this.tb_ShippingCity.Text = oUserInfo.ShippingCity;
                this.tb_ShippingCountry.Text = oUserInfo.ShippingCountry;
                this.tb_ShippingState.Text = oUserInfo.ShippingState;
            }
        }






    }
}
