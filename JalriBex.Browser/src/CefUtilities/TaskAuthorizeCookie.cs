/*
 * Checks whether the server still accepts a remember-me cookie value. ExecuteTask checks the
 * callbacks and posts the task to the CEF UI thread. Execute then sends a HEAD request carrying
 * the cookie, and the completion handler maps the response status to one of the three callbacks.
 */
using System;
using Xilium.CefGlue;
using JalriBex.Consts;

namespace JalriBex.Browser.CefUtilities
{
    class TaskAuthorizeCookie : CefTask
    {
        string authCookie;
        Action Valid;
        Action Invalid;
        Action<string> Error;

        public static void ExecuteTask(string checkCookie, Action valid, Action invalid, Action<string> error)
        {
            if (valid == null)
                throw new ArgumentNullException("'valid' parameter");
            if (invalid == null)
                throw new ArgumentNullException("'invalid' parameter");
            if (error == null)
                throw new ArgumentNullException("'error' parameter");

            // The task runs later on the UI thread, so ExecuteTask returns before any callback
            // fires.
            CefRuntime.PostTask(CefThreadId.UI, new TaskAuthorizeCookie(checkCookie, valid, invalid, error));
        }

        protected TaskAuthorizeCookie(string checkCookie, Action valid, Action invalid, Action<string> error)
        {
            this.authCookie = checkCookie;
            this.Valid = valid;
            this.Invalid = invalid;
            this.Error = error;
        }

        protected override void Execute()
        {
            CefRequest req = GeneralHandler.createCustomRequest(Misc.IS_AUTHORIZED_URL, HttpMethod.HEAD);
            GeneralHandler.setCookie(req, HttpHeaders.COOKIE_REMEMBEME, authCookie);
            URLRequestClient cln = new URLRequestClient();
            cln.Callback = validationRequestCompleted;
            try {
                CefUrlRequest.Create(req, cln, null);
            } catch (ArgumentNullException ex) {
                Error(ex.Message);
            }
        }

        private void validationRequestCompleted(CefUrlRequest request)
        {
            CefResponse resp = request.GetResponse();
            // A 200 calls Valid and a 401 calls Invalid. Any other status, such as 500, reaches
            // Error as "(500): " followed by the status text.
            if (resp.Status == (int)System.Net.HttpStatusCode.OK)
                Valid();
            else if (resp.Status == (int)System.Net.HttpStatusCode.Unauthorized)
                Invalid();
            else
                Error(string.Format("({0}): {1}", resp.Status, resp.StatusText));
        }
    }
}
