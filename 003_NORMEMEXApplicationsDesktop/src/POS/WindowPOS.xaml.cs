namespace NORMEMEX.Applications.Desktop.POS
{
    /// <summary>
    /// Interaction logic for WindowPOS.xaml
    /// </summary>
    public partial class WindowPOS
    {
        /// <summary>
        /// Builds the empty window declared in WindowPOS.xaml; the Window base comes from the other
        /// partial file.
        /// </summary>
        public WindowPOS()
        {
            InitializeComponent();
        }
    }
}
