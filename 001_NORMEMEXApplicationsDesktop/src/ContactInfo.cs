/*
 * Holds one customer's record as plain strings in four groups: basic contact details, billing
 * address, shipping address and card details. Each property reads and writes its own private
 * field, and each setter turns null into an empty string. With the empty-string field defaults, a
 * caller reading through the properties gets empty text rather than null. Nothing is parsed or
 * checked here, so dates, zip codes and card values are kept exactly as given. The only derived
 * value is the last four card characters, worked out from the stored card number on every read.
 */
using System;

namespace NORMEMEX.Applications.Desktop {
	/// <summary>
	/// Marked for runtime serialization, which records the private fields by name, so renaming or
	/// removing a field changes what older saved data maps onto.
	/// </summary>
	[Serializable]
	public class ContactInfo {
		/// <summary>
		/// Each field starts as an empty string, the same value the setters store for null, so an
		/// untouched record and one set with null look alike.
		/// </summary>
		string _sEmail = "";
		string _sFullName = "";
		string _sFirstName = "" ;
		string _sLastName = "";
		string _sPhone = "";
		string _sCell = "";
		string _sAddress = "";
		string _sCity = "";
		string _sState = "";
		string _sZip = "";
		string _sCountry = "";
		string _sContactGroup = "";
		string _sNotes = "";
		string _sDateJoined = "";

		string _sBillingFirstName = "";
		string _sBillingMiddleName = "";
		string _sBillingLastName = "";
		string _sBillingBusName = "";
		string _sBillingAdd1 = "";
		string _sBillingAdd2 = "";
		string _sBillingCity = "";
		string _sBillingZip = "";
		string _sBillingState = "";
		string _sBillingCountry = "";
		string _sBillingPhone = "";

		string _sShippingFirstName = "";
		string _sShippingMiddleName = "";
		string _sShippingLastName = "";
		string _sShippingDOB = "";
		string _sShippingBusName = "";
		string _sShippingAdd1 = "";
		string _sShippingAdd2 = "";
		string _sShippingCity = "";
		string _sShippingZip = "";
		string _sShippingState = "";
		string _sShippingCountry = "";
		string _sShippingPhone = "";
		string _sShippingMethod = "";
  

		string _sCCNumber = "";
		string _sCCType = "";
		string _sCCExpiration = "";

		
		public ContactInfo() {
		}

		/// <summary>
		/// Email and FullName are stored apart from FirstName and LastName; setting one never
		/// updates the others, so a caller that keeps both must set each.
		/// </summary>
		public string Email {
			get { return _sEmail; }
			set { _sEmail = (value == null ? "" : value) ; }
		}
		public string FullName {
			get { return _sFullName; }
			set { _sFullName = ( value == null ? "" : value ); }
		}
	
		//
		// Basic information
		//
		public string FirstName {
			get { return _sFirstName; }
			set { _sFirstName = ( value == null ? "" : value ); }
		}
		/// <summary>
		/// Last Name
		/// </summary>
		public string LastName {
			get { return _sLastName; }
			set { _sLastName = ( value == null ? "" : value ); }
		}

		public string Phone {
			get { return _sPhone; }
			set {  _sPhone = ( value == null ? "" : value ); }
		}
		public string Cell {
			get { return _sCell; }
			set { _sCell = ( value == null ? "" : value ); }
		}
		public string Address {
			get { return _sAddress; }
			set { _sAddress = ( value == null ? "" : value ); }
		}
		public string City {
			get { return _sCity; }
			set { _sCity = ( value == null ? "" : value ); }
		}
		public string State {
			get { return _sState; }
			set { _sState = ( value == null ? "" : value ); }
		}
		public string Zip {
			get { return _sZip; }
			set { _sZip = ( value == null ? "" : value ); }
		}
		public string Country {
			get { return _sCountry; }
			set { _sCountry = ( value == null ? "" : value ); }
		}
		public string ContactGroup {
			get { return _sContactGroup; }
			set { _sContactGroup = ( value == null ? "" : value ); }
		}
		public string Notes {
			get { return _sNotes; }
			set { _sNotes = ( value == null ? "" : value ); }
		}
		/// <summary>
		/// Kept as free text, so the date format is whatever the caller stored.
		/// </summary>
		public string DateJoined {
			get { return _sDateJoined; }
			set { _sDateJoined = ( value == null ? "" : value ); }
		}

		//
		//Billing information
		//
		public string BillingFirstName {
			// The billing group repeats the name and address fields separately from the basic and
			// shipping groups, so copying one address to another has to be done by the caller,
			// field by field.
			get { return _sBillingFirstName; }
			set { _sBillingFirstName = ( value == null ? "" : value ); }
		}
		public string BillingMiddleName {
			get { return _sBillingMiddleName; }
			set { _sBillingMiddleName = ( value == null ? "" : value ); }
		}
		public string BillingLastName {
			get { return _sBillingLastName; }
			set { _sBillingLastName = ( value == null ? "" : value ); }
		}
		public string BillingBusName {
			get { return _sBillingBusName; }
			set { _sBillingBusName = ( value == null ? "" : value ); }
		}
		public string BillingAddress1 {
			get { return _sBillingAdd1; }
			set { _sBillingAdd1 = ( value == null ? "" : value ); }
		}
		public string BillingAddress2 {
			get { return _sBillingAdd2; }
			set { _sBillingAdd2 = ( value == null ? "" : value ); }
		}
		public string BillingCity {
			get { return _sBillingCity; }
			set { _sBillingCity = ( value == null ? "" : value ); }
		}
		public string BillingZip {
			get { return _sBillingZip; }
			set { _sBillingZip = ( value == null ? "" : value ); }
		}
		public string BillingState {
			get { return _sBillingState; }
			set { _sBillingState = ( value == null ? "" : value ); }
		}
		public string BillingCountry {
			get { return _sBillingCountry; }
			set { _sBillingCountry = ( value == null ? "" : value ); }
		}
		public string BillingPhone {
			get { return _sBillingPhone; }
			set { _sBillingPhone = ( value == null ? "" : value ); }
		}

		//
		//Shipping Information
		//
		public string ShippingFirstName {
			get { return _sShippingFirstName; }
			set { _sShippingFirstName = ( value == null ? "" : value ); }
		}
		public string ShippingMiddleName {
			get { return _sShippingMiddleName; }
			set { _sShippingMiddleName = ( value == null ? "" : value ); }
		}
		public string ShippingLastName {
			get { return _sShippingLastName; }
			set { _sShippingLastName = ( value == null ? "" : value ); }
		}
		/// <summary>
		/// Date of birth sits in the shipping group and, like DateJoined, is a plain string with no
		/// date check.
		/// </summary>
		public string ShippingDOB {
			get { return _sShippingDOB; }
			set { _sShippingDOB = ( value == null ? "" : value ); }
		}
		public string ShippingBusName {
			get { return _sShippingBusName; }
			set { _sShippingBusName = ( value == null ? "" : value ); }
		}
		public string ShippingAddress1 {
			get { return _sShippingAdd1; }
			set { _sShippingAdd1 = ( value == null ? "" : value ); }
		}
		public string ShippingAddress2 {
			get { return _sShippingAdd2; }
			set { _sShippingAdd2 = ( value == null ? "" : value ); }
		}
		public string ShippingCity {
			get { return _sShippingCity; }
			set { _sShippingCity = ( value == null ? "" : value ); }
		}
		public string ShippingZip {
			get { return _sShippingZip; }
			set { _sShippingZip = ( value == null ? "" : value ); }
		}
		public string ShippingState {
			get { return _sShippingState; }
			set { _sShippingState = ( value == null ? "" : value ); }
		}
		public string ShippingCountry {
			get { return _sShippingCountry; }
			set { _sShippingCountry = ( value == null ? "" : value ); }
		}
		public string ShippingPhone {
			get { return _sShippingPhone; }
			set { _sShippingPhone = ( value == null ? "" : value ); }
		}
		public string ShippingMethod {
			get { return _sShippingMethod; }
			set { _sShippingMethod = ( value == null ? "" : value ); }
		}

		//
		//credit card information
		//
		public string CCNumber {
			// Stores the full card number as given, including any spaces or dashes, which
			// CCNumberLast4 then counts as characters.
			get { return _sCCNumber; }
			set { _sCCNumber = ( value == null ? "" : value ); }
		}
		public string CCNumberLast4 {
			// Takes the last four characters of whatever is stored: "1234567890123456" gives
			// "3456", "1234-5678" gives "5678" because dashes are not stripped, and "1234" gives
			// itself. Null or anything shorter than four gives an empty string, which also keeps
			// Substring from getting a negative start index.
			get {
				if (_sCCNumber == null || _sCCNumber.Length < 4) 
					return "";
				return _sCCNumber.Substring(_sCCNumber.Length - 4);
			}
		}
		/// <summary>
		/// CCtype and CCExpiration are free text as well, with no card-type list or expiry format
		/// enforced.
		/// </summary>
		public string CCtype {
			get { return _sCCType; }
			set { _sCCType = ( value == null ? "" : value ); }
		}
		public string CCExpiration {
			get { return _sCCExpiration; }
			set { _sCCExpiration = ( value == null ? "" : value ); }
		}
		}
}
