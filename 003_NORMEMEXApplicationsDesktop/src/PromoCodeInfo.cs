/*
 * Holds the settings of one promo code as plain fields behind get/set properties, and is marked
 * serializable. The class has no logic beyond storing values, and the prices, discount and minimum
 * cart cost are whole numbers.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable()]
    class PromoCodeInfo
    {
        string _sId = "";
        bool _bUseOnce = false;
        string _sTitle = "";
        string _sCode = "";
        int _iCodePrice = 0;
        int _iCodeDiscount = 0;
        bool _bIncludeShipping = false;
        bool _bDisableDiscountPolicies = false;
        int _iMinCartCost = 0;

        /// <summary>
        /// Assigning null stores an empty string, so Id, Title and Code never read back as null.
        /// The bool and int properties store whatever is assigned, with no range check.
        /// </summary>
        public string Id { get { return _sId; } set { _sId = value == null ? "" : value; } }
        public string Title { get { return _sTitle; } set { _sTitle = value == null ? "" : value; } }
        public string Code { get { return _sCode; } set { _sCode = value == null ? "" : value; } }
        public bool DisableDiscountPolicies { get { return _bDisableDiscountPolicies; } set { _bDisableDiscountPolicies = value; } }
        public bool IncludeShipping { get { return _bIncludeShipping; } set { _bIncludeShipping = value; } }
        public bool UseOnce { get { return _bUseOnce; } set { _bUseOnce = value; } }
        public int CodePrice { get { return _iCodePrice; } set { _iCodePrice = value; } }
        public int CodeDiscount { get { return _iCodeDiscount; } set { _iCodeDiscount = value; } }
        public int MinCartCost { get { return _iMinCartCost; } set { _iMinCartCost = value; } }
    }
}
