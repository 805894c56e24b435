// Stand-in for Xilium.CefGlue/CEF handler base classes: the same protected callbacks, called by the
// stand-in browser through internal Run... wrappers (context menu and popup callbacks never come:
// no page is drawn).
namespace Xilium.CefGlue
{
    public abstract class CefClient
    {
        protected virtual CefLifeSpanHandler GetLifeSpanHandler()
        {
            return null;
        }

        protected virtual CefContextMenuHandler GetContextMenuHandler()
        {
            return null;
        }

        protected virtual CefRequestHandler GetRequestHandler()
        {
            return null;
        }

        protected virtual CefLoadHandler GetLoadHandler()
        {
            return null;
        }

        protected virtual CefDisplayHandler GetDisplayHandler()
        {
            return null;
        }

        protected virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }

        internal CefLifeSpanHandler RunGetLifeSpanHandler()
        {
            return GetLifeSpanHandler();
        }

        internal CefRequestHandler RunGetRequestHandler()
        {
            return GetRequestHandler();
        }

        internal CefLoadHandler RunGetLoadHandler()
        {
            return GetLoadHandler();
        }

        internal CefDisplayHandler RunGetDisplayHandler()
        {
            return GetDisplayHandler();
        }

        internal void RunOnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            OnProcessMessageReceived(browser, sourceProcess, message);
        }
    }

    public abstract class CefLifeSpanHandler
    {
        protected virtual void OnAfterCreated(CefBrowser browser)
        {
        }

        protected virtual bool OnBeforePopup(CefBrowser browser, CefFrame frame, string targetUrl, string targetFrameName, CefWindowOpenDisposition targetDisposition, bool userGesture, CefPopupFeatures popupFeatures, CefWindowInfo windowInfo, ref CefClient client, CefBrowserSettings settings, ref bool noJavascriptAccess)
        {
            return false;
        }

        internal void RunOnAfterCreated(CefBrowser browser)
        {
            OnAfterCreated(browser);
        }
    }

    public abstract class CefRequestHandler
    {
        protected virtual CefReturnValue OnBeforeResourceLoad(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback)
        {
            return CefReturnValue.Continue;
        }

        internal CefReturnValue RunOnBeforeResourceLoad(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback)
        {
            return OnBeforeResourceLoad(browser, frame, request, callback);
        }
    }

    public abstract class CefLoadHandler
    {
        protected virtual void OnLoadStart(CefBrowser browser, CefFrame frame)
        {
        }

        protected virtual void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
        }

        protected virtual void OnLoadError(CefBrowser browser, CefFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
        }

        internal void RunOnLoadStart(CefBrowser browser, CefFrame frame)
        {
            OnLoadStart(browser, frame);
        }

        internal void RunOnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
            OnLoadEnd(browser, frame, httpStatusCode);
        }

        internal void RunOnLoadError(CefBrowser browser, CefFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            OnLoadError(browser, frame, errorCode, errorText, failedUrl);
        }
    }

    public abstract class CefDisplayHandler
    {
        protected virtual void OnTitleChange(CefBrowser browser, string title)
        {
        }

        internal void RunOnTitleChange(CefBrowser browser, string title)
        {
            OnTitleChange(browser, title);
        }
    }

    public abstract class CefContextMenuHandler
    {
        protected virtual void OnBeforeContextMenu(CefBrowser browser, CefFrame frame, CefContextMenuParams state, CefMenuModel model)
        {
        }

        protected virtual bool OnContextMenuCommand(CefBrowser browser, CefFrame frame, CefContextMenuParams state, int commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        protected virtual void OnContextMenuDismissed(CefBrowser browser, CefFrame frame)
        {
        }
    }

    public abstract class CefRenderProcessHandler
    {
        protected virtual void OnBrowserCreated(CefBrowser browser)
        {
        }

        protected virtual bool OnBeforeNavigation(CefBrowser browser, CefFrame frame, CefRequest request, CefNavigationType navigationType, bool isRedirect)
        {
            return false;
        }

        protected virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }

        internal void RunOnBrowserCreated(CefBrowser browser)
        {
            OnBrowserCreated(browser);
        }

        internal bool RunOnBeforeNavigation(CefBrowser browser, CefFrame frame, CefRequest request, CefNavigationType navigationType, bool isRedirect)
        {
            return OnBeforeNavigation(browser, frame, request, navigationType, isRedirect);
        }

        internal void RunOnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            OnProcessMessageReceived(browser, sourceProcess, message);
        }
    }
}
