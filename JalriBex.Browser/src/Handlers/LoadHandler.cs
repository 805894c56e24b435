/*
 * Turns CEF's load callbacks into events for every frame, main frame and subframes alike. Without
 * a subscriber, a callback does nothing.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser.Handlers
{
    public sealed class LoadHandler : CefLoadHandler
    {
        protected override void OnLoadStart(CefBrowser browser, CefFrame frame)
        {
            if (LoadStart != null)
                LoadStart(browser, frame);
        }

        /// <summary>
        /// httpStatusCode is passed through as CEF gives it; subscribers decide what a status
        /// means.
        /// </summary>
        protected override void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
            if (LoadEnd != null)
                LoadEnd(browser, frame, httpStatusCode);
        }

        protected override void OnLoadError(CefBrowser browser, CefFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            if (LoadError != null)
                LoadError(browser, frame, errorCode, errorText, failedUrl);
        }

        public event VoidBrowserFrameHandler LoadStart;
        public event LoadEndHandler LoadEnd;
        public event LoadErrorHandler LoadError;
    }
}
