/*
 * Carries the outcome of one request. StatusCode and StatusMessage report how the request went,
 * and Detail returns the result object as IQBBase, which a caller then casts through COM to the
 * specific Ret or RetList interface.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("E6B8B892-9537-4FEB-A75E-1B0C9095A7BE")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IResponse {
		
		int StatusCode {
			[System.Runtime.InteropServices.DispIdAttribute(1)]
			get;
		}
		
		string StatusMessage {
			[System.Runtime.InteropServices.DispIdAttribute(3)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
		}
		
		IQBBase Detail {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
