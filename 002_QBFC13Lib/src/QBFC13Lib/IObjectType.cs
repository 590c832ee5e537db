/*
 * Describes an object's type as text: GetAsString returns it as a BSTR marshalled to a .NET
 * string. Unlike the record and list interfaces here, it does not extend IQBBase.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("C5DA5134-D465-44FF-BB78-0B07C0462E39")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IObjectType {
		
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetAsString();
	}
}
