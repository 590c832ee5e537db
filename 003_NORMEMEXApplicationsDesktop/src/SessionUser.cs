/*
 * Holds a session's login, password and chat answer mode in a serializable object. Login and
 * password start empty, and the mode starts as the ready-auto value.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
	[Serializable()]
	public class SessionUser 
	{
		private string _sLogin = "";
		private string _sPassword = "";
		private string _sChatAnswerMode = "";

		public SessionUser()
		{
			// The type name is fully qualified because this class's own ChatAnswerMode property
			// would hide it here.
			_sChatAnswerMode = global::NORMEMEX.Applications.Desktop.ChatAnswerMode.CST_READY_AUTO.Value;
		}

		public string Login
		{
			set { _sLogin = value; }
			get { return _sLogin; }
		}

		public string Password
		{
			set { _sPassword = value; }
			get { return _sPassword; }
		}

		public string ChatAnswerMode
		{
			set { _sChatAnswerMode = value; }
			get { return _sChatAnswerMode; }
		}
	}
}
