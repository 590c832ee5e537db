/*
 * Holds a record identifier as text rather than as a number. SetValue takes a .NET string and
 * GetValue returns one, and each is marshalled across COM as a BSTR, the length-prefixed string
 * type COM uses.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("63F3DC98-5F0C-41F4-9AF4-5BB928729C89")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBIDType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetValue();
	}
}
