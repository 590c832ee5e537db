/*
 * Dialog that refunds a product order in full or in part. The constructor takes the order's amount
 * as the upper limit, shows it, and selects a full refund. Submit takes either that limit or the
 * typed partial amount and rejects values that are zero or below, or above the limit. It then
 * converts the amount to whole cents and sends it through ConnectionBOL.POSRefundOrder with the
 * order's transaction reference and number. The dialog closes with DialogResult true after a
 * reply, or false after an exception or Cancel.
 */
using System;
using System.Linq;
using System.Windows;
using NORMEMEX.Common.Helper;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSRefund.xaml
    /// </summary>
    public partial class WindowPOSRefund : Window
    {
        private ProductOrderInfo _oOrder = new ProductOrderInfo();

        private decimal _iAmountMax = 0;

        public WindowPOSRefund(ProductOrderInfo i_oOrder)
        {
            this.InitializeComponent();

            _oOrder = i_oOrder;

            // If this yields 0, every submit is rejected: a full refund gives 0, and a partial
            // amount cannot be above 0.
            _iAmountMax = StringHelper.ParseDecimal(i_oOrder.Amount, 0);

            lbl_FullAmount.Content = "$" + _iAmountMax.ToString("F");

            tb_PartialAmount.Text = 0.ToString("f");

            rbn_full.IsChecked = true;
        }

        private void btn_Submit_Click(object sender, RoutedEventArgs e)
        {
            decimal dAmount = 0;

            // If neither option is checked, dAmount stays 0 and the check below rejects it.
            if (rbn_full.IsChecked == true)
            {
                dAmount = _iAmountMax;
            }

            if (rbn_partial.IsChecked == true)
            {
                dAmount = StringHelper.ParseDecimal(tb_PartialAmount.Text, 0);
            }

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

            // The cast truncates toward zero, so a typed amount of 12.345 becomes 1234.5 and then
            // 1234 cents.
            int iAmountCents = (int)(dAmount * 100);

            //call POSRefundOrder
            try
            {
                string response = ConnectionBOL.POSRefundOrder(_oOrder.TransactionReference, _oOrder.OrderNo, iAmountCents.ToString());

                //show response from POSRefundOrder
                MessageBox.Show(response);

                // Setting DialogResult closes the modal window, and ShowDialog returns true to the
                // caller.
                DialogResult = DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

                DialogResult = DialogResult = false;
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = DialogResult = false;
        }
    }
}
