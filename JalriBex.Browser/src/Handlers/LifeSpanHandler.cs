/*
 * Exposes two CEF life-span callbacks as events. Browser uses after-created to hand the CefBrowser
 * to WebClient, and before-popup to decide popups.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser.Handlers
{
    public sealed class LifeSpanHandler : CefLifeSpanHandler
    {
        protected override void OnAfterCreated(CefBrowser browser)
        {
            if (AfterBrowserCreated != null)
                AfterBrowserCreated(browser);
        }

        /// <summary>
        /// With no subscriber, false lets CEF open the popup; Browser's subscriber always returns
        /// true, which cancels it.
        /// </summary>
        protected override bool OnBeforePopup(CefBrowser browser, CefFrame frame, string targetUrl, string targetFrameName, CefWindowOpenDisposition targetDisposition, bool userGesture, CefPopupFeatures popupFeatures, CefWindowInfo windowInfo, ref CefClient client, CefBrowserSettings settings, ref bool noJavascriptAccess)
        {
            if (BeforePopup != null)
                return BeforePopup(browser, frame, targetUrl, targetFrameName, targetDisposition, userGesture, popupFeatures, windowInfo, ref client, settings, ref noJavascriptAccess);
            return false;
        }

        public event BrowserHandler AfterBrowserCreated;
        public event BeforePopupHandler BeforePopup;
    }
}
