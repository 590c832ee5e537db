/*
 * Shows a phone number as three text boxes: SetNumber splits a string into them, while Number and
 * ToString join them back together. Typing a third character in either of the first two boxes
 * moves focus to the next box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for CtrlPhoneBox.xaml
    /// </summary>
    public partial class CtrlPhoneBox : UserControl
    {
        public CtrlPhoneBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Joins the three boxes with no separators, so a number entered as 555-123-4567 reads back
        /// as 5551234567.
        /// </summary>
        public string Number
        {
            get
            {
                return (tb_Part1.Text + tb_Part2.Text + tb_Part3.Text);
            }
            set
            {

            }
        }

        /// <summary>
        /// Strips dashes, then splits into 3 + 3 + rest. For example, "555-123-4567" becomes "555",
        /// "123" and "4567", and "55512" becomes "555", "12" and "". A null input leaves the boxes
        /// unchanged.
        /// </summary>
        public void SetNumber(string i_sInput)
        {
            if (i_sInput != null)
            {
                i_sInput = i_sInput.Replace("-", string.Empty);

                string sInput = i_sInput;

                // With four or more characters this takes the first three; otherwise it takes the
                // whole input, which is then at most three characters.
                string sPart1 = sInput.Length >= 4 ? sInput.Substring(0, 3) : sInput;
                string sPart2 = sInput.Length >= 6 ? sInput.Substring(3, 3) : (sInput.Length > 3 ? sInput.Substring(3) : "");
                // Only inputs of six or more characters fill the third box.
                string sPart3 = sInput.Length >= 6 ? sInput.Substring(6, sInput.Length - 6) : "";

                tb_Part1.Text = sPart1;
                tb_Part2.Text = sPart2;
                tb_Part3.Text = sPart3;
            }
        }

        private void tb_Part1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tb_Part1.Text.Length >= 3)
            {
                tb_Part2.Focus();
            }
        }

        private void tb_Part2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tb_Part2.Text.Length >= 3)
            {
                tb_Part3.Focus();
            }
        }

        public override string ToString()
        {
            return (tb_Part1.Text + tb_Part2.Text + tb_Part3.Text);
        }
    }
}
