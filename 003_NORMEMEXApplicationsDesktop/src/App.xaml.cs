/*
 * Application class for the WPF app; its startup adds nothing beyond the base startup handling.
 */
namespace NORMEMEX.Applications.Desktop
{
    using System.Windows;

    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }
    }
}
