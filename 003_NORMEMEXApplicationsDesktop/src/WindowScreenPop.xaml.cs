/*
 * Shows a modal pop-up whose body string goes to a WebBrowser control, not to a text box. The
 * static Show centres the window and waits until it is closed.
 */
using System;
using System.Windows;
using NORMEMEX.Common.Helper;
namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowScreenPop : Window
    {
        public WindowScreenPop()
        {
            this.InitializeComponent();
        }

        public WindowScreenPop(string i_sCaption, string i_sTitle, string i_sMessage)
        {
            this.InitializeComponent();

            this.Title = i_sCaption;
            this.lbl_Title.Content = i_sTitle;

            // The message is passed with the browser control to WebBrowserHelper.NavigateToString,
            // so it is rendered by the browser rather than shown as literal text.
            WebBrowserHelper.NavigateToString(this.wb_Browser, i_sMessage);
        }

        public static Boolean? Show(string i_sCaption, string i_sTitle, string i_sMessage)
        {
            WindowScreenPop oWindow = new WindowScreenPop(i_sCaption, i_sTitle, i_sMessage);
            oWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            return oWindow.ShowDialog();
        }

        /// <summary>
        /// Makes Show return true; closing through the title bar makes it return false instead.
        /// </summary>
        private void btn_Close_Click(Object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
