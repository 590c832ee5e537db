/*
 * Collects keystrokes from a card reader that types the swiped data as text, and parses the whole
 * buffer again after every input event. The window turns red while the buffer does not parse and
 * green once it does. A trailing newline or carriage return marks the end of the swipe and closes
 * the dialog with true either way. Callers read Card, which is null after a parse failure and
 * otherwise carries a Validate flag, and RawCardData for the raw text.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSReadCard.xaml
    /// </summary>
    public partial class WindowPOSReadCard : Window
    {
        private StringBuilder _sbCard = new StringBuilder();

        public CreditCardHelper.RawCardInfo Card { get; set; }
        public string RawCardData
        {
            get
            {
                return _sbCard.ToString();
            }

        }
        public WindowPOSReadCard()
        {
            InitializeComponent();
            _sbCard.Clear();
            Card = null;
        }      

        private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            _sbCard.Append(e.Text);
            // Because the whole buffer is parsed on every event, Card always reflects everything
            // typed so far and can switch between null and non-null as input arrives.
            Card = CreditCardHelper.ReadCardFromDevice(_sbCard.ToString());

            if (Card == null)
            {
                this.Background = Brushes.Red;
                if (e.Text.EndsWith("\n") || e.Text.EndsWith("\r"))
                {
                    ConnectionBOL.PostSystemLog("reader error (900) length " + _sbCard.Length, "error");
                    DialogResult = true;
                    return;
                }
            }
            else
            {
                this.Background = Brushes.Green;
                if (e.Text.EndsWith("\n") || e.Text.EndsWith("\r"))
                {                  
                    // Validate starts true and is cleared when either the number check or the
                    // number-and-type check fails; each path logs its own code with only the
                    // buffer length.
                    Card.Validate = true;
                    if (!CreditCardHelper.IsCreditCardValid(Card.CardNo))
                    {
                        Card.Validate = false;
                        ConnectionBOL.PostSystemLog("reader error (901) length " + _sbCard.Length, "error");
                    }
                    else if (!CreditCardHelper.IsCreditCardValid(Card.CardNo, Card.CardType))
                    {
                        Card.Validate = false;
                        ConnectionBOL.PostSystemLog("reader error (902) length " + _sbCard.Length, "error");
                    }

                    DialogResult = true;
                }
            }
        }
    }
}
