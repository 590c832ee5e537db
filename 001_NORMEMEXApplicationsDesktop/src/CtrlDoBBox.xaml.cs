/*
 * Lets a user enter a date of birth as a month picked from a list plus a typed day and year.
 * ToString joins and parses the three parts and returns an M/d/yyyy date or an empty string, and
 * isDateValid hands that string to DateHelper. SetDate and Clear fill or empty the three parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
  
	/// <summary>
	/// Interaction logic for CtrlDoBBox.xaml
	/// </summary>
	public partial class CtrlDoBBox : UserControl {
       
		/// <summary>
		/// Primary constructor
		/// </summary>
        public CtrlDoBBox() {
			// Must run first so that cb_Month, tb_Day and tb_Year exist. Months are added in
			// calendar order, so index 0 to 11 matches month 1 to 12, which SetDate relies on.
			InitializeComponent();
            this.cb_Month.Items.Add(new ComboItem("January", "01"));
            this.cb_Month.Items.Add(new ComboItem("February", "02"));
            this.cb_Month.Items.Add(new ComboItem("March", "03"));
            this.cb_Month.Items.Add(new ComboItem("April", "04"));
            this.cb_Month.Items.Add(new ComboItem("May", "05"));
            this.cb_Month.Items.Add(new ComboItem("June", "06"));
            this.cb_Month.Items.Add(new ComboItem("July", "07"));
            this.cb_Month.Items.Add(new ComboItem("August", "08"));
            this.cb_Month.Items.Add(new ComboItem("September", "09"));
            this.cb_Month.Items.Add(new ComboItem("October", "10"));
            this.cb_Month.Items.Add(new ComboItem("November", "11"));
            this.cb_Month.Items.Add(new ComboItem("December", "12"));

            this.cb_Month.SelectedIndex = 0;
            tb_Day.MaxLength = 2;
            tb_Year.MaxLength = 4;


		    }
		/// <summary>
		/// Check if Date field is valid
		/// </summary>
		/// <returns></returns>
		public bool isDateValid() {
			string sDate = this.ToString();
			return DateHelper.ValidateDOB(sDate);
			}
		/// <summary>
		/// Return the DoB as an M/d/yyyy string, or an empty string if it is not a valid date
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
				try {
					string sMonth = (((ComboItem)this.cb_Month.SelectedItem).Value);
					string sDay = this.tb_Day.Text;
					string sYear = this.tb_Year.Text;

					// For example, March with "7" and "1985" gives "03/7/1985", which matches
					// MM/d/yyyy; with an empty day, "03//1985" matches no pattern and the method
					// returns an empty string.
					string sMyDate = sMonth + "/" + sDay + "/" + sYear;

					DateTime dt;

                    // The invariant culture keeps "/" a slash and the result M/d/yyyy whatever the
                    // machine's settings, the form ValidateDOB and SetDate read.
                    if (DateTime.TryParseExact(sMyDate, new[] { "M/dd/yyyy", "M/d/yyyy", "MM/d/yyyy", "MM/dd/yyyy" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt)){
                        string sDateStr = dt.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
					    return sDateStr;
                        }
                return "";
					} catch (Exception) {
					return "";
					}

			} // method: ToString
		/// <summary>
		/// Clear all the fields
		/// </summary>
		public void Clear() {
			cb_Month.SelectedIndex = 0;
			tb_Day.Text = "";
			tb_Year.Text = "";
			}
		/// <summary>
		/// Set the date from a dob string
		/// </summary>
		/// <param name="sDate"></param>
		public void SetDate(string sDate) {
			// A month number outside 1 to 12 selects January, while "7/04/1990" selects index 6,
			// July. Day and year are copied unchecked, and parts absent from the input leave the
			// old text in place.
			string[] items = StringHelper.ParamsSplit(sDate, '/');
			if (items.Length > 0) {
				int numItem = StringHelper.ParseInt32(items[0], 0);
				if (numItem <= 12 && numItem >= 1) {
					this.cb_Month.SelectedIndex = numItem - 1;
					} else {
					this.cb_Month.SelectedIndex = 0;
					}
				}
			if (items.Length > 1) {
				// Setting a two-character day fires tb_Day_TextChanged, which moves focus to the
				// year box.
				this.tb_Day.Text = items[1];
				}
			if (items.Length > 2) {
				this.tb_Year.Text = items[2];
				}
			}
		/// <summary>
		/// Fake object representing the items in the combobox
		/// </summary>
		class ComboItem {
			public string Text;
			public string Value;
			public ComboItem(string i_sText, string i_sValue){
				this.Text = i_sText;
				this.Value = i_sValue;
				}
			public override string ToString() {
				return this.Text;
				}
			}

        private void tb_Day_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Moves on after two characters, and MaxLength keeps the day at two.
            if (this.tb_Day.Text.Length >= 2)
            {
                this.tb_Year.Focus();
            }
        }

        private void tb_Year_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
		} // end class: CtrlDoBBox

	} // end namespace: NORMEMEX.Applications.Desktop
