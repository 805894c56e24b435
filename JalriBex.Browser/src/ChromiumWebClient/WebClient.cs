/*
 * The browser-process CefClient. Its constructor asks CEF to create a browser as a child window of
 * the given parent, but the CefBrowser itself arrives later through BrowserAfterCreated, which the
 * caller wires to the life-span handler. Handlers are stored by the setWebClientHandler overloads
 * and handed back to CEF by the Get…Handler overrides, which return null for any handler never
 * set. Messages from the renderer are routed by name to one of five events.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Xilium.CefGlue;
using JalriBex.Consts;

namespace JalriBex.Browser.ChromiumWebClient
{
    /// <summary>
    /// The browser side: holds the CEF browser made in the parent window and raises an event for
    /// each message that the renderer side sends.
    /// </summary>
    sealed class WebClient : CefClient
    {
        /// <summary>
        /// Together these make SetWindowPos change only the size, keeping the window's position and
        /// z-order.
        /// </summary>
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Stays null until BrowserAfterCreated runs; SendMessageToRenderer and GoBack dereference
        /// it without a check.
        /// </summary>
        private CefBrowser browser;
        private CefLifeSpanHandler lifeSpanHandler;
        private CefContextMenuHandler contextMenuHandler;
        private CefRequestHandler requestHandler;
        private CefLoadHandler loadHandler;
        private CefDisplayHandler displayHandler;

        public event ProcessMessageHandler RequestStart;
        public event ProcessMessageHandler NewUrlBlocked;
        public event ProcessMessageHandler WhiteListLoaded;
        public event ProcessMessageHandler StartupState;
        public event ProcessMessageHandler ErrorOccure;

        public WebClient(IntPtr parentHandle, Point location, Size size, string url)
        {
            CefWindowInfo windowInfo = CefWindowInfo.Create();
            windowInfo.SetAsChild(parentHandle, new CefRectangle(location.X, location.Y, size.Width, size.Height));
            // The browser is not returned here; it reaches this object only through the life-span
            // handler's after-created callback.
            CefBrowserHost.CreateBrowser(windowInfo, this, new CefBrowserSettings(), url);
        }

        public void setWebClientHandler(CefLifeSpanHandler handler)
        {
            lifeSpanHandler = handler;
        }

        public void setWebClientHandler(CefContextMenuHandler handler)
        {
            contextMenuHandler = handler;
        }

        public void setWebClientHandler(CefRequestHandler handler)
        {
            requestHandler = handler;
        }

        public void setWebClientHandler(CefLoadHandler handler)
        {
            loadHandler = handler;
        }

        public void setWebClientHandler(CefDisplayHandler handler)
        {
            displayHandler = handler;
        }

        protected override CefLifeSpanHandler GetLifeSpanHandler()
        {
            return lifeSpanHandler;
        }

        protected override CefContextMenuHandler GetContextMenuHandler()
        {
            return contextMenuHandler;
        }

        protected override CefRequestHandler GetRequestHandler()
        {
            return requestHandler;
        }

        protected override CefLoadHandler GetLoadHandler()
        {
            return loadHandler;
        }

        protected override CefDisplayHandler GetDisplayHandler()
        {
            return displayHandler;
        }

        public void BrowserAfterCreated(CefBrowser browser)
        {
            this.browser = browser;
        }

        public void SendMessageToRenderer(CefProcessMessage message)
        {
            browser.SendProcessMessage(CefProcessId.Renderer, message);
        }

        public void GoBack()
        {
            browser.GoBack();
        }

        public void ResizeClientWindow(int width, int height)
        {
            // The form resizes before the browser exists.
            if (browser != null)
                SetWindowPos(browser.GetHost().GetWindowHandle(), IntPtr.Zero, 0, 0, width, height, SWP_NOMOVE | SWP_NOZORDER);
        }

        /// <summary>
        /// A message whose name is not listed, or whose event has no subscriber, returns false and
        /// stays unhandled. Otherwise exactly one event is raised with the raw message, and the
        /// subscriber reads its arguments.
        /// </summary>
        protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            ProcessMessageHandler handler = null;
            switch (message.Name)
            {
                case ChromiumMessage.MSG_REQUEST_START:
                    handler = RequestStart;
                    break;
                case ChromiumMessage.MSG_BLOCKED_URL:
                    handler = NewUrlBlocked;
                    break;
                case ChromiumMessage.MSG_WHITELIST_LOADED:
                    handler = WhiteListLoaded;
                    break;
                case ChromiumMessage.MSG_STARTUP_MODE:
                    handler = StartupState;
                    break;
                case ChromiumMessage.MSG_ERROR:
                    handler = ErrorOccure;
                    break;
            }
            if (handler == null)
                return false;
            handler(browser, message);
            return true;
        }
    }
}
