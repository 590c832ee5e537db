/*
 * Lets a transaction query select by reference numbers. RefNumberList, reached through dispatch ID
 * 5, returns an IBSTRList that holds those numbers as strings.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330229-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IORTxnQuery : IQBBase {
		
		IBSTRList RefNumberList {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
