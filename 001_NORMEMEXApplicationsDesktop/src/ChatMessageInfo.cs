/*
 * Holds one chat message: the ID of its chat, the sender, the date and the body, all as strings.
 * The setters turn null into an empty string, and the class is Serializable with a parameterless
 * constructor.
 */
using System;
using System.Xml.Serialization;

namespace NORMEMEX.Applications.Desktop
{
    [Serializable()]
    public class ChatMessageInfo
    {
        private string _sChatID = "";

        public string ChatID
        {
            get { return _sChatID; }
            set { _sChatID = value == null ? "" : value; }
        }

        private string _sFrom = "";

        public string From
        {
            get { return _sFrom; }
            set { _sFrom = value == null ? "" : value; }
        }

        private string _sDate = "";

        public string Date
        {
            get { return _sDate; }
            set { _sDate = value == null ? "" : value; }
        }

        private string _sBody = "";

        public string Body
        {
            get { return _sBody; }
            set { _sBody = value == null ? "" : value; }
        }

        public ChatMessageInfo()
        {
        }
    }
}
