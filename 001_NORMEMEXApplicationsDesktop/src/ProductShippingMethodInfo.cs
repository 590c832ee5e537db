/*
 * Serializable shipping method name and abbreviation whose setters store null as empty text.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductShippingMethodInfo
    {
        private string _sName = "";
        private string _sAbbreviation = "";

        public ProductShippingMethodInfo()
        {

        }

        public string Name { get { return _sName; } set { _sName = (value == null) ? "" : value; } }
        public string Abbreviation { get { return _sAbbreviation; } set { _sAbbreviation = (value == null) ? "" : value; } }
        /// <summary>
        /// Returns only Name, so the abbreviation is left out of its text form; an unset name
        /// yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return _sName;
        }
    }
}
