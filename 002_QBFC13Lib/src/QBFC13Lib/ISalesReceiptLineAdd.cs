/*
 * Describes one line of a sales receipt being added. ItemRef names the item by list ID or full
 * name, Desc holds text, Quantity takes a double, and ORRatePriceLevel.Rate takes the rate as a
 * double. For example, 3 units at a rate of 12.5 are set as Quantity.SetValue(3) and
 * ORRatePriceLevel.Rate.SetValue(12.5).
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330791-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface ISalesReceiptLineAdd : IQBBase {
		
		IQBBaseRef ItemRef {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBStringType Desc {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IQBQuanType Quantity {
			[System.Runtime.InteropServices.DispIdAttribute(6)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IORRatePriceLevel ORRatePriceLevel {
			[System.Runtime.InteropServices.DispIdAttribute(8)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
