/*
 * Holds a shipping volume's name in a serializable object. Its setter turns null into "", and
 * printing the object shows that name.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
	[Serializable()]
	public class ProductShippingVolumeInfo
	{
		private string _sName = "";

		public ProductShippingVolumeInfo() { }

		public string Name
		{
			set { _sName = (value == null) ? "" : value; }
			get { return _sName; }
		}

		public override String ToString() { return _sName; }
	}
}
