/*
 * Serializable pair of a volume type name and a quantity, starting as empty text and zero.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductShippingItemInfo
    {
        private int _iQuantity = 0;
        private string _sVolumeType = "";

        public ProductShippingItemInfo()
        {

        }

        public string VolumeType { get { return _sVolumeType; } set { _sVolumeType = (value == null) ? "" : value; } }
        /// <summary>
        /// Quantity is stored without checks, so negative values are accepted.
        /// </summary>
        public int Quantity { get { return _iQuantity; } set { _iQuantity = value; } }
    }
}
