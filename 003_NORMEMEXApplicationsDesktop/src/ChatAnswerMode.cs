/*
 * Defines four fixed chat answer modes, each pairing a display name with a short value string.
 * ToString returns the display name, so a WPF list control holding these objects shows that name.
 * AnswerModes gives callers all four modes in a set order.
 */
namespace NORMEMEX.Applications.Desktop
{
    public class ChatAnswerMode
    {
        private string _sName = "";
        private string _sValue = "";

        public ChatAnswerMode(string i_sName, string i_sValue)
        {
            this._sName = i_sName;
            this._sValue = i_sValue;
        }

        public string Name
        {
            get
            {
                return this._sName;
            }
        }

        public string Value
        {
            get
            {
                return this._sValue;
            }
        }

        public override string ToString()
        {
            return this._sName;
        }

        /// <summary>
        /// Reading this property builds a new array each time, so a caller that changes it leaves
        /// the shared static instances and other callers' arrays unchanged. The order is auto,
        /// manual, work, break.
        /// </summary>
        public static ChatAnswerMode[] AnswerModes
        {
            get
            {
                ChatAnswerMode[] arrModes = new ChatAnswerMode[4];
                arrModes[0] = ChatAnswerMode.CST_READY_AUTO;
                arrModes[1] = ChatAnswerMode.CST_READY_MANUAL;
                arrModes[2] = ChatAnswerMode.CST_WORK;
                arrModes[3] = ChatAnswerMode.CST_BREAK;
                return arrModes;
            }
        }

        /// <summary>
        /// Callers get these shared instances, so comparing two modes by reference works as long as
        /// no other instances are created.
        /// </summary>
        public static readonly ChatAnswerMode CST_READY_AUTO = new ChatAnswerMode("Ready - Auto Answer", "ready-auto");
        public static readonly ChatAnswerMode CST_READY_MANUAL = new ChatAnswerMode("Ready - Manual Answer", "ready-manual");
        public static readonly ChatAnswerMode CST_WORK = new ChatAnswerMode("Work", "work");
        public static readonly ChatAnswerMode CST_BREAK = new ChatAnswerMode("Break", "break");
    }
}
