using System.Windows;

namespace NORMEMEX.Applications.Desktop
{
    public partial class App : Application
    {
    }
}
