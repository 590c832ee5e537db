/*
 * Two exception types that carry only a message; both derive directly from Exception, so a handler
 * for one does not catch the other.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{

public class ConnectionException: Exception
{
   public ConnectionException(string i_sMessage):base(i_sMessage)
   {
   }
}

public class ConnectionLoginException : Exception 
{
	public ConnectionLoginException(string i_sMessage):base(i_sMessage)
	{
	}	
}

}
