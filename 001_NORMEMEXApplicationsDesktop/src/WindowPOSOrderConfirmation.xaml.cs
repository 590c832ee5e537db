/*
 * Shows a message supplied by the caller and, on OK, saves the state of the hide checkbox to a
 * registry-backed setting before closing with true; Cancel closes with false and leaves the
 * setting unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSOrderConfirmation.xaml
    /// </summary>
    public partial class WindowPOSOrderConfirmation : Window
    {
        public WindowPOSOrderConfirmation(string i_sMessage)
        {
            InitializeComponent();
            lbl_Message.Text = i_sMessage;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate null state counts as unchecked and
            // clears the setting.
            if (cb_Hide.IsChecked == true)
            {                                
                
                    RegistryHelper.DesktopPOSDisableProcessWarning = true;                
            }
            else
            {           
                
                    RegistryHelper.DesktopPOSDisableProcessWarning = false;
            }

            DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
