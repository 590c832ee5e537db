/*
 * Shows a modal, read-only text message under a bold heading, with the window caption set
 * separately. The static Show builds the window, centres it on screen and waits until the window
 * closes.
 */
using System;
using System.Windows;

namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowMessage : Window
    {
        public WindowMessage()
        {
            InitializeComponent();
        }

        public WindowMessage(string i_sCaption, string i_sTitle, string i_sMessage)
        {
            this.InitializeComponent();

            this.Title = i_sCaption;
            this.lbl_Title.Content = i_sTitle;
            this.tb_Message.Text = i_sMessage;
        }

        public static Boolean? Show(string i_sCaption, string i_sTitle, string i_sMessage)
        {
            WindowMessage oWindow = new WindowMessage(i_sCaption, i_sTitle, i_sMessage);
            oWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            return oWindow.ShowDialog();
        }

        /// <summary>
        /// Setting DialogResult closes the window, so Show returns true. Closing through the title
        /// bar leaves it unset, and Show then returns false.
        /// </summary>
        private void btn_Close_Click(Object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
