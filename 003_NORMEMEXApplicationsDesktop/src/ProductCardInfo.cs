/*
 * Holds an order number and a credit card's number, type, expiration and security code, all as
 * strings that start as "". Each setter replaces null with "", so the getters return null only if
 * a field is set some other way. ToString lays the five values out as labelled lines for display.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    #region ProductCardInfo
    //////////////////////////////////////////////////////////////////////////
    //
    //	ProductCardInfo
    //
    //////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class ProductCardInfo
    {
        public ProductCardInfo()
        { }

        public string OrderNo
        {
            get { return _sOrderNo; }
            set
            {
                _sOrderNo = (value == null) ? "" : value;
            }
        }

        public string Number
        {
            get { return _sNumber; }
            set
            {
                _sNumber = (value == null) ? "" : value;
            }
        }

        public string Type
        {
            get { return _sType; }
            set
            {
                _sType = (value == null) ? "" : value;
            }
        }

        public string Expiration
        {
            get { return _sExpiration; }
            set
            {
                _sExpiration = (value == null) ? "" : value;
            }
        }

        public string Security
        {
            get { return _sSecurity; }
            set
            {
                _sSecurity = (value == null) ? "" : value;
            }
        }

        /// <summary>
        /// The lines come out as order number, card type, card number, expiration, then security
        /// code, which differs from the order of the properties. They are joined with "\n" rather
        /// than Environment.NewLine, and no newline follows the last line. With only OrderNo set to
        /// "A1", the result starts "Order No: A1\nCredit Card Type: " and every later label ends
        /// with an empty value.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("Order No: ");
            sb.Append(_sOrderNo);

            sb.Append("\nCredit Card Type: ");
            sb.Append(_sType);

            sb.Append("\nCredit Card Number: ");
            sb.Append(_sNumber);

            sb.Append("\nExpiration Date: ");
            sb.Append(_sExpiration);

            sb.Append("\nSecurity Code: ");
            sb.Append(_sSecurity);

            return sb.ToString();
        }

        private string _sNumber = "";
        private string _sType = "";
        private string _sExpiration = "";
        private string _sSecurity = "";
        private string _sOrderNo = "";
    }
    #endregion
}
