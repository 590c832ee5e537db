/*
 * Serializable named shipping volume whose text form is its name, stored as empty text when set to
 * null.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductShippingVolumeInfo
    {
        private string _sName = "";

        public ProductShippingVolumeInfo()
        {

        }

        public string Name { get { return _sName; } set { _sName = (value == null) ? "" : value; } }

        public override string ToString()
        {
            return _sName;
        }
    }
}
