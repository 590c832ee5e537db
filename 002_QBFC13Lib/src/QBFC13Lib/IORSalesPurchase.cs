/*
 * Groups an item's money details in one of two shapes. SalesOrPurchase holds a single description,
 * price and account, and SalesAndPurchase holds the other shape; each getter returns its own COM
 * interface.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330152-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IORSalesPurchase : IQBBase {
		
		ISalesOrPurchase SalesOrPurchase {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		ISalesAndPurchase SalesAndPurchase {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
