/*
 * Builds a list of invoice lines. Each Append call, dispatched as ID 6, returns an
 * IORInvoiceLineAdd wrapper for the entry it adds, and the line is filled through that wrapper's
 * InvoiceLineAdd property.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF331078-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IORInvoiceLineAddList : IQBBase {
		
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		IORInvoiceLineAdd Append();
	}
}
