/*
 * Collects the characters a card reader sends as text input, reparses the whole buffer after every
 * character, and closes the dialog when a line end arrives. Card holds the latest parse result and
 * RawCardData the buffered text, so the caller reads both after ShowDialog returns.
 */
using NORMEMEX.Common.Helper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;

namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowPOSReadCard : Window
    {
        public CreditCardHelper.RawCardInfo Card { get; set; }  // null if card could not be read
        public string RawCardData
        {
            get { return _sbCard.ToString(); }
        }

        StringBuilder _sbCard = new StringBuilder();

        public WindowPOSReadCard()
        {
            InitializeComponent();

            _sbCard.Clear();
            Card = null;
        }

        private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            _sbCard.Append(e.Text);
            // The full buffer is reparsed each time, so the background turns red or green
            // according to whether the data so far parses.
            Card = CreditCardHelper.ReadCardFromDevice(_sbCard.ToString());
            if (Card == null)
            {
                Background = Brushes.Red;
                if (e.Text.EndsWith("\n") || e.Text.EndsWith("\r"))
                {
                    ConnectionBOL.PostSystemLog("reader error (900) length " + _sbCard.Length, "error");
                    // DialogResult is true on this path too, so callers must test Card for null
                    // rather than rely on the dialog result.
                    this.DialogResult = true;				// exit; Card is null; error
                }
            }
            else
            {
                Background = Brushes.Green;
                if (e.Text.EndsWith("\n") || e.Text.EndsWith("\r"))
                {
                    // Validate starts true and is cleared if the number fails the one-argument
                    // check, or, only when that passes, the check against the card type. The logs
                    // carry only the buffer length.
                    Card.Validate = true;

                    // Check MOD10
                    if (!CreditCardHelper.IsCreditCardValid(this.Card.CardNo))
                    {
                        // Error Card Number Invalid
                        Card.Validate = false;
                        ConnectionBOL.PostSystemLog("reader error (901) length " + _sbCard.Length, "error");
                    }
                    else
                    {
                        if (!CreditCardHelper.IsCreditCardValid(this.Card.CardNo, this.Card.CardType))
                        {
                            Card.Validate = false;
                            ConnectionBOL.PostSystemLog("reader error (902) length " + _sbCard.Length, "error");
                        }
                    }
                    this.DialogResult = true;
                }
            }
        }
    }
}
