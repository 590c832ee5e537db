/*
 * Holds one item returned from a query as six typed views: service, non-inventory, other charge,
 * inventory, discount and sales tax. Each getter returns the COM interface for that kind, and
 * IORItemRetList hands out one of these per index.
 */
namespace QBFC13Lib {
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.GuidAttribute("DF330458-953C-4813-BAEC-F65DDBBFEB5B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IORItemRet : IQBBase {
		
		/// <summary>
		/// Each getter is bound to its dispatch ID, and the GUID with TypeIdentifier lets the
		/// runtime match this interface to others that share the GUID. Changing either one breaks
		/// the binding.
		/// </summary>
		IItemServiceRet ItemServiceRet {
			[System.Runtime.InteropServices.DispIdAttribute(4)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IItemNonInventoryRet ItemNonInventoryRet {
			[System.Runtime.InteropServices.DispIdAttribute(5)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IItemOtherChargeRet ItemOtherChargeRet {
			[System.Runtime.InteropServices.DispIdAttribute(6)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IItemInventoryRet ItemInventoryRet {
			[System.Runtime.InteropServices.DispIdAttribute(7)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		/// <summary>
		/// Dispatch IDs 11 and 13 follow the COM type's numbering, not the order of declaration
		/// here, so a late-bound call needs these exact numbers.
		/// </summary>
		IItemDiscountRet ItemDiscountRet {
			[System.Runtime.InteropServices.DispIdAttribute(11)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
		
		IItemSalesTaxRet ItemSalesTaxRet {
			[System.Runtime.InteropServices.DispIdAttribute(13)]
			[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}
	}
}
