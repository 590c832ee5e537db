/*
 * Serializable product line whose FinalTotal is recomputed whenever price, quantity or discount
 * changes; only a FinalTotal change notifies bindings. Setters turn null strings into "" and
 * negative numbers into 0, and SearchString matches a keyword against the descriptive fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{

	[Serializable]
	public class ProductInfo : INotifyPropertyChanged, ICloneable
	{
		private string _sProductID = "";
		private string _sProductName = "";
		private string _sProductSKU = "";
		private string _sProductCategory = "";
		private decimal _sProductPrice;
		private string _sProductWeight = "";
		private int _sQuantity;
		private decimal _sDiscount;
		private decimal _sFinalTotal;

		#region --- INotifyPropertyChanged methods and events ---

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region --- ICloneable methods ---

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId="shallowClone")]
		public object Clone ()
		{
			// MemberwiseClone also copies the PropertyChanged delegate, so the clone reports to
			// the same subscribers as the original.
			ProductInfo shallowClone = (ProductInfo)this.MemberwiseClone ();
			return shallowClone;

		}
		#endregion


		public ProductInfo ()
		{
		}


		/// <summary>
		/// Computes price × quantity × (100 − discount) / 100 with the discount clamped to 0..100,
		/// then rounds to two places using Math.Round's default round-half-to-even. For example,
		/// 19.99 × 3 at a discount of 15 gives 50.9745, which is stored as 50.97. A Discount of 150
		/// stays in the field but yields a total of 0.
		/// </summary>
		private void UpdateTotal ()
		{
			decimal productprice = _sProductPrice;
			decimal quantity = _sQuantity;
			decimal discount = _sDiscount;
			if ( discount < 0 )
				discount = 0;
			if ( discount > 100 )
				discount = 100;
			decimal ftotal = productprice*quantity*(100 - discount)/100;
			ftotal = Math.Round (ftotal, 2);

			// Assigning through the property, not the field, is what raises PropertyChanged for
			// FinalTotal.
			FinalTotal = ftotal;
		}


		public string ProductID
		{
			get { return _sProductID;}
			set { _sProductID = (value == null)?"":value;}
		}
		
		public string ProductName
		{
			get { return _sProductName;}
			set { _sProductName = (value == null)?"":value;}
		}
		
		public string ProductSKU
		{
			get { return _sProductSKU;}
			set { _sProductSKU = (value == null)?"":value;}
		}
		
		public string ProductCategory
		{
			get { return _sProductCategory;}
			set { _sProductCategory = (value == null)?"":value;}
		}

		public decimal ProductPrice
		{
			get { return _sProductPrice;}
			set { 
				_sProductPrice = (value < 0)?(0):(value);
				UpdateTotal ();
			}
		}

		public string ProductWeight
		{
			get { return _sProductWeight;}
			set { _sProductWeight = (value == null)?"":value;}
		}

		public int Quantity
		{
			get { return _sQuantity;}
			set { 
				_sQuantity = (value < 0)?(0):(value);
				UpdateTotal ();
			}
		}
		
		public decimal Discount
		{
			get { return _sDiscount;}
			set { 
				_sDiscount = (value < 0)?(0):(value);
				UpdateTotal ();
			}
		}
		
		/// <summary>
		/// A value set directly here stands only until the next change to price, quantity or
		/// discount overwrites it.
		/// </summary>
		public decimal FinalTotal
		{
			get { return _sFinalTotal;}
			set { 
				_sFinalTotal = value;
				if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs ("FinalTotal"));}
			}
		}
		
		/// <summary>
		/// Returns true when StringHelper.FindNoCase gives a non-negative position for the keyword
		/// in the name, category, weight or SKU, checked in that order; ProductID is not searched.
		/// </summary>
		public bool SearchString (string i_KeyWord)
		{
			if ( StringHelper.FindNoCase (ProductName, i_KeyWord) >= 0 )
				return true;
			if ( StringHelper.FindNoCase (ProductCategory, i_KeyWord) >= 0 )
				return true;
			if ( StringHelper.FindNoCase (ProductWeight, i_KeyWord) >= 0 )
				return true;
			if ( StringHelper.FindNoCase (ProductSKU, i_KeyWord) >= 0 )
				return true;
			
			return false;
		}

	}

}
