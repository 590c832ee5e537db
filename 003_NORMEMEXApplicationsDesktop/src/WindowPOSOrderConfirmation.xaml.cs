/*
 * Shows a message in a dialog and returns OK as true and Cancel as false. On OK, it stores whether
 * the hide box is ticked in the registry-backed DesktopPOSDisableProcessWarning setting.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop {
    /// <summary>
    /// Interaction logic for WindowPOSOrderConfirmation.xaml
    /// </summary>
    public partial class WindowPOSOrderConfirmation : Window {
        public WindowPOSOrderConfirmation(string i_sMessage) {
            InitializeComponent();
            this.lbl_Message.Text = i_sMessage;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e) {
            // IsChecked is nullable: unticked or indeterminate writes false, so each OK click
            // overwrites the stored setting.
            if (this.cb_Hide.IsChecked ?? false) {
                NORMEMEX.Common.Helper.RegistryHelper.DesktopPOSDisableProcessWarning = true;
            } else {
                NORMEMEX.Common.Helper.RegistryHelper.DesktopPOSDisableProcessWarning = false;
            }
            DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
