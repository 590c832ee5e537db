/*
 * Holds a shipping method's name and abbreviation in a serializable object. Its setters turn null
 * into an empty string, so neither getter ever returns null.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
	[Serializable()]
	public class ProductShippingMethodInfo
	{
		private string _sName = "";
		private string _sAbbreviation = "";

		public ProductShippingMethodInfo() {}

		public string Name
		{
			set { _sName = (value == null) ? "" : value; }
			get { return _sName; }
		}

		public string Abbreviation
		{
			set { _sAbbreviation = (value == null) ? "" : value; }
			get { return _sAbbreviation; }
		}

		/// <summary>
		/// When the object is printed, only the name is shown.
		/// </summary>
		public override String ToString() { return _sName; }
	}
}
