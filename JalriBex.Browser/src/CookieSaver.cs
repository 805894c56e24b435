/*
 * Keeps one shared timer that periodically flushes the global CEF cookie store to disk. The timer
 * is created stopped and begins firing only once Start is called.
 */
using System.Threading;
using Xilium.CefGlue;
using JalriBex.Consts;

namespace JalriBex.Browser
{
    class CookieSaver
    {
        Timer timer;

        private static readonly CookieSaver instance = new CookieSaver();

        public static CookieSaver Instance
        {
            get
            {
                return instance;
            }
        }


        protected CookieSaver()
        {
            timer = new Timer(Execute, null, Timeout.Infinite, Misc.COOKIE_SAVER_TIMEOUT);
        }

        /**
            Flushes the cookie store to disk
        */
        protected void Execute(object state)
        {
            if (!CefCookieManager.GetGlobal(null).FlushStore(null))
            {
                Logger.Instance.Error("CookieSaver: can't flush cookies to storage");
                // After one failed flush the timer is disposed, so no further flushes are
                // attempted.
                timer.Dispose();
            }
        }

        public void Start()
        {
            timer.Change(0, Misc.COOKIE_SAVER_TIMEOUT);
        }
    }
}
