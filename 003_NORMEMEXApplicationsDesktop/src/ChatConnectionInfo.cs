/*
 * Serializable record of one chat connection, holding whether the party is an agent, its IP, date,
 * login and full name.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{

	[Serializable]
	public class ChatConnectionInfo
	{
		private bool		_bIsAgent		= false;
		private string		_sIP			= "";
		private string		_sDate			= "";
		private string		_sUserLogin		= "";
		private string		_sUserFullName	= "";

		public ChatConnectionInfo ()
		{
		}
		
		public bool IsAgent
		{
			get { return _bIsAgent; }
			set { _bIsAgent = value; 
			}
		}

		public string IP
		{
			get { return _sIP; }
			// A null is stored as an empty string, so the four string getters never return null; a
			// new instance starts with all of them empty and IsAgent false.
			set { _sIP = ( value == null ) ? "" : value; }
		}

		public string Date
		{
			get { return _sDate; }
			set { _sDate = ( value == null ) ? "" : value; }
		}
		
		public string UserLogin
		{
			get { return _sUserLogin; }
			set { _sUserLogin = ( value == null ) ? "" : value; }
		}
		
		public string UserFullName
		{
			get { return _sUserFullName; }
			set { _sUserFullName = ( value == null ) ? "" : value; }
		}
	}

}
