/*
 * Shows one session setting as a check box and writes it back to Session.Instance when Apply is
 * clicked, then returns to the home section through ParentPage.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
  /// <summary>
	/// Interaction logic for UserControlSectionOptions.xaml
	/// </summary>
	public partial class UserControlSectionOptions : UserControl
  {
    public UserControlSectionOptions()
    {
      InitializeComponent();

      Reload();
    }

    private void Reload()
    {
      cb_ShowOrderScreenPop.IsChecked = Session.Instance.HasProductScreenpop;

      // Without the base product, Apply stays disabled, so the setting can be seen but not
      // changed.
      if (!Session.Instance.HasProduct)
      {
        btn_Apply.IsEnabled = false;
        btn_Apply.ToolTip = "Upgrade your account with the eCommerce module to access this feature";
        btn_Apply.SetValue(ToolTipService.ShowOnDisabledProperty, true);
      }
    }

    public UserControlLandingPage ParentPage { get; set; }

    private void btn_Apply_Click(object sender, RoutedEventArgs e)
    {
      Session.Instance.HasProductScreenpop = cb_ShowOrderScreenPop.IsChecked.Value;

      ParentPage.GoToHome();
    }
  }
}
