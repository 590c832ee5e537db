/*
 * Fills a combo box with a placeholder entry followed by every account from
 * QBAccountBOL.GetAllAccountsByName(false), ordered by name, and lets the caller read the chosen
 * account afterwards. OK sets DialogResult to true only when a real account is selected, so a
 * caller that gets true from ShowDialog can read QBAccountInfo; Cancel sets it to false.
 */
using NORMEMEX.Common.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NORMEMEX.External.Quickbooks;


namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowSelectQuickbooksAccount.xaml
    /// </summary>
    public partial class WindowSelectQuickbooksAccount : Window
    {
        /// <summary>
        /// Pairs the text shown in the list with its account; ToString supplies that text because
        /// items are added as objects.
        /// </summary>
        public class ComboItem
        {
            public string Text;

            public QBAccountInfo QBAccountInfo;

            /// <summary>
            /// Used for the placeholder, whose null QBAccountInfo is what btn_OK_Click rejects.
            /// </summary>
            public ComboItem(string i_sText)
            {
                Text = i_sText;
                QBAccountInfo = null;
            }

            public ComboItem()
            {
            }

            public override string ToString()
            {
                return Text;
            }
        }

        public QBAccountInfo QBAccountInfo
        {
            get
            {
                // Returns null while the placeholder is selected.
                return (cb_AccountList.SelectedItem as ComboItem).QBAccountInfo;
            }
        }

        public WindowSelectQuickbooksAccount()
        {
            InitializeComponent();

            cb_AccountList.Items.Clear();

            cb_AccountList.Items.Add(new ComboItem("- Select Account -"));

            Dictionary<string, QBAccountInfo> oInfo = QBAccountBOL.GetAllAccountsByName(false);
            // A null dictionary leaves only the placeholder in the list.
            if (oInfo != null)
            {
                // Sorts the dictionary's values by Name, ascending; its keys are not used.
                var oSortedList = from oAccount in oInfo.Values orderby oAccount.Name select oAccount;

                foreach (QBAccountInfo oQBAccountInfo in oSortedList)
                {
                    ComboItem oCombo = new ComboItem();
                    oCombo.Text = oQBAccountInfo.Name;
                    oCombo.QBAccountInfo = oQBAccountInfo;
                    cb_AccountList.Items.Add(oCombo);
                }
            }
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            ComboItem selected = cb_AccountList.SelectedItem as ComboItem;

            // No selection or the placeholder shows a message and keeps the dialog open.
            if (selected == null || selected.QBAccountInfo == null)
            {
                MessageBox.Show("Please select an account");
                return;
            }

            this.DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
