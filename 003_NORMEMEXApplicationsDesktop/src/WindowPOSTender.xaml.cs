/*
 * Code-behind for the tender window; its constructor only loads the layout defined in XAML.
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
