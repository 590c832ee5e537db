/*
 * Builds the home section's shortcut buttons and enables each one only when Session.Instance
 * reports the product flags it needs. The checks run once, in the constructor, so a flag that
 * changes later has no effect until a new instance is made. Three of the click handlers swap in
 * another section through ParentPage, which must be set before any of those buttons is clicked;
 * the POS button opens its own dialog instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
  /// <summary>
  /// Interaction logic for UserControlSectionHome.xaml
  /// </summary>
  public partial class UserControlSectionHome : UserControl
  {
    public UserControlSectionHome()
    {
      InitializeComponent();

      if (!Session.Instance.HasProduct)
      {
        btn_Orders_top.IsEnabled = false;
        btn_Orders_top.ToolTip = "Upgrade your account with the eCommerce module to access this feature";
        // Without ShowOnDisabled, WPF shows no tooltip on a disabled control, so the upgrade
        // message would never appear.
        btn_Orders_top.SetValue(ToolTipService.ShowOnDisabledProperty, true);
      }

      // Each module button needs both the base product and its own flag; the orders button above
      // needs only the base product.
      if (!Session.Instance.HasProduct || !Session.Instance.HasProductPOS)
      {
        btn_POS_top.IsEnabled = false;
        btn_POS_top.ToolTip = "Upgrade your account with the eCommerce Point of Sale module to access this feature";
        btn_POS_top.SetValue(ToolTipService.ShowOnDisabledProperty, true);
      }

      if (!Session.Instance.HasProduct || !Session.Instance.HasProductQuickbooks)
      {
        btn_Quickbooks_top.IsEnabled = false;
        btn_Quickbooks_top.ToolTip = "Upgrade your account with the eCommerce Quickbooks module to access this feature";
        btn_Quickbooks_top.SetValue(ToolTipService.ShowOnDisabledProperty, true);
      }

      if (!Session.Instance.HasProduct || !Session.Instance.HasContactStorage)
      {
        btn_Contacts_top.IsEnabled = false;
        btn_Contacts_top.ToolTip = "Upgrade your account with the eCommerce Club module to access this feature";
        btn_Contacts_top.SetValue(ToolTipService.ShowOnDisabledProperty, true);
      }
    }

    public UserControlLandingPage ParentPage { get; set; }

    private void btn_POS_top_Click(object sender, RoutedEventArgs e)
    {
      WindowPOS.ShowPOSDialog();
    }

    private void btn_Orders_top_Click(object sender, RoutedEventArgs e)
    {
      ParentPage.LoadControl(new UserControlSectionOrder());
    }

    private void btn_Contacts_top_Click(object sender, RoutedEventArgs e)
    {
      ParentPage.LoadControl(new UserControlSectionContactView());
    }

    private void btn_Quickbooks_top_Click(object sender, RoutedEventArgs e)
    {
      ParentPage.LoadControl(new UserControlSectionQuickbooks());
    }
  }
}
