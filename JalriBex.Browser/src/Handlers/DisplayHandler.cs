/*
 * Forwards CEF's title changes to the TitleChange event; with no subscriber, the change is
 * ignored.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser.Handlers
{
    public sealed class DisplayHandler : CefDisplayHandler
    {
        protected override void OnTitleChange(CefBrowser browser, string title)
        {
            if (TitleChange != null)
                TitleChange(browser, title);
        }

        public event TitleChangeHandler TitleChange;
    }
}
