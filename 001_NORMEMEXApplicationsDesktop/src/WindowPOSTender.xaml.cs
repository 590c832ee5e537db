/*
 * Shows a window whose layout is only initialized; it holds no state and returns no result.
 */
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowPOSTender.xaml
    /// </summary>
    public partial class WindowPOSTender : Window
    {
        public WindowPOSTender()
        {
            InitializeComponent();
        }
    }
}
