/*
 * Deletes cookies by URL and name from the global CEF cookie manager in a task posted to the CEF
 * IO thread. If the manager refuses the deletion, the task throws there and not to the caller.
 */
using System;
using Xilium.CefGlue;

namespace JalriBex.Browser.CefUtilities
{
    class TaskDeleteCookie : CefTask
    {
        string url;
        string name;

        public static void ExecuteTask(string url, string name)
        {
            CefRuntime.PostTask(CefThreadId.IO, new TaskDeleteCookie(url, name));
        }

        protected TaskDeleteCookie(string url, string name)
        {
            this.url = url;
            this.name = name;
        }

        protected override void Execute()
        {
            if (!CefCookieManager.GetGlobal(null).DeleteCookies(url, name, null))
                throw new Exception("Can't dispose cookie!");            
        }
    }
}
