/*
 * Lets the user pick a CSV path with a save dialog, then writes the contacts export returned by
 * ConnectionBOL to that file; without a path, or when the fetch or write fails, it says so. The
 * path lives in a static field, so every instance of this window shares it and it carries over
 * from one opening to the next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

using NORMEMEX.Common.Helper;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NORMEMEX.Applications.Desktop
{
    public partial class UserControlSectionContactExport : Window
    {
        static String __sFileLocation = "";
        private static Dictionary<string/*title*/, String /*id*/> __ContactGroups = new Dictionary<string, String>();

        public UserControlSectionContactExport()
        {
            InitializeComponent();
            // Disabled so the path can only be set through Browse.
            tb_FileLocation.IsEnabled = false;
        }

        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "Export";
            saveFileDialog.DefaultExt = ".csv";
            saveFileDialog.Filter = "Comma Seperated File (.csv)|*.csv";

            // Display SaveFileDialog by calling ShowDialog method 
            System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();

            // Get the selected file name and display in a TextBox 
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string szfileLocation = saveFileDialog.FileName;
                // Only an OK result changes the path; cancelling keeps any earlier one.
                __sFileLocation = szfileLocation;

                tb_FileLocation.Text = __sFileLocation;
            }
        }

        private void btn_export_Click(object sender, RoutedEventArgs e)
        {
            if (__sFileLocation == "")
            {
                System.Windows.MessageBox.Show("Please choose where to save the exported file.");
                return;
            }
            try
            {
                string szContactExport = ConnectionBOL.CRMExportContacts("False", "1");
                // The export text is written to the path the static field holds, and the window
                // closes after the write returns.
                NORMEMEX.Common.Helper.FileHelper.Write(__sFileLocation, szContactExport);
                this.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Could not export the contacts. Reason: " + ex.Message, "Information");
            }
        }
    }
}
