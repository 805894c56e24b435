/*
 * Fetches a PIN code for the child cookie and stores it as a cookie. ExecuteTask checks the
 * callbacks and posts the task to the CEF UI thread. Execute sends a GET carrying the remember-me
 * cookie and has the body written into a PandaChannel. toggleMode parses that body as JSON and
 * hands the PIN to TaskWriteCookie on the IO thread, so success fires only after the cookie store
 * has been flushed.
 */
using System;
using Xilium.CefGlue;
using Newtonsoft.Json;
using JalriBex.Consts;

namespace JalriBex.Browser.CefUtilities
{
    class TaskRequestChildCookie : CefTask
    {
        PandaChannel pandaChannel;
        /// <summary>
        /// Holds the PIN between parsing and the flush, because OnComplete receives no arguments
        /// and must read the PIN from this object.
        /// </summary>
        OnCompleteCallback completeCallback;
        string authCookie;
        Action<string> error;


        private class PinCode
        {
            /// <summary>
            /// Filled from the JSON key pinCode; for example, {"pinCode":"1234"} yields "1234".
            /// </summary>
            public string pinCode;
        }

        private class OnCompleteCallback : CefCompletionCallback
        {
            public string PINcode
            {
                get;
                set;
            }

            Action<string> success;

            public OnCompleteCallback(Action<string> success) {
                this.success = success;
            }

            protected override void OnComplete()
            {
                success(PINcode);
            }
        }

        protected TaskRequestChildCookie(string authCookie, Action<string> success, Action<string> error)
        {
            this.authCookie = authCookie;
            this.error = error;

            completeCallback = new OnCompleteCallback(success);
        }

        protected override void Execute()
        {
            CefRequest req = GeneralHandler.createCustomRequest(Misc.HOME_TOGGLE_VIEW_MODE_URL, HttpMethod.GET);
            GeneralHandler.setCookie(req, HttpHeaders.COOKIE_REMEMBEME, authCookie);
            // Each run gets a fresh channel, and the request client writes the response body into
            // its stream.
            pandaChannel = new PandaChannel();

            URLRequestClient cln = new URLRequestClient();
            cln.Channel = pandaChannel.channel;
            cln.Callback = toggleMode;
            cln.Reset();

            try {
                CefUrlRequest.Create(req, cln, null);
            } catch (ArgumentNullException ex) {
                error(ex.Message);
            }
        }
        private void toggleMode(CefUrlRequest request)
        {
            if (request.RequestError == CefErrorCode.None){
                // Rewinds to the start so that ReadToEnd reads the body from its first byte rather
                // than from where writing stopped.
                pandaChannel.channel.Position = 0;
                string msg = pandaChannel.reader.ReadToEnd();
                try
                {
                    // An empty body, a parse failure and a cookie failure all reach the error
                    // callback with the exception message.
                    if (msg == "")
                        throw new Exception("No cookies");

                    PinCode json = JsonConvert.DeserializeObject<PinCode>(msg);
                    CefCookie cookie = GeneralHandler.FillDefaults(HttpHeaders.COOKIE_CHILD, json.pinCode);
                    completeCallback.PINcode = json.pinCode;
                    TaskWriteCookie.ExecuteTask(Misc.HOME_URL, cookie, null, completeCallback);
                }
                catch (Exception ex)
                {
                    this.error(ex.Message);
                }
            }
            else
                error(string.Format("({0}): {1}", request.RequestStatus, request.RequestError));
        }

        public static void ExecuteTask(string authCookie, Action<string> success, Action<string> error)
        {
            if (success == null)
                throw new ArgumentNullException("'success' parameter");
            if (error == null)
                throw new ArgumentNullException("'error' parameter");

            CefRuntime.PostTask(CefThreadId.UI, new TaskRequestChildCookie(authCookie, success, error));
        }
    }
}
