/*
 * Reads a returned customer payment. RefNumber returns an IQBStringType whose GetValue yields the
 * reference number as a string.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330905-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IReceivePaymentRet : IQBBase {
		
		IQBStringType RefNumber {
			[System.Runtime.InteropServices.DispIdAttribute(12)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
