using System;
using System.Collections.Generic;
using System.Media;
using System.Web;
using System.Windows;
using NORMEMEX.Common.Helper;

namespace NORMEMEX.Applications.Desktop
{
    #region ProductCardInfo
    //////////////////////////////////////////////////////////////////////////
    //
    //	ProductCardInfo
    //
    //////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class ProductCardInfo
    {
        public ProductCardInfo()
        { }

        public string OrderNo
        {
            get { return _sOrderNo; }
            set
            {
                _sOrderNo = (value == null) ? "" : value;
            }
        }

        public string Number
        {
            get { return _sNumber; }
            set
            {
                _sNumber = (value == null) ? "" : value;
            }
        }

        public string Type
        {
            get { return _sType; }
            set
            {
                _sType = (value == null) ? "" : value;
            }
        }

        public string Expiration
        {
            get { return _sExpiration; }
            set
            {
                _sExpiration = (value == null) ? "" : value;
            }
        }

        public string Security
        {
            get { return _sSecurity; }
            set
            {
                _sSecurity = (value == null) ? "" : value;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("Order No: ");
            sb.Append(_sOrderNo);

            sb.Append("\nCredit Card Type: ");
            sb.Append(_sType);

            sb.Append("\nCredit Card Number: ");
            sb.Append(_sNumber);

            sb.Append("\nExpiration Date: ");
            sb.Append(_sExpiration);

            sb.Append("\nSecurity Code: ");
            sb.Append(_sSecurity);

            return sb.ToString();
        }

        private string _sNumber = "";
        private string _sType = "";
        private string _sExpiration = "";
        private string _sSecurity = "";
        private string _sOrderNo = "";
    }
    #endregion

    #region SessionWebsite
    //////////////////////////////////////////////////////////////////////////
    //
    //	SessionWebsite
    //
    //////////////////////////////////////////////////////////////////////////

    [Serializable]
    public class SessionWebsite
    {
        public SessionWebsite()
        {
        }

        public string WebsiteAddress
        {
            get { return _sWebsiteAddress; }
            set
            {
                _sWebsiteAddress = value;
            }
        }

        public string ConnectionID
        {
            get { return _sConnectionID; }
            set
            {
                _sConnectionID = value;
            }
        }

        public List<SessionUser> UserList
        {
            get { return _lUserList; }
            set { _lUserList = value; }
        }

        private List<SessionUser> _lUserList = new List<SessionUser>();
        private string _sWebsiteAddress = "";
        private string _sConnectionID = "";
    }
    #endregion

    #region ChatInfo
    //////////////////////////////////////////////////////////////////////////
    //
    //	ChatInfo
    //
    //////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class ChatInfo
    {
        public ChatInfo()
        { }

        public ChatInfo(string i_sStatus, string i_sDate, string i_sID)
        {
            _sDate = i_sDate;
            _sID = i_sID;
            _sStatus = i_sStatus;
        }

        public Boolean IsStarted
        {
            get { return _sStatus == "started"; }
        }

        public Boolean IsInQueue
        {
            get { return _sStatus == "in queue"; }
        }

        public Boolean IsWaiting
        {
            get { return _sStatus == "waiting"; }
        }

        public Boolean IsIncoming
        {
            get { return _sStatus == "incoming"; }
        }

        public Boolean IsOutgoing
        {
            get { return _sStatus == "outgoing"; }
        }

        public string Status
        {
            get { return _sStatus; }
            set
            {
                _sStatus = (value == null) ? "" : value;
            }
        }

        public string ID
        {
            get { return _sID; }
            set
            {
                _sID = (value == null) ? "" : value;
            }
        }

        public string Date
        {
            get { return _sDate; }
            set
            {
                _sDate = (value == null) ? "" : value;
            }
        }

        private string _sStatus = "";
        private string _sID = "";
        private string _sDate = "";
    }
    #endregion

    #region StatusHelper
    class StatusHelper
    {
        public static void UpdateStatus(string i_sText)
        {
            // Notice this method could possibly be running on a BG thread
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), i_sText);
        }

        public static void UpdateStatus(string i_sText, params object[] i_oParamList)
        {
            // Notice this method could possibly be running on a BG thread
            string sParsedText = string.Format(i_sText, i_oParamList);
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), sParsedText);
        }

        delegate void NoArgDelegate();
        delegate void OneStringArgDelegate(string arg);
        delegate void MessageArgDelegate(string arg, ChatMessageInfo message);
    }
    #endregion
}
