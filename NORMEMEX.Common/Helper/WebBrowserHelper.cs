using System.Windows.Controls;

namespace NORMEMEX.Common.Helper
{
    public static class WebBrowserHelper
    {
        /// <summary>Shows the HTML in the browser; null or empty HTML shows a blank page (WebBrowser.NavigateToString rejects it).</summary>
        public static void NavigateToString(WebBrowser i_oBrowser, string i_sHtml)
        {
            i_oBrowser.NavigateToString(string.IsNullOrEmpty(i_sHtml) ? "<html><body></body></html>" : i_sHtml);
        }
    }
}
