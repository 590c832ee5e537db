/*
 * A dialog for entering or editing card details. It fills its fields from the RawCardInfo it is
 * given, or starts a new one, and selects the card type automatically as the number is typed. OK
 * copies the fields into Card and checks the number against the type. On a failed check the user
 * can go on, which logs a masked number and clears Validate, or decline, which resets Card and
 * keeps the dialog open. An expired date also keeps the dialog open, and DialogResult becomes true
 * only when every check passes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowManualCardInput.xaml
    /// </summary>
    public partial class WindowManualCardInput : Window
    {
        /// <summary>
        /// The result object the caller reads. The instance passed in is updated in place, but
        /// declining an invalid card replaces it with a new, empty one.
        /// </summary>
        public NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo Card { get; set; }

        public WindowManualCardInput(NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo i_oCard)
        {
            InitializeComponent();

            // Value holds the lowercase type string that SetCardType and DetectCreditCardType
            // results are compared against.
            cb_CardType.Items.Clear();
            cb_CardType.Items.Add(new ComboItem("Visa", "visa"));
            cb_CardType.Items.Add(new ComboItem("MasterCard", "mastercard"));
            cb_CardType.Items.Add(new ComboItem("Discover", "discover"));
            cb_CardType.Items.Add(new ComboItem("Amex", "amex"));
            cb_CardType.Items.Add(new ComboItem("Diners", "diners"));

            Card = i_oCard;
            if (Card != null)
            {
                SetCardType(Card.CardType);
                tb_CardNumbers.Text = Card.CardNo;
                tb_FName.Text = Card.FirstName;
                tb_LName.Text = Card.LastName;
                // Validate starts as true and is cleared only when the user keeps a card that
                // failed the check.
                Card.Validate = true;

                // ExpDate is read as four characters, MMYY. For example, "0927" gives month "09"
                // and year "27"; any other length leaves both boxes blank.
                if (Card.ExpDate != null && Card.ExpDate.Trim() != "" && Card.ExpDate.Length == 4)
                {
                    tb_Month.Text = Card.ExpDate.Substring(0, 2);
                    tb_Year.Text = Card.ExpDate.Substring(2, 2);
                }          
            }
            else
            {
                Card = new NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo();
                Card.Validate = true;
            }
        }

        /// <summary>
        /// Scans the items and selects the one whose Value equals the type. An unknown or empty
        /// type leaves the current selection unchanged.
        /// </summary>
        private void SetCardType(string i_sType)
        {
            if (i_sType != "")
            {
                for (int iX = 0; iX < cb_CardType.Items.Count; iX++)
                {
                    ComboItem oComboItem = (ComboItem)cb_CardType.Items[iX];
                    if (i_sType == oComboItem.Value)
                    {
                        cb_CardType.SelectedIndex = iX;
                    }
                }
            }
        }

        /// <summary>
        /// A null detection result leaves the selection alone, so a type chosen by hand stays while
        /// the number is still partial or unrecognised.
        /// </summary>
        private void tb_CardNumbers_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sCardNo = tb_CardNumbers.Text.Trim();
            string sCardType = NORMEMEX.Common.Helper.CreditCardHelper.DetectCreditCardType(sCardNo, null);

            if (sCardType != null)
            {
                SetCardType(sCardType);
            }
        }

        /// <summary>
        /// Repeats the detection done on TextChanged, so a key press leads to the same selection.
        /// </summary>
        private void tb_CardNumbers_KeyUp(object sender, KeyEventArgs e)
        {
            string sCardNo = tb_CardNumbers.Text.Trim();
            string sCardType = NORMEMEX.Common.Helper.CreditCardHelper.DetectCreditCardType(sCardNo, null);

            if (sCardType != null)
            {
                SetCardType(sCardType);
            }
        }

        private void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no item selected, reading Value throws; the outer catch then shows the
                // message and the dialog stays open.
                ComboItem oComboItem = (ComboItem)cb_CardType.SelectedItem;

                Card.CardType = oComboItem.Value;
                // Month and year are joined without padding, so "9" and "27" give "927", which
                // fails the four-character checks.
                Card.ExpDate = tb_Month.Text + tb_Year.Text;
                Card.CardNo = tb_CardNumbers.Text;
                Card.FirstName = tb_FName.Text;
                Card.LastName = tb_LName.Text;

                if (!NORMEMEX.Common.Helper.CreditCardHelper.IsCreditCardValid(Card.CardNo, Card.CardType))
                {
                    MessageBoxResult oResult = MessageBox.Show("The card number and card type have been detected as invalid. Do you wish to continue?", "Warning", MessageBoxButton.YesNo);

                    if (oResult == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // Only the masked number is logged, Base64-encoded in web-safe form. A
                            // logging failure shows a message, but the card is still accepted.
                            ConnectionBOL.PostSystemLog("manual error (903) " + NORMEMEX.Common.Helper.StringHelper.Base64EncodeWebSafe("Card Number = " + MaskCardNumber(Card.CardNo) + ". Card Type = " + Card.CardType), "error");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Manual Card Input: An error was discovered! Please ensure that you are connected to the internet. Error Message: " + ex.Message);
                        }
                        Card.Validate = false;
                    }
                    else
                    {
                        // Discards the entered values and returns without setting DialogResult, so
                        // the user can correct the number.
                        Card = new NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo();
                        MessageBox.Show("Card is invalid. Please input a valid card number");
                        return;
                    }
                }

                // The expiry check also runs for cards kept despite a failed check. Returning here
                // leaves Card already updated from the fields.
                if (NORMEMEX.Common.Helper.CreditCardHelper.HasCreditCardExpired(Card.ExpDate))
                {
                    MessageBox.Show("Card has expired");
                    return;
                }

                // Splits ExpDate back into the two boxes. For example, month "1" and year "234"
                // give "1234", which is shown as "12" and "34".
                if (Card.ExpDate != null && Card.ExpDate.Trim() != "" && Card.ExpDate.Length == 4)
                {
                    tb_Month.Text = Card.ExpDate.Substring(0, 2);
                    tb_Year.Text = Card.ExpDate.Substring(2, 2);
                }      

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling does not undo fields already copied into Card by an earlier OK attempt
            // that failed a check.
            this.DialogResult = false;
        }

        /// <summary>
        /// Keeps only the last four characters visible, so "1234567890" becomes "******7890". Four
        /// characters or fewer give "****".
        /// </summary>
        private static string MaskCardNumber(string i_sCardNo)
        {
            if (string.IsNullOrEmpty(i_sCardNo) || i_sCardNo.Length <= 4)
            {
                return "****";
            }

            return new string('*', i_sCardNo.Length - 4) + i_sCardNo.Substring(i_sCardNo.Length - 4);
        }

        /// <summary>
        /// ToString returns Text, so the combo box shows the display name while Value carries the
        /// type code.
        /// </summary>
        private class ComboItem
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
    }
}
