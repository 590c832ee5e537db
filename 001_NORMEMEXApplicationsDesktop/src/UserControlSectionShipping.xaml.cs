/*
 * Computes a shipping charge for up to four quantity/volume rows and a destination. The
 * constructor fills the method combo and four volume combos from the Session lists. On Compute,
 * the handler validates the inputs, pairs each filled quantity box with the volume combo at the
 * same position, and passes the pairs to ConnectionBOL.GetShippingCharge. It then shows the charge
 * or the error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionShipping.xaml
    /// </summary>
    public partial class UserControlSectionShipping : UserControl
    {
        public UserControlSectionShipping()
        {
            InitializeComponent();

            // no error
            txt_Error.Text = "";

            // shipping method list
            this.cb_Method.Items.Clear();
            foreach (var oMethod in Session.Instance.ProductCarrierMethodList)
            {
                cb_Method.Items.Add(oMethod);
            }

            if(cb_Method.Items.Count > 0)
            {
                cb_Method.SelectedIndex = 0;
            }

            // volume list
            int iSelectIndex = 0;
            // Each volume box gets the full list but a different default. Example: with two
            // volumes, box 1 selects 0 and box 2 selects 1, while boxes 3 and 4 stay unselected.
            foreach(var cbVolume in new ComboBox [] { cb_Volume_1, cb_Volume_2 , cb_Volume_3 , cb_Volume_4 } )
            {
                cbVolume.Items.Clear();
                foreach(var oVolume in Session.Instance.ProductCarrierVolumeList)
                {
                    cbVolume.Items.Add(oVolume);
                }

                // iSelectIndex only advances when a selection was made, so once the list runs out
                // the remaining boxes stay unselected.
                if(cbVolume.Items.Count > iSelectIndex)
                {
                    cbVolume.SelectedIndex = iSelectIndex;
                    iSelectIndex++;
                }
            }
        }

        private void btn_Compute_Click(object sender, RoutedEventArgs e)
        {
            txt_Error.Text = "";

            // validate
            if(tb_ToZipCode.Text.Trim() == "")
            {
                // A blank zip stops the computation before any request is made.
                txt_Error.Text = "Please specify a valid Zip code";
                return;
            }

            if(tb_ToCountry.Text.Trim() == "")
            {
                // A blank country defaults to US and is written back to the box, so the user sees
                // what was sent.
                tb_ToCountry.Text = "US";
            }

            ProductShippingMethodInfo oShippingMethodInfo = cb_Method.SelectedItem as ProductShippingMethodInfo;
            if(oShippingMethodInfo == null)
            {
                txt_Error.Text = "Please select a valid shipping method";
                return;
            }

            // build request
            List<ProductShippingItemInfo> oList = new List<ProductShippingItemInfo>();
            // Volume boxes are matched to quantity boxes by array position through iIndex.
            ComboBox[] oVolumeBoxes = new ComboBox[] { cb_Volume_1, cb_Volume_2, cb_Volume_3, cb_Volume_4 };

            int iIndex = 0;
            foreach (var tbQuantity in new TextBox[] { tb_Quantity_1, tb_Quantity_2, tb_Quantity_3, tb_Quantity_4 })
            {
                // Rows with blank or non-digit quantities are skipped, so an empty row needs no
                // volume.
                if (tbQuantity.Text.Trim() != "" && StringHelper.IsDigit(tbQuantity.Text.Trim()))
                {
                    ProductShippingVolumeInfo oVolumeInfo = oVolumeBoxes[iIndex].SelectedItem as ProductShippingVolumeInfo;
                    // A filled quantity without a selected volume stops the whole computation.
                    if (oVolumeInfo == null)
                    {
                        txt_Error.Text = "Please select a valid volume for each quantity";
                        return;
                    }

                    ProductShippingItemInfo oItem = new ProductShippingItemInfo();
                    oItem.VolumeType = oVolumeInfo.Name;
                    oItem.Quantity = int.Parse(tbQuantity.Text.Trim());
                    oList.Add(oItem);
                }
                iIndex++;
            }

            try
            {
                // get shipping cost from web
                decimal dShippingCharge = ConnectionBOL.GetShippingCharge(tb_ToZipCode.Text.Trim(), tb_ToCountry.Text.Trim(), oShippingMethodInfo.Abbreviation, oList);

                // display it
                lbl_Result.Content = "$" + dShippingCharge.ToString();
            }
            catch (Exception exc)
            {
                // Errors from the charge lookup are shown in the error text.
                txt_Error.Text = exc.Message;
            }
        }
    }
}
