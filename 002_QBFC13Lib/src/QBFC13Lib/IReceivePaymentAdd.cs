/*
 * Describes a customer payment to be added. Each getter returns a typed sub-object rather than a
 * plain value, so a caller sets a field by calling SetValue on that object. For example,
 * TxnDate.SetValue takes a DateTime and TotalAmount.SetValue takes 150.0. The reference fields,
 * CustomerRef, ARAccountRef, PaymentMethodRef and DepositToAccountRef, each point at another
 * record through IQBBaseRef.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330745-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IReceivePaymentAdd : IQBBase {
		
		/// <summary>
		/// The customer is named through CustomerRef's ListID or FullName, and both take a string.
		/// </summary>
		IQBBaseRef CustomerRef {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBaseRef ARAccountRef {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBDateType TxnDate {
			[System.Runtime.InteropServices.DispIdAttribute(6)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType RefNumber {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// TotalAmount is an IQBAmountType, so the amount goes in as a double. SetValue(99.95)
		/// stores the nearest double to that figure.
		/// </summary>
		IQBAmountType TotalAmount {
			[System.Runtime.InteropServices.DispIdAttribute(8)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBaseRef PaymentMethodRef {
			[System.Runtime.InteropServices.DispIdAttribute(10)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType Memo {
			[System.Runtime.InteropServices.DispIdAttribute(11)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBBaseRef DepositToAccountRef {
			[System.Runtime.InteropServices.DispIdAttribute(12)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// ORApplyPayment returns the IORApplyPayment object through which the payment's
		/// application is described.
		/// </summary>
		IORApplyPayment ORApplyPayment {
			[System.Runtime.InteropServices.DispIdAttribute(15)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
