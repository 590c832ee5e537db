/*
 * Dialog for choosing a date range: both dates fall back to defaults when unset, and OK closes it
 * with a true result only when the end is not before the start.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NORMEMEX.Applications.Desktop
{
    /// <summary>
    /// Interaction logic for WindowSelectDate.xaml
    /// </summary>
    public partial class WindowSelectDate : Window
    {
        public WindowSelectDate()
        {
            InitializeComponent();
        }

        public DateTime DateStart
        {
            // An unset start falls back to 30 days before today.
            get { return dt_From.SelectedDate ?? DateTime.Today.AddDays(-30); }
            set { dt_From.SelectedDate = value; }
        }

        public DateTime DateEnd
        {
            // An unset end falls back to tomorrow, so the default range includes today.
            get { return dt_To.SelectedDate ?? DateTime.Today.AddDays(1); }
            set { dt_To.SelectedDate = value; }
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Days drops any fractional part, so an end only 12 hours before the start yields 0
            // and is accepted.
            if (DateEnd.Subtract(DateStart).Days < 0)
            {
                MessageBox.Show("Invalid date range");
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
