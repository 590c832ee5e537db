/*
 * Splits a phone number across three text boxes and joins it back. SetNumber strips hyphens and
 * fills the boxes three, three and the rest, while typing three characters in the first or second
 * box moves focus to the next. Number and ToString both return the three parts joined with no
 * separator.
 */
using System;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop {
    /// <summary>
    /// Interaction logic for CtrlPhoneBox.xaml
    /// </summary>
    public partial class CtrlPhoneBox : UserControl {

        public CtrlPhoneBox() {
            this.InitializeComponent();
        }
        #region * Properties *

        public string Number {
            get { return this.tb_Part1.Text + this.tb_Part2.Text + this.tb_Part3.Text; }
            set {
                
            }
        }


        #endregion

        #region * Methods *

        /// <summary>
        ///电话号码格式化
        /// </summary>
        public void SetNumber(string i_sInput) {
            if (i_sInput != null) {
                // Hyphens go first, so "555-123-4567" splits the same way as "5551234567".
                i_sInput = i_sInput.Replace("-", string.Empty);

                string sInput = i_sInput;
                // Example: "5551234" gives "555", "123", "4"; "12345" gives "123", "45", "";
                // inputs of three characters or fewer stay whole in the first box.
                string sPart1 = sInput.Length >= 4 ? sInput.Substring(0, 3) : sInput;
                string sPart2 = sInput.Length >= 6 ? sInput.Substring(3, 3) : (sInput.Length > 3 ? sInput.Substring(3) : "");
                string sPart3 = sInput.Length >= 6 ? sInput.Substring(6, sInput.Length - 6) : "";

                this.tb_Part1.Text = sPart1;
                this.tb_Part2.Text = sPart2;
                this.tb_Part3.Text = sPart3;
            }
        }
        #endregion

        private void tb_Part1_TextChanged(object sender, TextChangedEventArgs e) {
            // Checking three or more characters, not exactly three, also moves focus on paste.
            if (this.tb_Part1.Text.Length >= 3) {
                this.tb_Part2.Focus();
            }
        }

        private void tb_Part2_TextChanged(object sender, TextChangedEventArgs e) {
            if (this.tb_Part2.Text.Length >= 3) {
                this.tb_Part3.Focus();
            }
        }

        /// <summary>
        /// 返回电话格式：不带分隔符的号码
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return this.tb_Part1.Text + this.tb_Part2.Text + this.tb_Part3.Text;
        }
    }
}
