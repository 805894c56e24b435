/*
 * Delegate types shared by the handler wrappers and Browser. Most mirror CEF callback signatures,
 * so the wrappers forward every argument unchanged, including ref parameters and return values.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser
{
    public delegate void FormActionHandler();

    public delegate void ReadCookieValue(string value);
    /// <summary>
    /// The callee decides through delete whether the given cookie is removed.
    /// </summary>
    public delegate void EditCookieValue(CefCookie cookie, out bool delete);

    public delegate void BrowserHandler(CefBrowser browser);
    public delegate void VoidBrowserFrameHandler(CefBrowser browser, CefFrame frame);
    /// <summary>
    /// client and noJavascriptAccess are passed by ref so a subscriber can change them; the
    /// returned bool goes back to CEF as the popup decision.
    /// </summary>
    public delegate bool BeforePopupHandler(CefBrowser browser, CefFrame frame, string targetUrl, string targetFrameName, CefWindowOpenDisposition targetDisposition, bool userGesture, CefPopupFeatures popupFeatures, CefWindowInfo windowInfo, ref CefClient client, CefBrowserSettings settings, ref bool noJavascriptAccess);
    public delegate void BeforeContextMenuHandler(CefBrowser browser, CefFrame frame, CefContextMenuParams state, CefMenuModel model);
    public delegate bool ContextMenuCommandHandler(CefBrowser browser, CefFrame frame, CefContextMenuParams state, int commandId, CefEventFlags eventFlags);
    public delegate CefReturnValue BeforeResourceLoadHandler(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback);
    public delegate void LoadEndHandler(CefBrowser browser, CefFrame frame, int httpStatusCode);
    public delegate void LoadErrorHandler(CefBrowser browser, CefFrame frame, CefErrorCode errorCode, string errorText, string failedUrl);
    public delegate void TitleChangeHandler(CefBrowser browser, string title);

    public delegate void ProcessMessageHandler(CefBrowser browser, CefProcessMessage message);
}
