/*
 * Narrows a sales receipt query. ORTxnQuery returns an IORTxnQuery, whose RefNumberList holds as
 * strings the reference numbers the query looks for.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330238-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface ISalesReceiptQuery : IQBBase {
		
		IORTxnQuery ORTxnQuery {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
