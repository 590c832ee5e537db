/*
 * Plain holder for one QuickBooks payment method, filled by QBPaymentMethodBOL from a query.
 */
namespace NORMEMEX.External.Quickbooks
{
    public class QBPaymentMethodInfo
    {
        public string QuickBooksID { get; set; }
        public string EditSequence { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}
