/*
 * Declares the COM interface shapes managed code uses to build request message sets, read
 * responses, and fill typed fields for customer, account, payment, sales and item records. A
 * caller takes an IMsgSetRequest and calls one of its argument-free Append...Rq methods, which
 * returns a request object of a specific interface such as IItemServiceAdd. The caller then fills
 * that object through its get-only properties, each of which hands back another interface object
 * that holds the value. Results arrive through IMsgSetResponse.ResponseList, and item records are
 * read through the Ret interfaces. None of these types holds managed state: every call goes to the
 * COM object behind the reference, so each Guid, DispId and member order must keep matching that
 * object.
 */
namespace QBFC13Lib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// With ComImport and TypeIdentifier, the Guid is the identity the runtime uses for type
    /// equivalence and for interface queries on the COM object, so it must match the native
    /// interface identifier exactly, or casts fail.
    /// </summary>
    [Guid("4F74BE28-06EC-40EB-96CA-2BCE0AB5388D")]
    [ComImport, TypeIdentifier]
    public interface IMsgSetResponse
    {
        /// <summary>
        /// The only member is a get-only property, so responses are read from the returned
        /// IResponseList wrapper. MarshalAs(UnmanagedType.Interface) makes the native pointer
        /// arrive as a managed interface wrapper rather than as an IDispatch-typed object.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IResponseList ResponseList { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }


    /// <summary>
    /// No InterfaceType attribute is given, so the interface is treated as dual. Early-bound calls
    /// reach vtable slots in member declaration order, and DispId is used only for late-bound
    /// IDispatch calls, so reordering or inserting members changes which native slot a call
    /// reaches.
    /// </summary>
    [Guid("5E7E44AA-5357-49C8-8446-210C88414161"), ComImport, TypeIdentifier]
    public interface IMsgSetRequest
    {
        /// <summary>
        /// Attributes has no setter, like every property in this file, so request-set options are
        /// changed on the returned IAttributesRqSet object, not by assigning the property.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributesRqSet Attributes { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The DispIds of the Append methods run 11, 28, 33, 34, 68 and so on with gaps, so a new
        /// member needs the DispId the native interface assigns, not the next free number.
        /// </summary>
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IReceivePaymentAdd AppendReceivePaymentAddRq();
        [DispId(28)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISalesReceiptQuery AppendSalesReceiptQueryRq();
        /// <summary>
        /// Mod and Add requests for the same record sit at adjacent DispIds with Mod first.
        /// Examples are 33 and 34 here, 72 and 73 for service items, and 188 and 189 for customers.
        /// </summary>
        [DispId(33)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemOtherChargeMod AppendItemOtherChargeModRq();
        [DispId(34)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemOtherChargeAdd AppendItemOtherChargeAddRq();
        [DispId(68)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IInvoiceAdd AppendInvoiceAddRq();
        [DispId(72)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemServiceMod AppendItemServiceModRq();
        [DispId(73)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemServiceAdd AppendItemServiceAddRq();
        [DispId(79)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAccountQuery AppendAccountQueryRq();
        /// <summary>
        /// This returns the IListDel declared at the end of this file, whose ListDelType and ListID
        /// holders the caller fills.
        /// </summary>
        [DispId(109)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IListDel AppendListDelRq();
        [DispId(127)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICustomerQuery AppendCustomerQueryRq();
        [DispId(133)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISalesReceiptAdd AppendSalesReceiptAddRq();
        [DispId(166)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IPaymentMethodQuery AppendPaymentMethodQueryRq();
        [DispId(169)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemSalesTaxMod AppendItemSalesTaxModRq();
        [DispId(170)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemSalesTaxAdd AppendItemSalesTaxAddRq();
        [DispId(188)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICustomerMod AppendCustomerModRq();
        [DispId(189)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICustomerAdd AppendCustomerAddRq();
        [DispId(197)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemNonInventoryMod AppendItemNonInventoryModRq();
        [DispId(198)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemNonInventoryAdd AppendItemNonInventoryAddRq();
        [DispId(207)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemQuery AppendItemQueryRq();
        [DispId(228)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDiscountMod AppendItemDiscountModRq();
        [DispId(229)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemDiscountAdd AppendItemDiscountAddRq();
        [DispId(230)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemInventoryMod AppendItemInventoryModRq();
        [DispId(231)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IItemInventoryAdd AppendItemInventoryAddRq();
    }

    /// <summary>
    /// This is the read shape of an other-charge item. Compared with IItemOtherChargeAdd, it adds
    /// Type, ListID, EditSequence and FullName. It also exposes BarCodeValue as a string holder,
    /// where the Add and Mod shapes expose an IBarCode object.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("DF330937-953C-4813-BAEC-F65DDBBFEB5B")]
    public interface IItemOtherChargeRet : IQBBase
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispIds are numbered per interface. EditSequence is 7 on every Ret shape here but 5 on
        /// every Mod shape, so a DispId cannot be copied from a same-named member of another
        /// interface.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The Ret and Add shapes return IORSalesPurchase, while the Mod shapes return the distinct
        /// type IORSalesPurchaseMod. Sales and purchase data read from a Ret object therefore
        /// cannot be handed to a Mod request as one object.
        /// </summary>
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// This is the change shape for sales-tax items. It carries ListID and EditSequence, followed
    /// by the same Name, BarCode, IsActive, ItemDesc and TaxRate members as IItemSalesTaxAdd.
    /// Unlike the other item shapes here, it has no IsTaxIncluded or ORSalesPurchase member.
    /// </summary>
    [Guid("DF330464-953C-4813-BAEC-F65DDBBFEB5B"), ComImport, TypeIdentifier]
    public interface IItemSalesTaxMod : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// TaxRate shows how the numbering differs across the three sales-tax shapes: it is 11
        /// here, 9 in IItemSalesTaxAdd and 13 in IItemSalesTaxRet.
        /// </summary>
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBPercentType TaxRate { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The Add shape has no ListID or EditSequence, so its numbering starts at 4 with Name. Each
    /// member sits two below its Mod counterpart, for example Name at 4 versus 6 and TaxRate at 9
    /// versus 11.
    /// </summary>
    [Guid("DF330892-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier, ComImport]
    public interface IItemSalesTaxAdd : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBPercentType TaxRate { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Unlike the other three Ret interfaces here, this one has no FullName member. Its
    /// BarCodeValue is a string holder rather than the IBarCode object used by the Add and Mod
    /// shapes.
    /// </summary>
    [Guid("DF330507-953C-4813-BAEC-F65DDBBFEB5B"), ComImport, TypeIdentifier]
    public interface IItemSalesTaxRet : IQBBase
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType ItemDesc { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBPercentType TaxRate { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// This has the same member list as IItemServiceMod and IItemOtherChargeMod. The three differ
    /// only in the DispIds of IsTaxIncluded and ORSalesPurchaseMod, which are 14 and 16 here, 13
    /// and 15 for service items, and 11 and 13 for other charges.
    /// </summary>
    [Guid("DF330895-953C-4813-BAEC-F65DDBBFEB5B"), ComImport, TypeIdentifier]
    public interface IItemNonInventoryMod : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchaseMod ORSalesPurchaseMod { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// This has the same member list as IItemServiceRet and IItemOtherChargeRet. Only IsTaxIncluded
    /// and ORSalesPurchase are numbered differently: 17 and 19 here, 16 and 18 for service items,
    /// and 15 and 17 for other charges.
    /// </summary>
    [ComImport, Guid("DF330931-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
    public interface IItemNonInventoryRet : IQBBase
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// FullName appears only on the Ret shapes; no Add or Mod item shape in this file has it.
        /// </summary>
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// This shares its member list with IItemOtherChargeAdd and differs only after IsActive:
    /// IsTaxIncluded and ORSalesPurchase are 10 and 12 here, and 9 and 11 there.
    /// </summary>
    [TypeIdentifier, Guid("DF330474-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
    public interface IItemServiceAdd : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Relative to IItemServiceAdd, this adds ListID and EditSequence at 4 and 5, which moves Name,
    /// BarCode and IsActive up by two. IsTaxIncluded moves from 10 to 13, and the sales and
    /// purchase member moves from 12 to 15.
    /// </summary>
    [Guid("DF330656-953C-4813-BAEC-F65DDBBFEB5B"), ComImport, TypeIdentifier]
    public interface IItemServiceMod : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchaseMod ORSalesPurchaseMod { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// ListID keeps DispId 4 on every Ret and Mod shape in this file, while Type is 1 on each Ret
    /// shape.
    /// </summary>
    [TypeIdentifier, ComImport, Guid("DF330692-953C-4813-BAEC-F65DDBBFEB5B")]
    public interface IItemServiceRet : IQBBase
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(18)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The only member is ORListQuery at DispId 7. This interface has no direct Name or ListID, so
    /// any narrowing of the item query goes through the returned IORListQuery object.
    /// </summary>
    [TypeIdentifier, Guid("DF330172-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
    public interface IItemQuery : IQBBase
    {
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORListQuery ORListQuery { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [Guid("DF330780-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier, ComImport]
    public interface IItemOtherChargeAdd : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchase ORSalesPurchase { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// AppendItemOtherChargeModRq returns this shape. It places ListID and EditSequence ahead of
    /// the Add shape's fields, and puts IsTaxIncluded and ORSalesPurchaseMod at 11 and 13.
    /// </summary>
    [TypeIdentifier, Guid("DF330909-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
    public interface IItemOtherChargeMod : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBarCode BarCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBBoolType IsTaxIncluded { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IORSalesPurchaseMod ORSalesPurchaseMod { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The single get-only member, AppliedToTxnAddList at DispId 5, returns the list object the
    /// caller works on directly.
    /// </summary>
    [TypeIdentifier, Guid("DF330242-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
    public interface IORApplyPayment : IQBBase
    {
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAppliedToTxnAddList AppliedToTxnAddList { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// FullNameList is an IBSTRList, a list of COM BSTR strings. Because the property is get-only,
    /// names go into the returned list rather than into a newly assigned one.
    /// </summary>
    [ComImport, Guid("DF330111-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
    public interface IORAccountListQuery : IQBBase
    {
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBSTRList FullNameList { [return: MarshalAs(UnmanagedType.Interface)] get; }

    }

    /// <summary>
    /// Its members are identical to those of IORAccountListQuery, but it has a different Guid, so
    /// type equivalence does not make the two interchangeable.
    /// </summary>
    [ComImport, Guid("DF330120-953C-4813-BAEC-F65DDBBFEB5B"), TypeIdentifier]
    public interface IORCustomerListQuery : IQBBase
    {
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IBSTRList FullNameList { [return: MarshalAs(UnmanagedType.Interface)] get; }

    }

    /// <summary>
    /// Both members are get-only value holders: ListDelType as an IQBENListDelTypeType, and ListID
    /// as the same IQBIDType the item Mod and Ret shapes use. Unlike those shapes, ListID here is
    /// DispId 5, after ListDelType at 4.
    /// </summary>
    [TypeIdentifier, Guid("DF330295-953C-4813-BAEC-F65DDBBFEB5B"), ComImport]
    public interface IListDel : IQBBase
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBENListDelTypeType ListDelType { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
