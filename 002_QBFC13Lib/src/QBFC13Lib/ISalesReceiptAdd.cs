/*
 * Describes a sales receipt to be added. Header fields come as typed sub-objects set through
 * SetValue: TxnDate takes a DateTime, RefNumber and Memo take strings, and IsPending and
 * IsTaxIncluded take bools. CustomerRef and DepositToAccountRef name other records by ID or full
 * name. The receipt's lines go through ORSalesReceiptLineAddList, where each Append returns a
 * wrapper whose SalesReceiptLineAdd sets one line.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330982-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface ISalesReceiptAdd : IQBBase {
		
		IQBBaseRef CustomerRef {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBDateType TxnDate {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType RefNumber {
			[System.Runtime.InteropServices.DispIdAttribute(8)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBoolType IsPending {
			[System.Runtime.InteropServices.DispIdAttribute(11)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType Memo {
			[System.Runtime.InteropServices.DispIdAttribute(20)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBoolType IsTaxIncluded {
			[System.Runtime.InteropServices.DispIdAttribute(24)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBaseRef DepositToAccountRef {
			[System.Runtime.InteropServices.DispIdAttribute(26)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// Each Append call adds one line, so three calls give three line wrappers, and each is
		/// filled through its own SalesReceiptLineAdd.
		/// </summary>
		IORSalesReceiptLineAddList ORSalesReceiptLineAddList {
			[System.Runtime.InteropServices.DispIdAttribute(31)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
