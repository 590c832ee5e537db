/*
 * Defines a fixed set of four agent availability modes, each with a display name shown through
 * ToString and a short value string. AnswerModes builds a new array on every call, always in the
 * same order, so a caller can change its copy without affecting others. The modes are shared
 * static instances, so they can be compared by reference unless other code builds new ones with
 * the public constructor.
 */
namespace NORMEMEX.Applications.Desktop
{
    public class ChatAnswerMode
    {
        public static readonly ChatAnswerMode CST_READY_AUTO = new ChatAnswerMode("Ready - Auto Answer", "ready-auto");
        public static readonly ChatAnswerMode CST_READY_MANUAL = new ChatAnswerMode("Ready - Manual Answer", "ready-manual");
        public static readonly ChatAnswerMode CST_WORK = new ChatAnswerMode("Work", "work");
        public static readonly ChatAnswerMode CST_BREAK = new ChatAnswerMode("Break", "break");

        public static ChatAnswerMode[] AnswerModes
        {
            get
            {
                return new ChatAnswerMode[] { CST_READY_AUTO, CST_READY_MANUAL, CST_WORK, CST_BREAK };
            }
        }

        private string _sName = "";

        public string Name
        {
            get
            {
                return _sName;
            }
        }

        private string _sValue = "";

        public string Value
        {
            get
            {
                return _sValue;
            }
        }

        public ChatAnswerMode(string i_sName, string i_sValue)
        {
            _sName = i_sName;
            _sValue = i_sValue;
        }

        override public string ToString()
        {
            return _sName;
        }
    }
}
