/*
 * Refers to another record through two fields: ListID, an IQBIDType, and FullName, an
 * IQBStringType. Each field takes a string through its own SetValue and returns one through
 * GetValue.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("80771AA1-3C1B-4288-A52B-123FC735A11A")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IQBBaseRef : IQBBase {
		
		IQBIDType ListID {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType FullName {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
