/*
 * Holds a price or rate as a double, set with SetValue and read with GetValue. IORPrice,
 * IORDiscountRate and IORRatePriceLevel hand it out for their price values.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("40D68DF9-8F78-4D8A-ACFD-FFA98690A3F7")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBPriceType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(double val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		double GetValue();
	}
}
