/*
 * Exports contacts to a CSV file in two steps. Browse picks a target path through a Windows Forms
 * save dialog. Export fetches the whole CSV text from ConnectionBOL.CRMExportContacts, writes it
 * to that path and closes the window; without a path, or when the fetch or write fails, it says so
 * and stays open. The path lives in a static field, so every instance shares it and it persists
 * between openings in the same run.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;


namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionContactExport.xaml
    /// </summary>
    public partial class UserControlSectionContactExport : Window
    {
        private static string __sFileLocation = "";

        private static System.Collections.Generic.Dictionary<string, string> __ContactGroups = new Dictionary<string, string>();

        public UserControlSectionContactExport()
        {
            InitializeComponent();
            // The path can be set only through Browse; the text box is disabled so it merely
            // displays the chosen file.
            tb_FileLocation.IsEnabled = false;
        }




        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.FileName = "Export";
            dlg.DefaultExt = ".csv";
            dlg.Filter = "Comma Seperated File (.csv)|*.csv";

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string sFile = dlg.FileName;
                UserControlSectionContactExport.__sFileLocation = sFile;
                tb_FileLocation.Text = __sFileLocation;
            }
        }

        private void btn_export_Click(object sender, RoutedEventArgs e)
        {
            if (UserControlSectionContactExport.__sFileLocation == "")
            {
                MessageBox.Show("Please choose where to save the exported file.");
                return;
            }
            try
            {
                string sAllCSV = ConnectionBOL.CRMExportContacts("False","1");
                NORMEMEX.Common.Helper.FileHelper.Write(UserControlSectionContactExport.__sFileLocation, sAllCSV);
                this.Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Could not export the contacts. Reason: " + ex.Message, "Information");
            }
        }

        
    }
}
