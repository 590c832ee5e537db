/*
 * Holds a true or false flag. SetValue and GetValue pass it as a .NET bool, which interop marshals
 * to and from the interface's boolean form.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("49F6520C-9BA9-48F0-8B0B-F28C451DAEEE")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBBoolType : IBasicPropertyType {
		
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void SetValue(bool val);
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		bool GetValue();
	}
}
