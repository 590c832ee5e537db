/*
 * Empty section: the constructor only loads its XAML, which holds a bare Grid, and the control has
 * no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for UserControlSectionArticle.xaml
    /// </summary>
    public partial class UserControlSectionArticle : UserControl
    {
        public UserControlSectionArticle()
        {
            InitializeComponent();
        }
    }
}
