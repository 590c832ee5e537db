/*
 * Reads one returned sales receipt: EditSequence, TxnDate, RefNumber and Memo. Each field is a
 * typed property object whose GetValue gives a string, or a DateTime for TxnDate.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330644-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface ISalesReceiptRet : IQBBase {
		
		/// <summary>
		/// EditSequence is read as an IQBStringType, so its GetValue returns the sequence as a
		/// BSTR-marshalled string.
		/// </summary>
		IQBStringType EditSequence {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// TxnDate.GetValue returns a System.DateTime converted from the COM date on the way out.
		/// </summary>
		IQBDateType TxnDate {
			[System.Runtime.InteropServices.DispIdAttribute(12)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType RefNumber {
			[System.Runtime.InteropServices.DispIdAttribute(13)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType Memo {
			[System.Runtime.InteropServices.DispIdAttribute(34)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
