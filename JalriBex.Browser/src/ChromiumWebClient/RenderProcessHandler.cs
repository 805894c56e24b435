/*
 * Runs in the renderer process and decides, for each navigation, whether it may go ahead, using a
 * site whitelist fetched from the home site. When the browser is created it asks the browser
 * process for the startup mode, and the reply sets isChildMode. Later the browser process sends
 * MSG_REQUEST_FINISH with the REMEMBERME cookie value. That starts an asynchronous download
 * through URLRequestClient into a PandaChannel stream, and on completion whiteList is replaced and
 * the caption or an error is sent back. OnBeforeNavigation then blocks unlisted URLs in child mode
 * and reports the title or host of each main-frame navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xilium.CefGlue;
using JalriBex.Browser.CefUtilities;
using JalriBex.Browser.Handlers;
using JalriBex.Consts;

namespace JalriBex.Browser.ChromiumWebClient
{
    /// <summary>
    /// The renderer side: the startup mode, navigation on request, the whitelist and the child-mode
    /// filter.
    /// </summary>
    sealed class RenderProcessHandler : CefRenderProcessHandler
    {
        /// <summary>
        /// Starts from the constructor argument and is overwritten when the browser process answers
        /// MSG_STARTUP_MODE.
        /// </summary>
        private bool isChildMode;
        /// <summary>
        /// Null until the whitelist is loaded; until then only the home host and the login paths
        /// pass in child mode.
        /// </summary>
        private List<siteFilter> whiteList;

        /// <summary>
        /// The shape of the whitelist JSON, with fields matched by name by Json.NET: a caption and
        /// a list of sites.
        /// </summary>
        private class WhiteList
        {
            public string caption;
            public List<siteFilter> sites;
        }

        public RenderProcessHandler(bool startupMode)
        {
            isChildMode = startupMode;
        }

        protected override void OnBrowserCreated(CefBrowser browser)
        {
            // Sent with no arguments; Browser.webClient_StartupState answers with MSG_STARTUP_MODE
            // carrying a bool, which is handled below.
            browser.SendProcessMessage(CefProcessId.Browser, CefProcessMessage.Create(ChromiumMessage.MSG_STARTUP_MODE));
        }

        protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            switch (message.Name)
            {
                case ChromiumMessage.MSG_STARTUP_MODE:
                    isChildMode = message.Arguments.GetBool(0);
                    return true;
                case ChromiumMessage.MSG_URL:
                    browser.GetMainFrame().LoadUrl(message.Arguments.GetString(0));
                    return true;
                case ChromiumMessage.MSG_REQUEST_FINISH:
                    requestWhiteList(browser, message.Arguments.GetString(0));
                    return true;
            }
            // Any other message name is left unhandled for CEF.
            return false;
        }

        /// <summary>
        /// Returning true cancels the navigation. For example, in child mode with no whitelist yet,
        /// a URL that is neither the home URL nor a login path is cancelled and reported as
        /// blocked.
        /// </summary>
        protected override bool OnBeforeNavigation(CefBrowser browser, CefFrame frame, CefRequest request, CefNavigationType navigationType, bool isRedirect)
        {
            CefUrlParts parts;
            CefRuntime.ParseUrl(request.Url, out parts);
            siteFilter? site = findSite(parts);
            if (isChildMode && site == null && !GeneralHandler.isHomeURL(request.Url) && !Misc.LOGIN_PATHS.Any(request.Url.StartsWith))
            {
                sendToBrowser(browser, ChromiumMessage.MSG_BLOCKED_URL, request.Url);
                return true;
            }
            if (frame.IsMain)
                sendToBrowser(browser, ChromiumMessage.MSG_REQUEST_START, site.HasValue ? site.Value.title : parts.Host);
            return false;
        }

        /// <summary>
        /// The first site in list order that matches wins. For example, host "example.org" with
        /// WBL_TRUSTED_SUBDOMAINS matches "a.example.org" but not "badexample.org", because of the
        /// leading dot. Without WBL_TRUSTED_HOST, the path must also start with site.path.
        /// </summary>
        private siteFilter? findSite(CefUrlParts parts)
        {
            if (whiteList == null || parts.Host == null)
                return null;
            foreach (siteFilter site in whiteList)
            {
                bool hostMatches = parts.Host == site.host || (site.hasFlag(WhiteListFlag.WBL_TRUSTED_SUBDOMAINS) && parts.Host.EndsWith("." + site.host));
                if (hostMatches && (site.hasFlag(WhiteListFlag.WBL_TRUSTED_HOST) || parts.Path.StartsWith(site.path)))
                    return site;
            }
            return null;
        }

        /// <summary>
        /// authCookie is the REMEMBERME value that the browser process read from its cookie store
        /// and passed in MSG_REQUEST_FINISH.
        /// </summary>
        private void requestWhiteList(CefBrowser browser, string authCookie)
        {
            CefRequest req = GeneralHandler.createCustomRequest(Misc.HOME_WHITELIST_URL);
            GeneralHandler.setCookie(req, HttpHeaders.COOKIE_REMEMBEME, authCookie);
            PandaChannel pandaChannel = new PandaChannel();

            URLRequestClient cln = new URLRequestClient();
            cln.Channel = pandaChannel.channel;
            // The lambda captures the same pandaChannel, so the callback reads the stream that
            // OnDownloadData filled.
            cln.Callback = (request) => whiteListLoaded(browser, request, pandaChannel);
            CefUrlRequest.Create(req, cln, null);
        }

        private void whiteListLoaded(CefBrowser browser, CefUrlRequest request, PandaChannel pandaChannel)
        {
            try
            {
                if (request.RequestError != CefErrorCode.None)
                    throw new Exception(string.Format("({0}): {1}", request.RequestStatus, request.RequestError));
                CefResponse resp = request.GetResponse();
                if (resp.Status != (int)System.Net.HttpStatusCode.OK)
                    throw new Exception(string.Format("({0}): {1}", resp.Status, resp.StatusText));

                // Copying the body left the stream at its end, so it is rewound before reading.
                pandaChannel.channel.Position = 0;
                WhiteList list = JsonConvert.DeserializeObject<WhiteList>(pandaChannel.reader.ReadToEnd());
                // The list is replaced as a whole; if any step above throws, the previous list
                // stays in force.
                whiteList = list.sites;
                sendToBrowser(browser, ChromiumMessage.MSG_WHITELIST_LOADED, list.caption);
            }
            catch (Exception ex)
            {
                // Any failure, including a non-200 status or bad JSON, goes to the browser process
                // as MSG_ERROR, where it is logged.
                sendToBrowser(browser, ChromiumMessage.MSG_ERROR, ex.Message);
            }
        }

        private static void sendToBrowser(CefBrowser browser, string name, string value)
        {
            CefProcessMessage cpm = CefProcessMessage.Create(name);
            cpm.Arguments.SetString(0, value);
            browser.SendProcessMessage(CefProcessId.Browser, cpm);
        }
    }
}
