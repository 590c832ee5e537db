/*
 * Holds a money amount as a double. SetValue stores the amount and GetValue reads it, alongside
 * the shared IBasicPropertyType members.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("A32EDA93-C2C7-4457-B01D-D1001F7849E1")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBAmountType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(double val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		double GetValue();
	}
}
