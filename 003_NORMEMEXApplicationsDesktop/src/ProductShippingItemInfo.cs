/*
 * Serializable holder for a shipping item's volume type and quantity.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductShippingItemInfo
    {
        public ProductShippingItemInfo() { }

		private string	_sVolumeType	= "";
		private int 	_iQuantity		= 0;

        public string VolumeType
        {
            get { return _sVolumeType; }
            set
            {
				// Null is stored as an empty string, so VolumeType never returns null.
				_sVolumeType	= value == null ? "" : value;
            }
        }

        public int Quantity
        {
            get { return _iQuantity; }
            set { _iQuantity = value; }
        }
    }
}
