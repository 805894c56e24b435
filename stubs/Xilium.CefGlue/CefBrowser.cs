// Stand-in for Xilium.CefGlue/CEF browsers: no window and no page rendering. A browser loads pages
// with HttpWebRequest on the stand-in UI thread and runs the project's handlers in CEF's order;
// process messages stay in this process; lines on standard input are link clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace Xilium.CefGlue
{
    public enum CefProcessId
    {
        Browser,
        Renderer
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0
    }

    public enum CefWindowOpenDisposition
    {
        Unknown,
        CurrentTab,
        SingletonTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    public enum CefNavigationType
    {
        LinkClicked,
        FormSubmitted,
        BackForward,
        Reload,
        FormResubmitted,
        Other
    }

    public enum CefReturnValue
    {
        Cancel = 0,
        Continue = 1,
        ContinueAsync = 2
    }

    public sealed class CefBrowserSettings
    {
    }

    public sealed class CefPopupFeatures
    {
    }

    public sealed class CefContextMenuParams
    {
    }

    public sealed class CefRequestCallback
    {
    }

    public sealed class CefMenuModel
    {
        public bool Clear()
        {
            return true;
        }
    }

    public sealed class CefListValue
    {
        private readonly List<object> values = new List<object>();

        public bool SetString(int index, string value)
        {
            return Set(index, value);
        }

        public string GetString(int index)
        {
            return index >= 0 && index < values.Count ? values[index] as string : null;
        }

        public bool SetBool(int index, bool value)
        {
            return Set(index, value);
        }

        public bool GetBool(int index)
        {
            return index >= 0 && index < values.Count && values[index] is bool && (bool)values[index];
        }

        private bool Set(int index, object value)
        {
            if (index < 0)
                return false;
            while (values.Count <= index)
                values.Add(null);
            values[index] = value;
            return true;
        }
    }

    public sealed class CefProcessMessage
    {
        private CefProcessMessage(string name)
        {
            Name = name;
            Arguments = new CefListValue();
        }

        public static CefProcessMessage Create(string name)
        {
            return new CefProcessMessage(name);
        }

        public string Name { get; private set; }
        public CefListValue Arguments { get; private set; }
    }

    public struct CefRectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public CefRectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public sealed class CefWindowInfo
    {
        private CefWindowInfo()
        {
        }

        public static CefWindowInfo Create()
        {
            return new CefWindowInfo();
        }

        public IntPtr ParentHandle { get; private set; }

        public void SetAsChild(IntPtr parentHandle, CefRectangle rect)
        {
            // The rectangle is ignored and no window is made; in CEF, SetAsChild also sets the
            // bounds the browser window takes inside the parent.
            ParentHandle = parentHandle;
        }
    }

    public sealed class CefBrowserHost
    {
        private static readonly object sync = new object();
        private static bool stdinStarted;
        private static volatile CefBrowser lastBrowser;
        private readonly IntPtr windowHandle;

        private CefBrowserHost(CefWindowInfo windowInfo)
        {
            windowHandle = windowInfo == null ? IntPtr.Zero : windowInfo.ParentHandle;
        }

        public static void CreateBrowser(CefWindowInfo windowInfo, CefClient client, CefBrowserSettings settings, string url)
        {
            // CEF makes the browser well after this call returns (window, renderer process); the
            // stand-in starts only when the calling window thread is done with its current message,
            // so handlers a caller sets right after the call are used.
            SendOrPostCallback create = state => CefRuntime.Post(CefThreadId.UI, () =>
            {
                var browser = new CefBrowser(client, new CefBrowserHost(windowInfo));
                lastBrowser = browser;
                CefRenderProcessHandler renderer = CefRuntime.RenderProcessHandler;
                if (renderer != null)
                    renderer.RunOnBrowserCreated(browser);
                CefLifeSpanHandler lifeSpan = client == null ? null : client.RunGetLifeSpanHandler();
                if (lifeSpan != null)
                    lifeSpan.RunOnAfterCreated(browser);
                // With no URL, CEF shows a blank page and starts no navigation.
                if (!string.IsNullOrEmpty(url))
                    browser.Navigate(url, CefNavigationType.Other, false);
            });
            if (SynchronizationContext.Current != null)
                SynchronizationContext.Current.Post(create, null);
            else
                create(null);
            lock (sync)
            {
                if (stdinStarted)
                    return;
                stdinStarted = true;
            }
            new Thread(ReadClicks) { IsBackground = true, Name = "CEF stdin" }.Start();
        }

        public IntPtr GetWindowHandle()
        {
            // Gives back the parent handle passed to SetAsChild (zero without one), not a window
            // of the browser's own, which is what CEF's host returns.
            return windowHandle;
        }

        // Each line on standard input is a URL the user clicked in the last created browser.
        private static void ReadClicks()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                CefBrowser browser = lastBrowser;
                if (line.Length > 0 && browser != null)
                    browser.Navigate(line, CefNavigationType.LinkClicked, false);
            }
        }
    }

    public sealed class CefFrame
    {
        internal CefFrame(CefBrowser browser)
        {
            Browser = browser;
        }

        public bool IsMain
        {
            get
            {
                // The stub has only a main frame, so this is always true; in CEF a subframe gives
                // false.
                return true;
            }
        }

        public string Url { get; internal set; }
        public CefBrowser Browser { get; private set; }

        public void LoadUrl(string url)
        {
            Browser.Navigate(url, CefNavigationType.Other, false);
        }
    }

    public sealed class CefBrowser
    {
        private static readonly Regex titleRegex = new Regex("<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly CefClient client;
        private readonly CefBrowserHost host;
        private readonly CefFrame mainFrame;
        private readonly List<string> history = new List<string>();

        internal CefBrowser(CefClient client, CefBrowserHost host)
        {
            this.client = client;
            this.host = host;
            mainFrame = new CefFrame(this);
        }

        public CefFrame GetMainFrame()
        {
            return mainFrame;
        }

        public CefBrowserHost GetHost()
        {
            return host;
        }

        public bool SendProcessMessage(CefProcessId targetProcess, CefProcessMessage message)
        {
            return CefRuntime.Post(CefThreadId.UI, () =>
            {
                if (targetProcess == CefProcessId.Renderer)
                {
                    CefRenderProcessHandler renderer = CefRuntime.RenderProcessHandler;
                    if (renderer != null)
                        renderer.RunOnProcessMessageReceived(this, CefProcessId.Browser, message);
                }
                else if (client != null)
                    client.RunOnProcessMessageReceived(this, CefProcessId.Renderer, message);
            });
        }

        public void GoBack()
        {
            string previous;
            lock (history)
            {
                if (history.Count < 2)
                    return;
                history.RemoveAt(history.Count - 1);
                previous = history[history.Count - 1];
            }
            Navigate(previous, CefNavigationType.BackForward, false);
        }

        internal void Navigate(string url, CefNavigationType type, bool isRedirect)
        {
            CefRuntime.Post(CefThreadId.UI, () => Load(url, type, isRedirect));
        }

        // One page load, on the UI thread.
        private void Load(string url, CefNavigationType type, bool isRedirect)
        {
            CefRequest request = CefRequest.Create();
            request.Url = url;
            CefRenderProcessHandler renderer = CefRuntime.RenderProcessHandler;
            if (renderer != null && renderer.RunOnBeforeNavigation(this, mainFrame, request, type, isRedirect))
                return;
            CefLoadHandler loadHandler = client == null ? null : client.RunGetLoadHandler();
            if (loadHandler != null)
                loadHandler.RunOnLoadStart(this, mainFrame);
            CefRequestHandler requestHandler = client == null ? null : client.RunGetRequestHandler();
            // Only Cancel stops the load. ContinueAsync goes on at once, as Continue does, whereas
            // CEF waits for the request callback, which the empty CefRequestCallback here cannot
            // signal.
            if (requestHandler != null
                && requestHandler.RunOnBeforeResourceLoad(this, mainFrame, request, new CefRequestCallback()) == CefReturnValue.Cancel)
            {
                if (loadHandler != null)
                    loadHandler.RunOnLoadError(this, mainFrame, CefErrorCode.Aborted, "The load was cancelled", url);
                return;
            }

            int status;
            string location, page;
            Uri uri;
            try
            {
                uri = new Uri(url);
                var jar = new CookieContainer();
                foreach (CefCookie cookie in CookieStore.Find(uri, true))
                {
                    try
                    {
                        jar.Add(uri, new Cookie(cookie.Name, cookie.Value, "/"));
                    }
                    catch (CookieException)
                    {
                        // A name or value HTTP can't carry is not sent.
                    }
                }
                using (HttpWebResponse response = Http.Send(url, request.Method, request.GetHeaderMap(), jar))
                {
                    foreach (Cookie cookie in response.Cookies)
                        CookieStore.Set(uri, ToCefCookie(cookie));
                    status = (int)response.StatusCode;
                    location = response.Headers["Location"];
                    using (var reader = new StreamReader(response.GetResponseStream()))
                        page = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                if (loadHandler != null)
                    loadHandler.RunOnLoadError(this, mainFrame, Http.ErrorCode(ex), ex.Message, url);
                return;
            }

            if (status >= 300 && status < 400 && !string.IsNullOrEmpty(location))
            {
                Navigate(new Uri(uri, location).AbsoluteUri, type, true);
                return;
            }
            mainFrame.Url = url;
            if (type != CefNavigationType.BackForward)
            {
                lock (history)
                {
                    history.Add(url);
                }
            }
            CefDisplayHandler displayHandler = client == null ? null : client.RunGetDisplayHandler();
            if (displayHandler != null)
            {
                string title = WebUtility.HtmlDecode(titleRegex.Match(page).Groups[1].Value).Trim();
                displayHandler.RunOnTitleChange(this, title.Length > 0 ? title : url);
            }
            if (loadHandler != null)
                loadHandler.RunOnLoadEnd(this, mainFrame, status);
        }

        private static CefCookie ToCefCookie(Cookie cookie)
        {
            return new CefCookie()
            {
                Name = cookie.Name,
                Value = cookie.Value,
                Domain = cookie.Domain,
                Path = cookie.Path,
                Secure = cookie.Secure,
                HttpOnly = cookie.HttpOnly,
                Creation = cookie.TimeStamp,
                Expires = cookie.Expires == DateTime.MinValue ? (DateTime?)null : cookie.Expires
            };
        }
    }
}
