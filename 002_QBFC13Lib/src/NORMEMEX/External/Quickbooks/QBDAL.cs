/*
 * Keeps one process-wide QuickBooks session in static fields. Init stores the application id and
 * name, then calls Connect, which creates the session manager from a CLSID, opens a connection and
 * begins a session. Init throws if any of those steps fails. ExecuteRequest needs a successful
 * Init first. It builds a fresh request set and passes it, with the shared session manager, to a
 * callback that appends queries and calls DoRequests itself. Dispose ends the session and closes
 * the connection.
 */
using System;

using System.Runtime.InteropServices;

using QBFC13Lib;

using NORMEMEX.Common.Helper;

namespace NORMEMEX.External.Quickbooks {
  public class QBDAL {
    private static string __sApplicationID = null;
    private static string __sApplicationName = "NORMEMEX Quickbooks Connector";
    private static bool __bIsInitialized = false;
    private static QBSessionManager __oQBSessionManager = null;

    public static bool IsInitialized { get { return __bIsInitialized; } }
    /// <summary>
    /// Dispose sets this to false but leaves IsInitialized true.
    /// </summary>
    public static bool IsConnected { get { return !(__oQBSessionManager == null); } }

    public static void Init(string i_sApplicationID, string i_sApplicationName) {
      LogHelper.Info("QBDAL.Init()");
      lock(typeof(QBDAL)) {
        // Connect reads these static fields, so they must be set before it runs.
        __sApplicationID = i_sApplicationID;
        __sApplicationName = i_sApplicationName;
        __bIsInitialized = true;
        string errorMessage = null;
        __oQBSessionManager = Connect((i_sErrorMessage) => {
          errorMessage = i_sErrorMessage;
        });
        if(__oQBSessionManager == null) {
          __bIsInitialized = false;
          // The reason comes from the error callback through the captured local, because Connect
          // returns null instead of throwing.
          throw new Exception("Could not connect to quickbooks. Reason: " + errorMessage);
        }
      }
    }

    public static void Dispose() {
      CloseConnection(__oQBSessionManager);
      __oQBSessionManager = null;
    }

    private static QBSessionManager Connect(QBCallbackError i_oQBCallbackError = null) {
      // These flags record how far setup got, so the catch block undoes only the steps that
      // completed, session first and then connection.
      bool sessionBegun = false;
      bool connectionOpen = false;
      QBSessionManager oQBSessionManager = null;
      try {
        Guid oCLSID = new Guid("22E885D7-FB0B-49E3-B905-CCA6BD526B52");
        Type sessionManagerType = Type.GetTypeFromCLSID(oCLSID); //Create the type
        if (sessionManagerType == null) { //no COM class here (no QuickBooks): a loaded class carrying the CLSID, e.g. the stand-in
          foreach (System.Reflection.Assembly oAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
            // GetTypes can throw for assemblies whose types fail to load, and the empty catch
            // skips them. The ?? operator keeps the first match found. If nothing matches,
            // CreateInstance throws on the null type, and that exception is caught below.
            try { sessionManagerType = sessionManagerType ?? Array.Find(oAssembly.GetTypes(), t => t.IsClass && t.GUID == oCLSID); } catch { }
          }
        }
        oQBSessionManager = (QBSessionManager)Activator.CreateInstance(sessionManagerType); //Create the session Manager object

        LogHelper.Info("QBDAL.Connect() - opening connection to: AppID = " + (__sApplicationID == null ? "(null)" : __sApplicationID) + ", AppName = " + __sApplicationName);
        oQBSessionManager.OpenConnection(__sApplicationID, __sApplicationName);
        connectionOpen = true;

        LogHelper.Info("QBDAL.Connect() - beginning session to AppID = " + (__sApplicationID == null ? "(null)" : __sApplicationID));
        // The session is begun with omDontCare as the open mode.
        oQBSessionManager.BeginSession(__sApplicationID, ENOpenMode.omDontCare);
        sessionBegun = true;
        LogHelper.Info("QBDAL.Connect() - connection open.");
      }
      catch(Exception ex) {
        LogHelper.Error("QBDAL.Connect() got exception: " + ex.Message + "\r\nStack Trace:\r\n" + ex.StackTrace);
        if(sessionBegun) {
          LogHelper.Info("QBDAL.Connect() - ending session");
          try { 
            oQBSessionManager.EndSession(); 
          }
          catch { }
        }
        if(connectionOpen) {
          LogHelper.Info("QBDAL.Connect() - closing connection");
          try {
            oQBSessionManager.CloseConnection();
          }
          catch { }
        }
        if(i_oQBCallbackError != null) {
          try {
            // An exception thrown by the callback is ignored, so cleanup still finishes and null
            // is returned.
            i_oQBCallbackError(ex.Message);
          }
          catch { }
        }
        oQBSessionManager = null;
      }
      return oQBSessionManager;
    }

    /// <summary>
    /// The session is ended before the connection is closed, and each step swallows its own
    /// exception, so the close is always attempted.
    /// </summary>
    private static void CloseConnection(QBSessionManager i_oQBSessionManager) {
      if (i_oQBSessionManager != null) {
        LogHelper.Info("QBDAL.CloseConnection() - ending session");
        try {
          i_oQBSessionManager.EndSession();
        }
        catch { }
        LogHelper.Info("QBDAL.CloseConnection() - closing connection");
        try { 
          i_oQBSessionManager.CloseConnection(); 
        } 
        catch { }
      }
    }

    public static bool ExecuteRequest(QBCallback i_oQBCallbackSuccess, QBCallbackError i_oQBCallbackError = null) {
      lock(typeof(QBDAL)) {
        // Only the initialization check is locked. This throw is outside the try, so the caller
        // sees it instead of the error callback.
        if (!__bIsInitialized) {
          throw new Exception("QBDAL Not initialized");
        }
      }
      try {
        IMsgSetRequest oIMsgSetRequest = __oQBSessionManager.CreateMsgSetRequest("US", 8, 0);
        // roeContinue sets the request set's error handling to continue on error.
        oIMsgSetRequest.Attributes.OnError = ENRqOnError.roeContinue;
        LogHelper.Info("QBDAL.ExecuteRequest() - executing request");
        // The callback reads the responses itself. Any exception it throws, including the ones
        // QBAccountBOL throws on a null response detail, is logged, handed to the error callback
        // as a message, and turned into false.
        i_oQBCallbackSuccess(__oQBSessionManager, oIMsgSetRequest);
        LogHelper.Info("QBDAL.ExecuteRequest() - done.");
        return true;
      }
      catch(Exception ex) {
        LogHelper.Error("QBDAL.ExecuteRequest() got exception: " + ex.Message + "\r\nStack Trace:\r\n" + ex.StackTrace);
        if(i_oQBCallbackError != null) {
          try {
            i_oQBCallbackError(ex.Message);
          }
          catch { }
        }
        return false;
      }
    }

  }
}
