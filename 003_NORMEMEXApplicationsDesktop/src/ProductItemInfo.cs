/*
 * A serializable class with only an empty constructor and no data.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{

	[Serializable]
	public class ProductItemInfo
	{
		public ProductItemInfo ()
		{
		}
	}

}
