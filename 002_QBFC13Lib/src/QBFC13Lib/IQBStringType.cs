/*
 * Holds a text value. SetValue takes a .NET string and GetValue returns one, each marshalled as a
 * COM BSTR. This type backs the names, memos, descriptions, reference numbers and edit sequences
 * across these interfaces.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("AB6669C8-5AE2-4EAF-A0E1-060E1422AE8E")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBStringType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetValue();
	}
}
