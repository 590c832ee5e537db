using System.Windows;

namespace NORMEMEX.Applications.Desktop.POS
{
    public partial class WindowPOS : Window
    {
    }
}
