/*
 * Displays a receipt passed in as an HTML string by loading it into the embedded WebBrowser
 * control.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowProductReceipt.xaml
    /// </summary>
    public partial class WindowProductReceipt : Window
    {
        public WindowProductReceipt(string i_sReceipt)
        {
            InitializeComponent();

            this.wb_Browser.NavigateToString(i_sReceipt);
        }
    }
}
