/*
 * Keeps the fixed status and error message texts as string constants.
 */
using System.Linq;

namespace NORMEMEX.Applications.Desktop
{
    class StatusCst
    {
        public const string CST_READY = "Ready.";
        public const string CST_LOGGED_IN = "Logged in.";
        /// <summary>
        /// This one is a format string: {0} must be filled in, for example with string.Format,
        /// before use, while the other texts are used as they are.
        /// </summary>
        public const string CST_CONNECTING = "Connecting to {0}...";
        public const string CST_ERROR_CONNECTING = "Connection error: could not reach server.";
        public const string CST_ERROR_LOGIN = "Login error: bad username or password.";
        public const string CST_ERROR_COMMUNICATION = "Communication error: an error occured while receiving information from the server.";

    }
    
}
