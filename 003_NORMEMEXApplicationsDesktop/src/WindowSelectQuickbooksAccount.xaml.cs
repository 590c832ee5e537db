/*
 * Fills a combo box with accounts from QBAccountBOL.GetAllAccountsByName, sorted by name, after a
 * placeholder entry that holds no account. OK closes the dialog only when an entry holding a
 * QBAccountInfo is chosen. The caller then reads that entry through the QBAccountInfo property.
 */
using NORMEMEX.External.Quickbooks;
using System;
using System.Linq;
using System.Windows;

namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowSelectQuickbooksAccount : Window
    {
        /// <summary>
        /// Pairs the display text with its account. ToString supplies the text the combo box shows,
        /// and a null QBAccountInfo marks the placeholder entry.
        /// </summary>
        public class ComboItem
        {
            public string Text;
            public QBAccountInfo QBAccountInfo;

            public ComboItem(string i_sText)
            {
                this.Text = i_sText;
                this.QBAccountInfo = null;
            }

            public ComboItem()
            {
            }

            override public string ToString()
            {
                return this.Text;
            }
        }

        public WindowSelectQuickbooksAccount()
        {
            InitializeComponent();

            this.cb_AccountList.Items.Clear();
            // The placeholder sits at index 0, which SelectedIndex="0" in the markup preselects.
            // It carries no account, so OK rejects it until the user picks a real entry.
            this.cb_AccountList.Items.Add(new ComboItem("- Select Account -"));

            var oDictionary = QBAccountBOL.GetAllAccountsByName(false);
            // When the lookup returns null, the list holds only the placeholder, and OK can never
            // succeed.
            if (oDictionary != null)
            {
                var oOrdered = oDictionary.Values.OrderBy(a => a.Name);
                foreach (var oAccount in oOrdered)
                {
                    var oComboItem = new ComboItem();
                    oComboItem.Text = oAccount.Name;
                    oComboItem.QBAccountInfo = oAccount;
                    this.cb_AccountList.Items.Add(oComboItem);
                }
            }
        }

        public QBAccountInfo QBAccountInfo
        {
            get
            {
                return (this.cb_AccountList.SelectedItem as ComboItem).QBAccountInfo;
            }
        }

        private void btn_OK_Click(Object sender, RoutedEventArgs e)
        {
            ComboItem oComboItem = this.cb_AccountList.SelectedItem as ComboItem;
            
            // Covers both an empty selection and the placeholder entry, whose QBAccountInfo is
            // null.
            if (oComboItem == null || oComboItem.QBAccountInfo == null)
            {
                MessageBox.Show("Please select an account");
                return;
            }

            this.DialogResult = true;
        }

        private void btn_Cancel_Click(Object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
