/*
 * Holds one card order's number, type, expiry, security code and order number as strings, storing
 * null as empty, and prints them as a labelled summary.
 */
using System;
using System.Linq;
using System.Text;

namespace NORMEMEX.Applications.Desktop {
	[Serializable]
	public class ProductCardInfo {
		string _sNumber = "";
		string _sType = "";
		string _sExpiration = "";
		string _sSecurity = "";
		string _sOrderNo = "";

		public ProductCardInfo() {
		}

		public string OrderNo {
			get { return _sOrderNo; }
			set { _sOrderNo = (value == null ? "" : value); }
			}

		public string Number {
			get { return _sNumber; }
			set { _sNumber = (value == null ? "" : value); }
		}
		public string Type {
			get { return _sType; }
			set { _sType = ( value == null ? "" : value ); }
		}
		public string Expiration {
			get { return _sExpiration; }
			set { _sExpiration = ( value == null ? "" : value ); }
		}
		public string Security {
			get { return _sSecurity; }
			set { _sSecurity = ( value == null ? "" : value ); }
		}

		public override string ToString() {
			// Labels are joined with "\n" rather than Environment.NewLine, for example "Order No:
			// 42\nCredit Card Type: ...". Each value appears exactly as stored, and an empty field
			// leaves a bare label.
			StringBuilder sb = new StringBuilder();
			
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

		}
	}
