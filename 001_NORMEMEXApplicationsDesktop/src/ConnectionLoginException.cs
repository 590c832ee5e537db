/*
 * Message-only exception for login failures; it is not a ConnectionException subclass.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    public class ConnectionLoginException : Exception
    {
        public ConnectionLoginException(String i_sMessage) : base(i_sMessage) { }
    }
}
