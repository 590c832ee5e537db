/*
 * Exception that carries only a message, for connection failures.
 */
using System;

namespace NORMEMEX.Applications.Desktop
{
    public class ConnectionException : Exception
    {
        public ConnectionException(String i_sMessage) : base(i_sMessage) { }
    }
}
