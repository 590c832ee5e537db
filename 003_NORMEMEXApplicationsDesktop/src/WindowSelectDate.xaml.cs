/*
 * Lets the user pick a from/to date pair. The properties fall back to default dates when a picker
 * is empty, and OK rejects a range whose end falls a whole day or more before its start.
 */
using System;
using System.Windows;
namespace NORMEMEX.Applications.Desktop
{
    public partial class WindowSelectDate : Window
    {
        public WindowSelectDate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty start picker reads as today minus 30 days. With both pickers empty, the range
        /// runs from 30 days ago to tomorrow, which is 31 days.
        /// </summary>
        public DateTime DateStart
        {
            get
            {
                return this.dt_From.SelectedDate.HasValue ? this.dt_From.SelectedDate.Value : DateTime.Today.AddDays(-30);
            }
            set
            {
                this.dt_From.SelectedDate = value;
            }
        }

        public DateTime DateEnd
        {
            get
            {
                return this.dt_To.SelectedDate.HasValue ? this.dt_To.SelectedDate.Value : DateTime.Today.AddDays(1);
            }
            set
            {
                this.dt_To.SelectedDate = value;
            }
        }

        private void btn_OK_Click(Object sender, RoutedEventArgs e)
        {
            TimeSpan oSpan = this.DateEnd.Subtract(this.DateStart);
            // TimeSpan.Days truncates toward zero, so equal dates give 0 and pass. Only an end at
            // least one full day earlier is rejected, and the dialog stays open.
            if (oSpan.Days < 0)
            {
                MessageBox.Show("Invalid date range");
                return;
            }

            this.DialogResult = true;
        }

        private void btn_Cancel_Click(Object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
