namespace NORMEMEX.Applications.Desktop
{
    #region StatusHelper
    class StatusHelper
    {
        public static void UpdateStatus(string i_sText)
        {
            // Notice this method could possibly be running on a BG thread
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), i_sText);
        }

        public static void UpdateStatus(string i_sText, params object[] i_oParamList)
        {
            // Notice this method could possibly be running on a BG thread
            string sParsedText = string.Format(i_sText, i_oParamList);
            Session.Instance.MainWindow.Dispatcher.BeginInvoke(new OneStringArgDelegate(Session.Instance.MainWindow.UpdateStatus), sParsedText);
        }

        delegate void NoArgDelegate();
        delegate void OneStringArgDelegate(string arg);
        delegate void MessageArgDelegate(string arg, ChatMessageInfo message);
    }
    #endregion
}
