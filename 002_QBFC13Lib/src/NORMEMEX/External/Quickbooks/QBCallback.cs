/*
 * Signatures for callbacks that receive a QuickBooks session and request set, or an error message.
 */
namespace NORMEMEX.External.Quickbooks
{
    public delegate void QBCallback(QBFC13Lib.QBSessionManager i_oQBSessionManager, QBFC13Lib.IMsgSetRequest i_oIMsgSetRequest);

    public delegate void QBCallbackError(string i_sErrorMessage);
}
