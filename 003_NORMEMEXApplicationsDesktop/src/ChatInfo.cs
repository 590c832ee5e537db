/*
 * Holds one chat's status, date and id as strings. The Is* properties each compare the status with
 * one fixed word, so a status that matches none of them makes all five false. The property setters
 * turn null into "", but the constructor stores its arguments as given.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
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

        /// <summary>
        /// Arguments come in the order status, date, id. A null argument is stored as null here,
        /// because the constructor bypasses the setters that would replace it with "".
        /// </summary>
        public ChatInfo(string i_sStatus, string i_sDate, string i_sID)
        {
            _sDate = i_sDate;
            _sID = i_sID;
            _sStatus = i_sStatus;
        }

        public Boolean IsStarted
        {
            // The comparison is exact and case-sensitive, so "Started" gives false.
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
}
