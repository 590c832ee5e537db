/*
 * Declares the COM interfaces through which the program builds and reads customer, invoice and
 * item records in the accounting package, each bound to the package's library by its Guid. Add
 * interfaces describe a new record, Mod interfaces change an existing one named by ListID and
 * EditSequence, and Ret interfaces expose a record the package hands back; ICustomerRetList gives
 * out Ret objects by index. Every property is read-only and returns a field object rather than a
 * plain value, so callers get the field and then set or read it through that object. Dispatch
 * numbers belong to each interface alone: Name is 4 in ICustomerAdd, 6 in ICustomerMod and 8 in
 * ICustomerRet.
 */
namespace QBFC13Lib
{
    using System;
    using System.Runtime.InteropServices;

/// <summary>
/// TypeIdentifier together with the Guid lets the runtime treat this declaration as the package's
/// own interface by matching the Guid, so each Guid in this file must stay exactly as written.
/// </summary>
[ComImport, TypeIdentifier, Guid("DF330906-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ICustomerAdd : IQBBase
{
	/// <summary>
	/// The DispId on the property and on its getter carry the same number; if either is changed,
	/// late-bound calls reach a different member of the COM object.
	/// </summary>
	[DispId(4)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(8)]
	IQBStringType CompanyName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(10)]
	IQBStringType FirstName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
	[DispId(11)]
	IQBStringType MiddleName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(12)]
	IQBStringType LastName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(12)] get; }
	/// <summary>
	/// Billing and shipping addresses sit at separate dispatch numbers, 15 and 16, and each is
	/// filled through the IAddress object its own getter returns.
	/// </summary>
	[DispId(15)]
	IAddress BillAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(15)] get; }
	[DispId(16)]
	IAddress ShipAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(16)] get; }
	[DispId(19)]
	IQBStringType Phone { [return: MarshalAs(UnmanagedType.Interface)] [DispId(19)] get; }
	[DispId(20)]
	IQBStringType Mobile { [return: MarshalAs(UnmanagedType.Interface)] [DispId(20)] get; }
	[DispId(24)]
	IQBStringType Email { [return: MarshalAs(UnmanagedType.Interface)] [DispId(24)] get; }
	[DispId(49)]
	IQBStringType Notes { [return: MarshalAs(UnmanagedType.Interface)] [DispId(49)] get; }
}
/// <summary>
/// The customer fields of ICustomerAdd recur here two numbers higher, CompanyName 8 to 10, LastName
/// 12 to 14, Email 24 to 26, while Notes stays at 49, because ListID and EditSequence come first.
/// </summary>
[ComImport, TypeIdentifier, Guid("DF330475-953C-4813-BAEC-F65DDBBFEB5B")]
public interface ICustomerMod : IQBBase
{
	/// <summary>
	/// ListID names the customer being changed; it is the same IQBIDType that ICustomerRet exposes,
	/// also at dispatch 4.
	/// </summary>
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	/// <summary>
	/// EditSequence pairs with ListID and should come from the latest Ret for that record, since
	/// the package refuses a change whose sequence no longer matches its current copy.
	/// </summary>
	[DispId(5)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(7)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(10)]
	IQBStringType CompanyName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
	[DispId(12)]
	IQBStringType FirstName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(12)] get; }
	[DispId(13)]
	IQBStringType MiddleName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(13)] get; }
	[DispId(14)]
	IQBStringType LastName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
	[DispId(17)]
	IAddress BillAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(17)] get; }
	[DispId(18)]
	IAddress ShipAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(18)] get; }
	[DispId(21)]
	IQBStringType Phone { [return: MarshalAs(UnmanagedType.Interface)] [DispId(21)] get; }
	[DispId(22)]
	IQBStringType Mobile { [return: MarshalAs(UnmanagedType.Interface)] [DispId(22)] get; }
	[DispId(26)]
	IQBStringType Email { [return: MarshalAs(UnmanagedType.Interface)] [DispId(26)] get; }
	[DispId(49)]
	IQBStringType Notes { [return: MarshalAs(UnmanagedType.Interface)] [DispId(49)] get; }
}
/// <summary>
/// Only the filter choice, ORCustomerListQuery, is declared for a query; the customers it finds are
/// read through ICustomerRet and ICustomerRetList below.
/// </summary>
[ComImport, Guid("DF330121-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
public interface ICustomerQuery : IQBBase
{
	[DispId(7)]
	IORCustomerListQuery ORCustomerListQuery { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
}
/// <summary>
/// ICustomerRet supplies the ListID and EditSequence that a later ICustomerMod needs, and its
/// numbers shift again, for example Name at 8 and Notes at 57.
/// </summary>
[ComImport, Guid("DF330518-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
public interface ICustomerRet : IQBBase
{
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(7)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(8)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(10)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
	[DispId(14)]
	IQBStringType CompanyName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
	[DispId(16)]
	IQBStringType FirstName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(16)] get; }
	[DispId(17)]
	IQBStringType MiddleName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(17)] get; }
	[DispId(18)]
	IQBStringType LastName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(18)] get; }
	[DispId(21)]
	IAddress BillAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(21)] get; }
	[DispId(23)]
	IAddress ShipAddress { [return: MarshalAs(UnmanagedType.Interface)] [DispId(23)] get; }
	[DispId(27)]
	IQBStringType Phone { [return: MarshalAs(UnmanagedType.Interface)] [DispId(27)] get; }
	[DispId(28)]
	IQBStringType Mobile { [return: MarshalAs(UnmanagedType.Interface)] [DispId(28)] get; }
	[DispId(32)]
	IQBStringType Email { [return: MarshalAs(UnmanagedType.Interface)] [DispId(32)] get; }
	[DispId(57)]
	IQBStringType Notes { [return: MarshalAs(UnmanagedType.Interface)] [DispId(57)] get; }
}
[ComImport, Guid("DF331049-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
public interface ICustomerRetList : IQBBase
{
	/// <summary>
	/// GetAt takes a position and returns one ICustomerRet; Count below gives how many positions a
	/// loop may pass.
	/// </summary>
	[DispId(4)]
	[return: MarshalAs(UnmanagedType.Interface)]
	ICustomerRet GetAt([In] int index);
	/// <summary>
	/// Count carries its DispId only on the getter, unlike the other properties here, which mark
	/// both the property and its getter.
	/// </summary>
	int Count { [DispId(5)] get; }
}
/// <summary>
/// A new invoice refers to its customer and receivable account through CustomerRef and ARAccountRef
/// rather than holding their data, and its lines go into ORInvoiceLineAddList.
/// </summary>
[ComImport, TypeIdentifier, Guid("DF330726-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IInvoiceAdd : IQBBase
{
	[DispId(4)]
	IQBBaseRef CustomerRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(6)]
	IQBBaseRef ARAccountRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	/// <summary>
	/// TxnDate returns an IQBDateType object, so the date is set through that object and cannot be
	/// assigned to the property itself.
	/// </summary>
	[DispId(8)]
	IQBDateType TxnDate { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(12)]
	IQBBoolType IsPending { [return: MarshalAs(UnmanagedType.Interface)] [DispId(12)] get; }
	[DispId(14)]
	IQBStringType PONumber { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
	[DispId(22)]
	IQBStringType Memo { [return: MarshalAs(UnmanagedType.Interface)] [DispId(22)] get; }
	[DispId(26)]
	IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] [DispId(26)] get; }
	/// <summary>
	/// Each element of this list stands for one invoice line; IInvoiceLineAdd below declares the
	/// fields a single line carries.
	/// </summary>
	[DispId(33)]
	IORInvoiceLineAddList ORInvoiceLineAddList { [return: MarshalAs(UnmanagedType.Interface)] [DispId(33)] get; }
}
/// <summary>
/// One invoice line: ItemRef selects the item sold, Desc and Quantity describe it, and
/// ORRatePriceLevel at 8 holds the pricing.
/// </summary>
[TypeIdentifier, Guid("DF330459-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
public interface IInvoiceLineAdd : IQBBase
{
	[DispId(4)]
	IQBBaseRef ItemRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IQBStringType Desc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBQuanType Quantity { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(8)]
	IORRatePriceLevel ORRatePriceLevel { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
}
/// <summary>
/// Only the reference number of an invoice, at dispatch 14, is declared, so no other invoice field
/// can be read through this interface.
/// </summary>
[ComImport, Guid("DF330888-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
public interface IInvoiceRet : IQBBase
{
	[DispId(14)]
	IQBStringType RefNumber { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
}
/// <summary>
/// AccountRef is declared only on the Add interface for discounts, not on IItemDiscountMod, so the
/// account chosen here cannot be changed through the Mod interface.
/// </summary>
[Guid("DF330955-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier, ComImport]
public interface IItemDiscountAdd : IQBBase
{
	[DispId(4)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(9)]
	IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(9)] get; }
	/// <summary>
	/// ORDiscountRate sits at 11 here, 13 in IItemDiscountMod and 17 in IItemDiscountRet; each
	/// interface must keep its own number.
	/// </summary>
	[DispId(11)]
	IORDiscountRate ORDiscountRate { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(12)]
	IQBBaseRef AccountRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(12)] get; }
}
[TypeIdentifier, ComImport, Guid("DF330560-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IItemDiscountMod : IQBBase
{
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(7)]
	IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(8)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(11)]
	IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(13)]
	IORDiscountRate ORDiscountRate { [return: MarshalAs(UnmanagedType.Interface)] [DispId(13)] get; }
}
[TypeIdentifier, Guid("DF330604-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
public interface IItemDiscountRet : IQBBase
{
	/// <summary>
	/// Type at dispatch 1 appears only on the Ret interfaces and tells the kind of object that came
	/// back.
	/// </summary>
	[DispId(1)]
	IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] [DispId(1)] get; }
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(7)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(8)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(9)]
	IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(9)] get; }
	/// <summary>
	/// Ret gives the bar code as the string field BarCodeValue, while the Add and Mod interfaces
	/// hand out an IBarCode object for setting it.
	/// </summary>
	[DispId(10)]
	IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
	[DispId(11)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(15)]
	IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(15)] get; }
	[DispId(17)]
	IORDiscountRate ORDiscountRate { [return: MarshalAs(UnmanagedType.Interface)] [DispId(17)] get; }
}
/// <summary>
/// Inventory items take three account references, IncomeAccountRef, COGSAccountRef and
/// AssetAccountRef at 15, 19 and 21; IItemInventoryMod declares none of them.
/// </summary>
[ComImport, TypeIdentifier, Guid("DF330965-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IItemInventoryAdd : IQBBase
{
	[DispId(4)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(11)]
	IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(13)]
	IQBStringType SalesDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(13)] get; }
	[DispId(14)]
	IQBPriceType SalesPrice { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
	[DispId(15)]
	IQBBaseRef IncomeAccountRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(15)] get; }
	[DispId(19)]
	IQBBaseRef COGSAccountRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(19)] get; }
	[DispId(21)]
	IQBBaseRef AssetAccountRef { [return: MarshalAs(UnmanagedType.Interface)] [DispId(21)] get; }
}
/// <summary>
/// The Add fields recur here shifted by two for Name, BarCode and IsActive (4 to 6, 5 to 7, 6 to 8)
/// and by three for IsTaxIncluded, SalesDesc and SalesPrice (11 to 14, 13 to 16, 14 to 17).
/// </summary>
[TypeIdentifier, ComImport, Guid("DF330570-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IItemInventoryMod : IQBBase
{
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(7)]
	IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(8)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(14)]
	IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] [DispId(14)] get; }
	[DispId(16)]
	IQBStringType SalesDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(16)] get; }
	[DispId(17)]
	IQBPriceType SalesPrice { [return: MarshalAs(UnmanagedType.Interface)] [DispId(17)] get; }
}
/// <summary>
/// ListID 4, EditSequence 7, Name 8, FullName 9, BarCodeValue 10 and IsActive 11 match
/// IItemDiscountRet, while the sales fields follow at 17, 19 and 20.
/// </summary>
[ComImport, Guid("DF330622-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
public interface IItemInventoryRet : IQBBase
{
	[DispId(1)]
	IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] [DispId(1)] get; }
	[DispId(4)]
	IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(7)]
	IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7)] get; }
	[DispId(8)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }
	[DispId(9)]
	IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] [DispId(9)] get; }
	[DispId(10)]
	IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
	[DispId(11)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(17)]
	IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] [DispId(17)] get; }
	[DispId(19)]
	IQBStringType SalesDesc { [return: MarshalAs(UnmanagedType.Interface)] [DispId(19)] get; }
	[DispId(20)]
	IQBPriceType SalesPrice { [return: MarshalAs(UnmanagedType.Interface)] [DispId(20)] get; }
}
/// <summary>
/// Non-inventory items declare neither SalesPrice nor any account reference; besides the shared
/// Name, BarCode, IsActive and IsTaxIncluded fields, the only further field is ORSalesPurchase at
/// 13.
/// </summary>
[ComImport, TypeIdentifier, Guid("DF330768-953C-4813-BAEC-F65DDBBFEB5B")]
public interface IItemNonInventoryAdd : IQBBase
{
	[DispId(4)]
	IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] [DispId(4)] get; }
	[DispId(5)]
	IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] get; }
	[DispId(6)]
	IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] [DispId(6)] get; }
	[DispId(11)]
	IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] [DispId(11)] get; }
	[DispId(13)]
	IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] [DispId(13)] get; }
}
}
