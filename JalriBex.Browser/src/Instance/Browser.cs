/*
 * Drives the browser process. Main reads the command line, prepares local storage and cookies,
 * loads and initialises CEF, then runs MainForm until Application.Exit. When the form reports that
 * its render area exists, the WebClient and its handlers are built and the renderer's messages are
 * wired to form updates. Mode switches store a result in browserExitCode and exit. After the form
 * closes, cookies are flushed, CEF is shut down and that code is returned.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Xilium.CefGlue;
using JalriBex.Consts;

using JalriBex.Browser.CefUtilities;
using JalriBex.Browser.Forms;
using JalriBex.Browser.Handlers;
using JalriBex.Browser.WinAPI;
using JalriBex.Browser.ChromiumWebClient;
using System.Security.Principal;
using System.Security.AccessControl;


namespace JalriBex.Browser.Instance
{
    sealed class Browser : Chromium, IMainProgram
    {
        #region variables
        private CommandLine cmdLine;
        /// <summary>
        /// Starts as OK in Main and is changed only by the mode-switch paths just before
        /// Application.Exit.
        /// </summary>
        private int browserExitCode;
        private string startupURL;
        private WebClient webClient;
        private MainForm mainForm;
        private SplashForm splashForm;
        #endregion

        private void mainForm_RendererContextCreated(object sender, EventArgs e)
        {
            // sender is the form's render-area control; the browser window is made its child at
            // the control's location and size, opening startupURL.
            webClient = new WebClient((sender as Control).Handle, (sender as Control).Location, (sender as Control).Size, startupURL);


            #region handlers
            LifeSpanHandler lSH = new LifeSpanHandler();
            lSH.AfterBrowserCreated += webClient.BrowserAfterCreated;
            lSH.BeforePopup += usedLSH_BeforePopup;

            ContextMenuHandler cMH = new ContextMenuHandler();
            cMH.BeforeContextMenu += usedCMH_BeforeContextMenu;

            RequestHandler rH = new RequestHandler();
            rH.BeforeResourceLoad += usedRH_BeforeResourceLoad;

            LoadHandler lH = new LoadHandler();
            lH.LoadStart += usedLH_LoadStart;
            lH.LoadEnd += usedLH_LoadEnd;
            lH.LoadError += usedLH_LoadError;

            DisplayHandler dH = new DisplayHandler();
            dH.TitleChange += usedDH_TitleChange;

            // Each overload of setWebClientHandler stores one handler type that CEF later asks
            // WebClient for.
            webClient.setWebClientHandler(lSH);
            webClient.setWebClientHandler(cMH);
            webClient.setWebClientHandler(rH);
            webClient.setWebClientHandler(lH);
            webClient.setWebClientHandler(dH);
            #endregion

            #region chanels
            // These events carry the renderer side's messages: navigation start, blocked URL,
            // whitelist caption, startup-mode query and errors.
            webClient.RequestStart += webClient_RequestStart;
            webClient.NewUrlBlocked += webClient_NewUrlBlocked;
            webClient.WhiteListLoaded += webClient_WhiteListLoaded;
            webClient.StartupState += webClient_StartupState;
            webClient.ErrorOccure += webClient_ErrorOccure;
            #endregion

        }

        private void mainForm_RendererContextResize(object sender, EventArgs e)
        {
            if (webClient != null)
                webClient.ResizeClientWindow((sender as Control).Width, (sender as Control).Height);
        }

        #region Handling actions
        /// <summary>
        /// Every popup is cancelled by returning true; a non-empty target URL is instead sent as
        /// MSG_URL, which the renderer loads in the main frame. A popup with an empty target is
        /// simply dropped.
        /// </summary>
        private bool usedLSH_BeforePopup(CefBrowser browser, CefFrame frame, string targetUrl, string targetFrameName, CefWindowOpenDisposition targetDisposition, bool userGesture, CefPopupFeatures popupFeatures, CefWindowInfo windowInfo, ref  CefClient client, CefBrowserSettings settings, ref  bool noJavascriptAccess)
        {
            if (targetUrl.Length > 0)
            {
                CefProcessMessage cpm = CefProcessMessage.Create(ChromiumMessage.MSG_URL);
                cpm.Arguments.SetString(0, targetUrl);
                webClient.SendMessageToRenderer(cpm);
            }
            return true;
        }

        private void usedCMH_BeforeContextMenu(CefBrowser browser, CefFrame frame, CefContextMenuParams state, CefMenuModel model)
        {
            // An emptied model leaves the context menu with no items.
            model.Clear();
        }

        private CefReturnValue usedRH_BeforeResourceLoad(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback)
        {
            NameValueCollection headers = request.GetHeaderMap();

            // Only requests for which isHomeURL(url, false) holds get the local client flag; the
            // edited map takes effect through SetHeaderMap.
            if (GeneralHandler.isHomeURL(request.Url, false))
            {
                GeneralHandler.setLocalClientFlag(headers);
                request.SetHeaderMap(headers);
            }

            return CefReturnValue.Continue;
        }

        private void usedLH_LoadStart(CefBrowser browser, CefFrame frame)
        {
            if(frame.IsMain)
                mainForm.showLoader();
        }

        private void usedLH_LoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
            // This runs for every frame that finishes loading on a home URL, so each such load
            // fetches the whitelist again.
            if (GeneralHandler.isHomeURL(frame.Url, true))
            {
                mainForm.afterUserLoggedIn();
                callWhiteList();
            }

            if (frame.IsMain)
                mainForm.hideLoader();
        }

        private void usedLH_LoadError(CefBrowser browser, CefFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            Logger.Instance.Error(string.Format("Code: {0}; {1}: '{2}'", errorCode, errorText, failedUrl));
        }

        private void usedDH_TitleChange(CefBrowser browser, string Text)
        {
            mainForm.titleChanged(Text);
        }
        #endregion

        #region Additional methods
        private void callWhiteList()
        {
            // The first step of a chain: REMEMBERME cookie, then MSG_REQUEST_FINISH to the
            // renderer, which fetches the whitelist and answers with MSG_WHITELIST_LOADED, which
            // ends in homeCaptionChanged.
            ProgramCookies.ReadCookie(Misc.HOME_URL, HttpHeaders.COOKIE_REMEMBEME, (cookie) =>
            {
                CefProcessMessage cpm = CefProcessMessage.Create(ChromiumMessage.MSG_REQUEST_FINISH);
                cpm.Arguments.SetString(0, cookie);
                webClient.SendMessageToRenderer(cpm);
            });
        }

        /// <summary>
        /// Asks for a PIN with the REMEMBERME cookie; on success the PIN is stored and the process
        /// exits with REQUEST_CHILD_MODE, and on failure the message is logged and the process
        /// exits with TROUBLE.
        /// </summary>
        private void requestForChildMode()
        {
            ProgramCookies.ReadCookie(Misc.HOME_URL, HttpHeaders.COOKIE_REMEMBEME, (cookie) =>
            {
                TaskRequestChildCookie.ExecuteTask(cookie, (pinCode) =>
                {
                    toggleBrowserState(pinCode);
                }, (msg) =>
                {
                    toggleFailed(msg);
                });
            });
        }

        private void toggleBrowserState(string pinCode)
        {
            LocalStorage.SaveData(Consts.LocalStorage.PIN_CODE, pinCode);
            browserExitCode = (int)ExitCode.REQUEST_CHILD_MODE;
            // Application.Exit ends Application.Run in Main, which then flushes cookies, shuts
            // down CEF and returns browserExitCode.
            Application.Exit();
        }

        private void toggleFailed(string msg)
        {
            Logger.Instance.Error(msg);
            browserExitCode = (int)ExitCode.TROUBLE;
            Application.Exit();
        }

        private void requestForParentMode()
        {
            browserExitCode = (int)ExitCode.REQUEST_PARENT_MODE;
            Application.Exit();
        }
        #endregion

        #region WebClient events
        private void webClient_RequestStart(CefBrowser browser, CefProcessMessage message)
        {
            mainForm.startNavigation(message.Arguments.GetString(0));
        }

        private void webClient_NewUrlBlocked(CefBrowser browser, CefProcessMessage message)
        {
            mainForm.blockedResource(message.Arguments.GetString(0));
        }

        private void webClient_WhiteListLoaded(CefBrowser browser, CefProcessMessage message)
        {
            mainForm.homeCaptionChanged(message.Arguments.GetString(0));
        }

        /// <summary>
        /// Answers the renderer's startup-mode query, which it sends when its browser is created,
        /// with the child-mode switch from the command line.
        /// </summary>
        private void webClient_StartupState(CefBrowser browser, CefProcessMessage message)
        {
            CefProcessMessage cpm = CefProcessMessage.Create(ChromiumMessage.MSG_STARTUP_MODE);
            cpm.Arguments.SetBool(0, cmdLine.isChildMode);
            webClient.SendMessageToRenderer(cpm);
        }

        private void webClient_ErrorOccure(CefBrowser browser, CefProcessMessage message)
        {
            Logger.Instance.Error("[CEF] " + message.Arguments.GetString(0));
        }

        /// <summary>
        /// The renderer loads the home URL in the main frame when it receives MSG_URL.
        /// </summary>
        private void requstForHomePage()
        {
            CefProcessMessage cpm = CefProcessMessage.Create(ChromiumMessage.MSG_URL);
            cpm.Arguments.SetString(0, Misc.HOME_URL);
            webClient.SendMessageToRenderer(cpm);
        }
        #endregion

        #region CLR's Main
        public int Main(CommandLine cmdLine)
        {
            browserExitCode = (int)ExitCode.OK;
            startupURL = Misc.HOME_URL;
            CefSettings settings;
            // Fills settings before any use; MultiThreadedMessageLoop is read from it below.
            Initialization(out settings);
            this.cmdLine = cmdLine;

            if (cmdLine.isChildMode)
            {
                startupURL = LocalStorage.ReadData(Consts.LocalStorage.INTER_URL);
                // CleanData stores "", so a cleared intermediate URL falls back to the home URL.
                if (startupURL == "")
                    startupURL = Misc.HOME_URL;
            }
            else
            {
                // Outside child mode, the saved auth cookie and intermediate URL are cleared by
                // writing empty strings.
                LocalStorage.CleanData(Consts.LocalStorage.AUTH_COOKIE);
                LocalStorage.CleanData(Consts.LocalStorage.INTER_URL);
            }


            Shortcuts.Init(cmdLine.BlockSpecialKeys);
            Logger.Instance.Run(GeneralHandler.appProfile() + "\\panda-messages.log");
            try
            {
                CefRuntime.Load();
            }
            catch (Exception ex)
            {
                Program.lastError = ex.Message;
                // Load failed, so the process returns before Initialize, and Shutdown is never
                // reached.
                return (int)ExitCode.TROUBLE;
            }

            // This program's own switches are removed before CEF sees the arguments.
            CefMainArgs mainArgs = new CefMainArgs(cmdLine.ToCmdKeys(true));
            CefRuntime.Initialize(mainArgs, settings, new WebApplication(cmdLine.StartupMode), IntPtr.Zero);

            // Without CEF's own message-loop thread, CEF work is pumped on the UI thread each time
            // WinForms goes idle.
            if (!settings.MultiThreadedMessageLoop)
                Application.Idle += (sender, e) => CefRuntime.DoMessageLoopWork();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!cmdLine.isChildMode)
            {
                // Outside child mode, the child cookie is deleted for the home URL.
                TaskDeleteCookie.ExecuteTask(Misc.HOME_URL, HttpHeaders.COOKIE_CHILD);

                // clean cookies for adult users
                if (cmdLine.NeedRemoveAllCookie)
                    TaskRemoveAllCookies.ExecuteTask();
            }

            CookieSaver.Instance.Start();
            
            mainForm = new MainForm(cmdLine);
            mainForm.RendererContextCreated += mainForm_RendererContextCreated;
            mainForm.RendererContextResize += mainForm_RendererContextResize;
            mainForm.BrowserGoHomePage += requstForHomePage;
            mainForm.BrowserGoChildMode += requestForChildMode;
            mainForm.BrowserGoParentMode += requestForParentMode;
            mainForm.BrowserGoBack += () =>
            {
                webClient.GoBack();
            };

            // Blocks until the form closes or Application.Exit is called.
            Application.Run(mainForm);

            // A failed flush is only logged; shutdown still goes ahead.
            if (!CefCookieManager.GetGlobal(null).FlushStore(null))
                Logger.Instance.Error("Can't flush cookies to storage at shut down");


            CefRuntime.Shutdown();

            return browserExitCode;
        }
        #endregion
    }
}
