/*
 * The session manager, the list and address interfaces and the enums that the connector uses
 * from the accounting package's library and that no other declaration in this namespace holds;
 * only the members the connector calls are declared. The Guids of these interfaces and the
 * numbers of the enums are not recorded anywhere in this tree: the numbers follow the order of
 * the library's enums as far as known, and the Guids are placeholders, to be replaced with the
 * library's own before the connector talks to a real installation through COM.
 */
namespace QBFC13Lib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// These values are passed as BeginSession's open mode. The numbers themselves cross the COM
    /// boundary, so each must equal the library's own value.
    /// </summary>
    public enum ENOpenMode
    {
        omSingleUser = 0,
        omMultiUser = 1,
        omDontCare = 2
    }

    /// <summary>
    /// Values of this enum are assigned to IAttributesRqSet.OnError.
    /// </summary>
    public enum ENRqOnError
    {
        roeStop = 0,
        roeContinue = 1,
        roeRollback = 2
    }

    /// <summary>
    /// The values are explicit and not consecutive, so a new member needs its own number rather
    /// than the next one in sequence.
    /// </summary>
    public enum ENListDelType
    {
        ldtCustomer = 4,
        ldtItemDiscount = 10,
        ldtItemInventory = 13,
        ldtItemNonInventory = 15,
        ldtItemOtherCharge = 16,
        ldtItemSalesTax = 18,
        ldtItemService = 20
    }

    /// <summary>
    /// With ComImport and TypeIdentifier, the runtime matches this interface to the library's by
    /// its Guid. No InterfaceType attribute is given, so the default dual layout applies and
    /// early-bound calls go through vtable slots in declaration order. Moving a member therefore
    /// changes which COM method it reaches.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("5011507F-821B-4A7F-A15A-DE10AF50A961")]
    public interface QBSessionManager
    {
        [DispId(1)]
        void OpenConnection([MarshalAs(UnmanagedType.BStr)] string appID, [MarshalAs(UnmanagedType.BStr)] string appName);
        [DispId(2)]
        void BeginSession([MarshalAs(UnmanagedType.BStr)] string qbFile, ENOpenMode openMode);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMsgSetRequest CreateMsgSetRequest([MarshalAs(UnmanagedType.BStr)] string country, short qbXMLMajorVersion, short qbXMLMinorVersion);
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMsgSetResponse DoRequests([MarshalAs(UnmanagedType.Interface)] IMsgSetRequest request);
        [DispId(5)]
        void EndSession();
        [DispId(6)]
        void CloseConnection();
    }

    /// <summary>
    /// Declares no members. IAddress, IBarCode and the other derived interfaces here use it only as
    /// their common base type.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("580132BB-BEB1-4592-AE76-714041E8E1CC")]
    public interface IQBBase
    {
    }

    [ComImport, TypeIdentifier, Guid("CE8F4307-2D86-493E-AC3A-6FD8006A587C")]
    public interface IBasicPropertyType
    {
    }

    [ComImport, TypeIdentifier, Guid("AC739D79-FCCD-4CBF-A549-D6A7266A4375")]
    public interface IBSTRList
    {
        /// <summary>
        /// Add is the only member declared on this list. Its DispId is 3, not 1.
        /// </summary>
        [DispId(3)]
        void Add([MarshalAs(UnmanagedType.BStr)] string val);
    }

    [ComImport, TypeIdentifier, Guid("0A2C5B48-0490-4135-8A58-A0FA862D1ECD")]
    public interface IAddress : IQBBase
    {
        [DispId(1)]
        IQBStringType Addr1 { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        IQBStringType City { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        IQBStringType State { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(8)]
        IQBStringType PostalCode { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(9)]
        IQBStringType Country { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        IQBStringType Note { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("CCF04DD4-800F-4BBC-A437-28800F0FB385")]
    public interface IBarCode : IQBBase
    {
        [DispId(1)]
        IQBStringType BarCodeValue { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("2DE9C6A6-3DF0-41C1-A975-51E6F06F1CC9")]
    public interface IAttributesRqSet
    {
        [DispId(2)]
        ENRqOnError OnError { [DispId(2)] set; }
    }

    [ComImport, TypeIdentifier, Guid("B10DB4E5-B084-484B-B818-3E14C1B045A6")]
    public interface IAccountQuery : IQBBase
    {
        [DispId(3)]
        IORAccountListQuery ORAccountListQuery { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("3970FFFA-5769-499B-8BA6-3C208DC8F3AA")]
    public interface IAccountRetList : IQBBase
    {
        /// <summary>
        /// Count together with GetAt is the way to walk the returned accounts.
        /// </summary>
        [DispId(1)]
        int Count { get; }
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAccountRet GetAt(int index);
    }

    [ComImport, TypeIdentifier, Guid("AA2E7426-D2F9-48EE-A5DB-24A495DD4043")]
    public interface IAccountRet : IQBBase
    {
        [DispId(1)]
        IQBIDType ListID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        IQBStringType EditSequence { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        IQBStringType Name { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(6)]
        IQBStringType FullName { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        IQBBoolType IsActive { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        IObjectType Type { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(12)]
        IQBStringType AccountNumber { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(13)]
        IQBStringType BankNumber { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(14)]
        IQBStringType Desc { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(15)]
        IQBAmountType Balance { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(16)]
        IQBAmountType TotalBalance { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("123249D7-DC0A-40D7-8054-853868F34B04")]
    public interface ISalesAndPurchase : IQBBase
    {
        [DispId(4)]
        IQBStringType SalesDesc { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        IQBPriceType SalesPrice { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// No members are declared, so the type serves only where it must be named.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("AF6F3077-2A84-4112-B582-6F19E460C3FD")]
    public interface IPaymentMethodQuery : IQBBase
    {
    }

    [ComImport, TypeIdentifier, Guid("BFE75A90-EAEF-4E9E-8D2D-A9713FA95B6F")]
    public interface IAppliedToTxnAddList : IQBBase
    {
        /// <summary>
        /// Append returns an IAppliedToTxnAdd, whose TxnID and PaymentAmount are themselves wrapper
        /// objects.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAppliedToTxnAdd Append();
    }

    [ComImport, TypeIdentifier, Guid("EEA63261-3369-45B6-B2DC-4F6226AF72C3")]
    public interface IAppliedToTxnAdd : IQBBase
    {
        [DispId(1)]
        IQBIDType TxnID { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(2)]
        IQBAmountType PaymentAmount { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
