/*
 * A WPF dialog that issues a credit to a card holder and sends it to the server as XML. Card
 * details come from a card-reader dialog or are typed in. The Card property is state shared
 * between the read button and the key-up handlers, which copy typed values into it through
 * CardUpdate. Submit reads only the text boxes, checks them, builds the payload and closes the
 * dialog once the server call returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowIssueCredit.xaml
    /// </summary>
    public partial class WindowIssueCredit : Window
    {
        /// <summary>
        /// Null until a card is read or a key is released in the card number or expiry box.
        /// </summary>
        public NORMEMEX.Common.Helper.CreditCardHelper.RawCardInfo Card { get; set; }

        public WindowIssueCredit()
        {
            InitializeComponent();
        }

        private void btn_ReadCard_Click(object sender, RoutedEventArgs e)
        {
            tb_CardHolderTypeName.Text = "";
            tb_CardExp.Text = "";
            tb_CardHolderNumbers.Text = "";

            WindowPOSReadCard dialog = new WindowPOSReadCard();
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialog.Width = 300;
            dialog.Height = 300;
            dialog.ShowDialog();

            // A null Card from the reader falls through to the failure message at the end.
            Card = dialog.Card;
            if (Card != null)
            {
                // On a failed check the fields stay blank because they were cleared above, but
                // Card still holds the card that was read.
                if (!CreditCardHelper.IsCreditCardValid(Card.CardNo, Card.CardType))
                {
                    MessageBox.Show("Card was invalid please try again.");
                    return;
                }

                tb_FirstName.Text = Card.FirstName;
                tb_LastName.Text = Card.LastName;

                //Remove Padding
                tb_FirstName.Text = tb_FirstName.Text.Trim();
                tb_LastName.Text = tb_LastName.Text.Trim();

                tb_CardHolderTypeName.Text = Card.CardType;

                // The card stores expiry year first, so the halves are swapped: "2512" gives month
                // "12" and year "25", shown as "1225". Substring throws if ExpDate is shorter than
                // two characters.
                string month = Card.ExpDate.Substring(2);
                string year = Card.ExpDate.Substring(0, 2);

                tb_CardExp.Text = month + year;
                tb_CardHolderNumbers.Text = Card.CardNo;

                return;
            }

            MessageBox.Show("Was unable to read given card. Please try again");
        }

        /// <summary>
        /// Creates Card if needed, then copies the typed number and expiry into it.
        /// </summary>
        private void CardUpdate()
        {
            if (Card == null)
            {
                Card = new CreditCardHelper.RawCardInfo();
            }

            Card.CardNo = tb_CardHolderNumbers.Text;
            Card.ExpDate = tb_CardExp.Text;

            tb_CardExp.Text = Card.ExpDate;
            tb_CardHolderNumbers.Text = Card.CardNo;
        }

        private void tb_CardHolderNumbers_TextChanged(object sender, TextChangedEventArgs e)
        {
            string cardNo = tb_CardHolderNumbers.Text.Trim();
            // A null result leaves the earlier type name in place.
            string cardType = CreditCardHelper.DetectCreditCardType(cardNo, null);

            if (cardType != null)
            {
                tb_CardHolderTypeName.Text = cardType;
            }
        }

        /// <summary>
        /// Repeats the type detection and also keeps Card in step with the typed number.
        /// </summary>
        private void tb_CardHolderNumbers_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string cardNo = tb_CardHolderNumbers.Text.Trim();
            string cardType = CreditCardHelper.DetectCreditCardType(cardNo, null);

            if (cardType != null)
            {
                tb_CardHolderTypeName.Text = cardType;
            }

            CardUpdate();
        }

        private void tb_CardExp_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            CardUpdate();
        }

        private void btn_Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string first = tb_FirstName.Text;
                string last = tb_LastName.Text;
                string email = tb_EmailAddress.Text;
                string cardNo = tb_CardHolderNumbers.Text;
                string expDate = tb_CardExp.Text;
                string cardType = tb_CardHolderTypeName.Text;
                // Converts dollars to integer cents, with the cast dropping any fraction: "12.345"
                // becomes 1234.5 and then 1234. Text that cannot be parsed falls back to 0, which
                // the next check rejects.
                int amount = (int)(NORMEMEX.Common.Helper.StringHelper.ParseDecimal(tb_CreditAmount.Text, 0m) * 100);

                if (amount <= 0)
                {
                    MessageBox.Show("Credit amount must be greater then $0.00");
                    return;
                }

                // A field is only missing if it is blank or whitespace; non-blank values are sent
                // untrimmed.
                if (first.Trim() == "" || last.Trim() == "" || email.Trim() == "")
                {
                    MessageBox.Show("Missing contact information. Please ensure that all contact information is filled in");
                    return;
                }

                if (cardNo.Trim() == "" || expDate.Trim() == "" || cardType.Trim() == "")
                {
                    MessageBox.Show("Missing card information. Please ensure that all card information is filled in and valid");
                    return;
                }


                // Build our data XML
                StringBuilder sb = new StringBuilder();
                // The payload is root/data, with each field written by XmlHelper.AddValueCData.
                sb.Append("<root>");
                sb.Append("<data>");

                XmlHelper.AddValueCData(sb, "FirstName", first);
                XmlHelper.AddValueCData(sb, "LastName", last);
                XmlHelper.AddValueCData(sb, "Email", email);
                XmlHelper.AddValueCData(sb, "CardNumbers", cardNo);
                XmlHelper.AddValueCData(sb, "CardType", cardType);
                XmlHelper.AddValueCData(sb, "CardExp", expDate);
                XmlHelper.AddValueCData(sb, "Amount", amount.ToString());

                sb.Append("</data>");
                sb.Append("</root>");

                // Whatever status string the server returns is shown, and the dialog then closes
                // with a true result.
                string resultStatus = ConnectionBOL.POSIssueCredit(sb.ToString());
                MessageBox.Show(resultStatus);

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the server call, keeps the dialog open so the
                // user can try again.
                MessageBox.Show("An error occurred. Message: " + ex.Message);
            }
        }
    }
}
