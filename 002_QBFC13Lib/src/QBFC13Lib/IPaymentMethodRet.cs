/*
 * Reads one payment method returned from a query: its list ID, edit sequence, name and active
 * flag. Each comes as a typed COM property object whose GetValue yields the plain value.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330684-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IPaymentMethodRet : IQBBase {
		
		/// <summary>
		/// ListID is an IQBIDType, so the identifier is carried as a BSTR string, not as a number.
		/// </summary>
		IQBIDType ListID {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType EditSequence {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType Name {
			[System.Runtime.InteropServices.DispIdAttribute(8)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// IsActive yields an IQBBoolType, and calling GetValue on it reads the flag as a bool.
		/// </summary>
		IQBBoolType IsActive {
			[System.Runtime.InteropServices.DispIdAttribute(9)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
