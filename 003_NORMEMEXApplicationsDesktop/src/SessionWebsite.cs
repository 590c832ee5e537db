/*
 * Holds a website address, a connection id and a list of SessionUser. Unlike the other info
 * classes here, these setters store null as given. UserList starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace NORMEMEX.Applications.Desktop
{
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
            // The setter replaces the list instance. Code still holding the old list no longer
            // sees changes made through this property, and a null value is kept.
            set { _lUserList = value; }
        }

        private List<SessionUser> _lUserList = new List<SessionUser>();
        private string _sWebsiteAddress = "";
        private string _sConnectionID = "";
    }
    #endregion
}
