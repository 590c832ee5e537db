/*
 * Holds a percentage as a double, set with SetValue and read with GetValue. IORPrice and
 * IORDiscountRate hand it out for their percentage values.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("7AAA00C3-2DBB-479B-BFBA-71A7AE69A73D")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBPercentType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(double val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		double GetValue();
	}
}
