/*
 * Holds the responses to a set of requests. GetAt returns one IResponse by integer index, and that
 * response's Detail then leads to its result.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("E324CBA9-DB3A-47A0-8AA5-CA6B898E28F8")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IResponseList {
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		IResponse GetAt(int index);
	}
}
