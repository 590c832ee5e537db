/*
 * Holds a chat's status, ID and date as strings. The Is properties compare Status with fixed
 * strings ("started", "in queue", "waiting", "incoming", "outgoing"). The comparison is exact and
 * case-sensitive, so any other status makes every flag false.
 */
using System;
using System.Xml.Serialization;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable()]
    public class ChatInfo
    {
        private string _sStatus = "";

        public string Status
        {
            get { return _sStatus; }
            set { _sStatus = value == null ? "" : value; }
        }

        private string _sID = "";

        public string ID
        {
            get { return _sID; }
            set { _sID = value == null ? "" : value; }
        }

        private string _sDate = "";

        public string Date
        {
            get { return _sDate; }
            set { _sDate = value == null ? "" : value; }
        }

        public bool IsStarted
        {
            get
            {
                // The check is case-sensitive: "Started" gives false.
                return _sStatus == "started";
            }
        }

        public bool IsInQueue
        {
            get
            {
                return _sStatus == "in queue";
            }
        }

        public bool IsWaiting
        {
            get
            {
                return _sStatus == "waiting";
            }
        }

        public bool IsIncoming
        {
            get
            {
                return _sStatus == "incoming";
            }
        }

        public bool IsOutgoing
        {
            get
            {
                return _sStatus == "outgoing";
            }
        }

        public ChatInfo()
        {
        }

        /// <summary>
        /// Assigns the fields directly and skips the setters' null-to-empty rule, so null arguments
        /// stay null; a null status makes every Is flag false.
        /// </summary>
        public ChatInfo(string i_sStatus, string i_sDate, string i_sID)
        {
            _sDate = i_sDate;
            _sID = i_sID;
            _sStatus = i_sStatus;
        }
    }
}
