/*
 * Keeps one order line's fields and a derived total in step. The price, quantity and discount
 * setters clamp negatives to zero and then call UpdateTotal, which writes the result through
 * FinalTotal so that PropertyChanged fires. FinalTotal is the only property that raises a
 * notification. The string setters turn null into an empty string, so SearchString always receives
 * non-null text.
 */
using System;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable]
    public class ProductInfo : System.ComponentModel.INotifyPropertyChanged, System.ICloneable
    {
        #region INotifyPropertyChanged interface
        /// <summary>
        /// These three inputs drive FinalTotal, and after any setter runs each holds a value of
        /// zero or more.
        /// </summary>
        private decimal _sProductPrice = 0;
        private int     _sQuantity = 0;
        private decimal _sDiscount = 0;
        private decimal _sFinalTotal = 0;

        private string _sProductID = "";
        private string _sProductName = "";
        private string _sProductSKU = "";
        private string _sProductCategory = "";
        private string _sProductWeight = "";

        public ProductInfo()
        {
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged interface

        #region ICloneable interface "implementation"
        public object Clone()
        {
            // MemberwiseClone copies every field, including the PropertyChanged delegate, so the
            // clone notifies the same subscribers. The strings are immutable, so a shallow copy
            // fully separates the values.
            return this.MemberwiseClone();
        }
        #endregion ICloneable interface "implementation"


        #region private methods
        /// <summary>
        /// Computes the total as price × quantity × the undiscounted share. For example, price
        /// 10.00, quantity 3 and discount 15 give 10 × 3 × 85 / 100 = 25.50.
        /// </summary>
        private void UpdateTotal() {
            decimal price = _sProductPrice;
            decimal quantity = (decimal)_sQuantity;
            decimal discount = _sDiscount;
            // The clamp here applies only to this calculation. A stored discount above 100 stays
            // unchanged but is treated as 100, which makes the total 0.
            if (discount < 0) discount = 0;
            if (discount > 100) discount = 100;
            decimal total = price * quantity * (100 - discount) / 100;
            // Math.Round with two digits uses the default midpoint-to-even rule, so 2.345 becomes
            // 2.34.
            total = Math.Round(total, 2);
            // Assigning through the property rather than the field raises PropertyChanged, even
            // when the total has not changed.
            FinalTotal = total;
        }
        #endregion private methods


        #region public properties
        /// <summary>
        /// GUID string identify a product.
        /// </summary>
        public string ProductID
        {
            get { return _sProductID; }
            // Mapping null to an empty string lets SearchString and any bound controls read this
            // value without a null check.
            set { _sProductID = value == null ? "" : value; }
        }
        /// <summary>
        /// Name of a product.
        /// </summary>
        public string ProductName
        {
            get { return _sProductName; }
            set { _sProductName = value == null ? "" : value; }
        }
        /// <summary>
        /// Stock Keep Unit of a product.
        /// </summary>
        public string ProductSKU
        {
            get { return _sProductSKU; }
            set { _sProductSKU = value == null ? "" : value; }
        }
        /// <summary>
        /// Product's category list, splibt by ",", like "A,B,C"
        /// </summary>
        public string ProductCategory
        {
            get { return _sProductCategory; }
            set { _sProductCategory = value == null ? "" : value; }
        }
        /// <summary>
        /// Price of a product
        /// </summary>
        public decimal ProductPrice
        {
            get { return _sProductPrice; }
            set
            {
                // A negative price is stored as 0, and the total is then recalculated.
                _sProductPrice = value < 0 ? 0 : value;
                UpdateTotal();
            }
        }
        /// <summary>
        /// Weight of a product, including unit, like "25 LB"
        /// </summary>
        public string ProductWeight
        {
            get { return _sProductWeight; }
            set { _sProductWeight = value == null ? "" : value; }
        }
        /// <summary>
        /// The quantity of a product to be ordered.
        /// </summary>
        public int Quantity
        {
            get { return _sQuantity; }
            set
            {
                _sQuantity = value < 0 ? 0 : value;
                UpdateTotal();
            }
        }
        /// <summary>
        /// If customer choose a promote, it should be a value above 0.
        /// </summary>
        public decimal Discount
        {
            get { return _sDiscount; }
            set
            {
                // Only the lower bound is enforced here, so values above 100 are kept as given.
                _sDiscount = value < 0 ? 0 : value;
                UpdateTotal();
            }
        }
        /// <summary>
        /// Equals to Price * Quantity * (100 - Discount) / 100
        /// </summary>
        public decimal FinalTotal
        {
            get { return _sFinalTotal; }
            set
            {
                // This setter is public, so a value assigned from outside stays in place until the
                // next change to price, quantity or discount replaces it.
                _sFinalTotal = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FinalTotal"));
                }
            }
        }
        #endregion public properties

        #region public methods
        /// <summary>
        /// 在商品名称/种类/重量/SKU里搜索关键字
        /// </summary>
        public bool SearchString(string i_KeyWord)
        {
            // The fields are checked in order, and the first match with a result of 0 or more
            // returns true. The whole category string is searched, so a keyword can match text
            // that spans a comma.
            if (StringHelper.FindNoCase(this.ProductName, i_KeyWord) >= 0)
            {
                return true;
            }
            if (StringHelper.FindNoCase(this.ProductCategory, i_KeyWord) >= 0)
            {
                return true;
            }
            if (StringHelper.FindNoCase(this.ProductWeight, i_KeyWord) >= 0)
            {
                return true;
            }
            if (StringHelper.FindNoCase(this.ProductSKU, i_KeyWord) >= 0)
            {
                return true;
            }
            return false;
        }
        #endregion public methods
    }
}
