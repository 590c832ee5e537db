/*
 * Refunds all or part of an order. The maximum comes from parsing the order's Amount string, and
 * the full option is preselected. Submit checks the chosen amount, converts it to cents and sends
 * it with the order's transaction reference and order number. The reply or the exception message
 * is shown, and the dialog closes with true on success and false on failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSRefund.xaml
    /// </summary>
    public partial class WindowPOSRefund : Window
    {

        private ProductOrderInfo _oOrder = new ProductOrderInfo();
        private decimal _iAmountMax;

        public WindowPOSRefund(ProductOrderInfo i_oOrder)
        {
            InitializeComponent();
            _oOrder = i_oOrder;
            _iAmountMax = StringHelper.ParseDecimal(i_oOrder.Amount, 0);            

            lbl_FullAmount.Content = "$" + _iAmountMax.ToString("F");
            tb_PartialAmount.Text = 0.ToString("f");
            rbn_full.IsChecked = true;
        }

        private void btn_Submit_Click(object sender, RoutedEventArgs e)
        {
            decimal dAmount = 0;

            if (rbn_full.IsChecked == true)
            {
                dAmount = _iAmountMax;
            }

            if (rbn_partial.IsChecked == true)
            {
                dAmount = StringHelper.ParseDecimal(tb_PartialAmount.Text, 0);
            }

            // The amount stays 0 when neither radio button is checked, so that case is also caught
            // here, together with zero and negative entries.
            if (dAmount <= 0)
            {
                MessageBox.Show("Please select a valid amount");
                return;
            }

            if (dAmount > _iAmountMax)
            {
                MessageBox.Show("Partial amount cannot exceed $" + _iAmountMax.ToString("F"));
                return;
            }

            // The cast truncates toward zero, so 12.345 becomes 1234 cents; the count is sent to
            // the service as a string.
            int iPaymentCents = (int)(dAmount * 100);

            try
            {
                string sResult = ConnectionBOL.POSRefundOrder(_oOrder.TransactionReference, _oOrder.OrderNo, iPaymentCents.ToString());
                MessageBox.Show(sResult);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                DialogResult = false;
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
