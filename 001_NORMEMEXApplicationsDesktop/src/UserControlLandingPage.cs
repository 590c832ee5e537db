/*
 * Hosts the signed-in shell: a column of label buttons on the left and a content panel,
 * sv_Control, on the right. The constructor reads flags on Session.Instance to grey out and
 * disable the labels for modules the account lacks, then shows the home section. Every section
 * label builds a new control and passes it to LoadControl. LoadControl first lets the current
 * content release itself through Dispose, then swaps the new control in, so only one section lives
 * in the panel at a time. Point of sale and contact export open their own windows and leave the
 * panel as it is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlLandingPage.xaml
    /// </summary>
    public partial class UserControlLandingPage : UserControl, ICustomUserControl
    {
        public UserControlLandingPage()
        {
            InitializeComponent();

            // Orders and shipping depend only on the base eCommerce flag. A disabled label still
            // shows its upgrade tooltip only because ShowOnDisabled is set, since WPF hides
            // tooltips on disabled elements by default.
            if (!Session.Instance.HasProduct)
            {
                this.btn_Order.IsEnabled = false;
                this.btn_Order.Foreground = SystemColors.GrayTextBrush;
                this.btn_Order.ToolTip = "Upgrade your account with the eCommerce module to access this feature";
                this.btn_Order.SetValue(ToolTipService.ShowOnDisabledProperty, true);

                this.btn_Shipping.IsEnabled = false;
                this.btn_Shipping.Foreground = SystemColors.GrayTextBrush;
                this.btn_Shipping.ToolTip = "Upgrade your account with the eCommerce module to access this feature";
                this.btn_Shipping.SetValue(ToolTipService.ShowOnDisabledProperty, true);
            }

            // Add-on modules need both the base flag and their own flag; for example HasProduct
            // true with HasProductPOS false still disables Point of Sale.
            if (!Session.Instance.HasProduct || !Session.Instance.HasProductPOS)
            {
                this.btn_POS.IsEnabled = false;
                this.btn_POS.Foreground = SystemColors.GrayTextBrush;
                this.btn_POS.ToolTip = "Upgrade your account with the eCommerce Point of Sale module to access this feature";
                this.btn_POS.SetValue(ToolTipService.ShowOnDisabledProperty, true);
            }

            if (!Session.Instance.HasProduct || !Session.Instance.HasProductQuickbooks)
            {
                this.btn_Quickbooks.IsEnabled = false;
                this.btn_Quickbooks.Foreground = SystemColors.GrayTextBrush;
                this.btn_Quickbooks.ToolTip = "Upgrade your account with the eCommerce Quickbooks module to access this feature";
                this.btn_Quickbooks.SetValue(ToolTipService.ShowOnDisabledProperty, true);
            }

            // All three contact labels share one condition, so they are always enabled or disabled
            // together.
            if (!Session.Instance.HasProduct || !Session.Instance.HasContactStorage)
            {
                this.btn_ContactView.IsEnabled = false;
                this.btn_ContactView.Foreground = SystemColors.GrayTextBrush;
                this.btn_ContactView.ToolTip = "Upgrade your account with the eCommerce Club module to access this feature";
                this.btn_ContactView.SetValue(ToolTipService.ShowOnDisabledProperty, true);

                this.btn_ContactLoad.IsEnabled = false;
                this.btn_ContactLoad.Foreground = SystemColors.GrayTextBrush;
                this.btn_ContactLoad.ToolTip = "Upgrade your account with the eCommerce Club module to access this feature";
                this.btn_ContactLoad.SetValue(ToolTipService.ShowOnDisabledProperty, true);

                this.btn_ContactExport.IsEnabled = false;
                this.btn_ContactExport.Foreground = SystemColors.GrayTextBrush;
                this.btn_ContactExport.ToolTip = "Upgrade your account with the eCommerce Club module to access this feature";
                this.btn_ContactExport.SetValue(ToolTipService.ShowOnDisabledProperty, true);

            }

            if (!Session.Instance.HasChat)
            {
                this.btn_Chat.IsEnabled = false;
                this.btn_Chat.Foreground = SystemColors.GrayTextBrush;
                this.btn_Chat.ToolTip = "Upgrade your account with the Chat module to access this feature";
                this.btn_Chat.SetValue(ToolTipService.ShowOnDisabledProperty, true);

            }

            // Shows the home section at startup; passing null for both arguments works because the
            // handler reads neither.
            btn_Home_Click(null, null);

        }

        public void LoadControl(UIElement i_oControl)
        {
            // Dispose runs before Clear so the outgoing section is still in Children and can be
            // reached to release itself.
            this.Dispose();
            this.sv_Control.Children.Clear();
            this.sv_Control.Children.Add(i_oControl);
        }

        public void Dispose()
        {
            // Only children that implement ICustomUserControl get Dispose; any other element is
            // just dropped by the Clear in LoadControl.
            foreach (UIElement oElement in this.sv_Control.Children)
            {
                if (oElement is ICustomUserControl)
                {
                    ((ICustomUserControl)oElement).Dispose();
                }
            }
        }

        private void btn_Logout_Click(object sender, RoutedEventArgs e)
        {
            // Any error from the server-side logout is swallowed, so Session.Instance.Logout
            // always runs and the local session ends either way.
            try
            {
                ConnectionBOL.Logout();
            }
            catch
            {
                
            }
            Session.Instance.Logout();
        }

        private void btn_Home_Click(object sender, MouseButtonEventArgs e)
        {
            UserControlSectionHome oUserControlHome = new UserControlSectionHome();
            // The home section is given a reference to this page as ParentPage; the other sections
            // are created without one.
            oUserControlHome.ParentPage = this;
            this.LoadControl(oUserControlHome);
        }

        public void GoToHome()
        {
            btn_Home_Click(null, null);
        }

        private void btn_Chat_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LoadControl(new UserControlSectionChat());
        }

        private void btn_Order_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LoadControl(new UserControlSectionOrder());
        }

        private void btn_Shipping_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LoadControl(new UserControlSectionShipping());
        }

        private void btn_POS_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Point of sale is opened through WindowPOS.ShowPOSDialog instead of LoadControl, so
            // the section currently in the panel stays loaded.
            WindowPOS.ShowPOSDialog();
        }

        private void btn_Quickbooks_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LoadControl(new UserControlSectionQuickbooks());
        }

        private void btn_ContactLoad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UserControlSectionContactLoad oUserControlSectionContactLoad = new UserControlSectionContactLoad();
            oUserControlSectionContactLoad.Show();
        }

        private void btn_ContactView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LoadControl(new UserControlSectionContactView());
        }

        private void btn_ContactExport_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UserControlSectionContactExport oUserControlSectionContactExport = new UserControlSectionContactExport();
            // Show opens the export window modelessly, so the landing page stays usable while it
            // is open.
            oUserControlSectionContactExport.Show();
        }
    }
}
