/*
 * Holds one chat connection as a mutable record: whether it is an agent, plus IP, date, user login
 * and full name as strings. It is marked Serializable and has a public parameterless constructor,
 * and every string setter turns null into an empty string, so the string properties never return
 * null.
 */
using System;
using System.Xml.Serialization;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable()]
    public class ChatConnectionInfo
    {
        private bool _bIsAgent = false;

        public bool IsAgent
        {
            get { return _bIsAgent; }
            set { _bIsAgent = value; }
        }

        private string _sIP = "";

        public string IP
        {
            get { return _sIP; }
            set { _sIP = value == null ? "" : value; }
        }

        private string _sDate = "";

        public string Date
        {
            get { return _sDate; }
            set { _sDate = value == null ? "" : value; }
        }

        private string _sUserLogin = "";

        public string UserLogin
        {
            get { return _sUserLogin; }
            set { _sUserLogin = value == null ? "" : value; }
        }

        private string _sUserFullName = "";

        public string UserFullName
        {
            get { return _sUserFullName; }
            set { _sUserFullName = value == null ? "" : value; }
        }

        public ChatConnectionInfo()
        {
        }
    }
}
