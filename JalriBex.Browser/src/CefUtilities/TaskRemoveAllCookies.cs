/*
 * Clears the global cookie store. A task posted to the CEF IO thread visits all cookies with a
 * visitor that marks each visited cookie for deletion.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser.CefUtilities
{
    class TaskRemoveAllCookies : CefTask
    {
        class Remover : CefCookieVisitor
        {
            protected override bool Visit(CefCookie cookie, int count, int total, out bool delete)
            {
                delete = true;
                // Returning true keeps the visit going, so the visitor does not stop after the
                // first cookie.
                return true;
            }
        }

        protected TaskRemoveAllCookies()
        {
        }

        protected override void Execute()
        {
            if (!CefCookieManager.GetGlobal(null).VisitAllCookies(new Remover()))
                throw new System.Exception("Can't remove all cookie");
        }

        public static void ExecuteTask()
        {
            CefRuntime.PostTask(CefThreadId.IO, new TaskRemoveAllCookies());
        }
    }
}
