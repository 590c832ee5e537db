/*
 * Collects a date of birth from a month drop-down and day and year boxes. ToString joins the three
 * parts, parses them and returns the date as M/d/yyyy whatever the machine's culture, or "" when
 * they do not form a real date. isDateValid hands that string to DateHelper.ValidateDOB, while SetDate
 * and Clear write the parts back into the controls.
 */
using System.Windows.Controls;
using NORMEMEX.Common.Helper;
using System;
using System.Globalization;

namespace NORMEMEX.Applications.Desktop
{
    public partial class CtrlDoBBox : UserControl
    {
        /// <summary>
        /// The ComboBox displays the item's ToString, which is the month name, while the control's
        /// own ToString reads Value, the two-digit month number.
        /// </summary>
        private class ComboItem
        {
            public string Text;
            public string Value;
            public ComboItem(string i_sText, string i_sValue)
            {
                Text = i_sText;
                Value = i_sValue;
            }
            public override string ToString()
            {
                return Text;
            }
        }

        public CtrlDoBBox()
        {
            InitializeComponent();
            cb_Month.Items.Add(new ComboItem("January", "01"));
            cb_Month.Items.Add(new ComboItem("February", "02"));
            cb_Month.Items.Add(new ComboItem("March", "03"));
            cb_Month.Items.Add(new ComboItem("April", "04"));
            cb_Month.Items.Add(new ComboItem("May", "05"));
            cb_Month.Items.Add(new ComboItem("June", "06"));
            cb_Month.Items.Add(new ComboItem("July", "07"));
            cb_Month.Items.Add(new ComboItem("August", "08"));
            cb_Month.Items.Add(new ComboItem("September", "09"));
            cb_Month.Items.Add(new ComboItem("October", "10"));
            cb_Month.Items.Add(new ComboItem("November", "11"));
            cb_Month.Items.Add(new ComboItem("December", "12"));
            cb_Month.SelectedIndex = 0;

            // Set maxlength
            tb_Day.MaxLength = 2;
            tb_Year.MaxLength = 4;
        }

		public bool isDateValid()
        {
            string sDob = ToString();
            return DateHelper.ValidateDOB(sDob);
        }

        public override string ToString()
        {
            try
            {
                string sMonth = ((ComboItem)cb_Month.SelectedItem).Value;
                string sDay = tb_Day.Text;
                string sYear = tb_Year.Text;
                string sDate = sMonth + "/" + sDay + "/" + sYear;
                DateTime dtDOB;
                // March, day "7" and year "1985" give "03/7/1985", which matches "MM/d/yyyy".
                // "02/30/1990" matches no pattern and returns "". The invariant culture keeps "/"
                // a slash whatever the machine's date separator.
                if (DateTime.TryParseExact(
                        sDate,
                        new string[] { "M/dd/yyyy", "M/d/yyyy", "MM/d/yyyy", "MM/dd/yyyy" },
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None, 
                        out dtDOB))
                {
                    // The example above comes out as "3/7/1985", the form ValidateDOB and SetDate read.
                    string sDOB = dtDOB.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
                    return sDOB;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public void Clear()
        {
			cb_Month.SelectedIndex = 0;
			tb_Day.Text	= "";
			tb_Year.Text	= "";
        }

		public void SetDate(string sDate)
		{
			string[] saDateParts = StringHelper.ParamsSplit(sDate, '/');

			if (saDateParts.Length > 0)
			{
				// A month that does not parse becomes 0 and selects January; "7/4/1990" selects
				// July, index 6.
				int iMonth = StringHelper.ParseInt32(saDateParts[0], 0);
				if (iMonth <= 12 && iMonth >= 1)
				{
					cb_Month.SelectedIndex = iMonth-1;
				}
				else
				{
					cb_Month.SelectedIndex = 0;
				}
			}

			if (saDateParts.Length > 1)
			{
				// Day and year are copied unchecked, since MaxLength only limits typing. A
				// two-character day also fires tb_Day_TextChanged, which moves focus to the year.
				tb_Day.Text = saDateParts[1];
			}

			if (saDateParts.Length > 2)
			{
				tb_Year.Text = saDateParts[2];
			}
		}

        private void tb_Day_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Two characters is the day box's MaxLength, so a full day sends the user on to the
            // year.
            if (tb_Day.Text.Length >= 2)
            {
                tb_Year.Focus();
            }
        }

        private void tb_Year_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
