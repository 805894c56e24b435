/*
 * Sets a cookie for a URL and then flushes the cookie store, both inside a task posted to the CEF
 * IO thread. One overload builds the cookie from a name and value through
 * GeneralHandler.FillDefaults, and the other takes a cookie that is already built. Both callbacks
 * default to null.
 */
using System;
using Xilium.CefGlue;

namespace JalriBex.Browser.CefUtilities
{
    class TaskWriteCookie : CefTask
    {
        public static void ExecuteTask(string url, string name, string value, CefSetCookieCallback afterSetCallback = null, CefCompletionCallback afterFlushCallback = null)
        {
            CefRuntime.PostTask(CefThreadId.IO, new TaskWriteCookie(url, GeneralHandler.FillDefaults(name, value), afterSetCallback, afterFlushCallback));
        }

        public static void ExecuteTask(string url, CefCookie cookie, CefSetCookieCallback afterSetCallback = null, CefCompletionCallback afterFlushCallback = null)
        {
            CefRuntime.PostTask(CefThreadId.IO, new TaskWriteCookie(url, cookie, afterSetCallback, afterFlushCallback));
        }

        CefCookie cookie;
        string url;
        CefSetCookieCallback afterSetCallback;
        CefCompletionCallback afterFlushCallback;

        protected TaskWriteCookie(string url, CefCookie cookie, CefSetCookieCallback afterSetCallback, CefCompletionCallback afterFlushCallback)
        {
            this.url = url;
            this.cookie = cookie;
            this.afterSetCallback = afterSetCallback;
            this.afterFlushCallback = afterFlushCallback;
        }

        protected override void Execute()
        {
            CefCookieManager mgr = CefRequestContext.GetGlobalContext().GetDefaultCookieManager(null);
            // The flush is requested only after SetCookie accepts the cookie. If either step is
            // refused, the task throws on the IO thread and not to the caller of ExecuteTask.
            if (!mgr.SetCookie(url, cookie, afterSetCallback))
                throw new Exception("Cookie can not be accessed!");
            if (!mgr.FlushStore(afterFlushCallback))
                throw new Exception("Can't set cookie!");
        }
    }
}
