/*
 * Indexed view over returned items. Count gives the number of entries, and GetAt returns one
 * IORItemRet for an integer index, through dispatch IDs 5 and 4.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF331026-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IORItemRetList : IQBBase {
		
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		IORItemRet GetAt(int index);
		
		int Count {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			get;
		}
	}
}
