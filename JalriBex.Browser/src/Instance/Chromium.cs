/*
 * Base for the browser entry points; it supplies shared CEF settings. These set a multi-threaded
 * message loop, separate processes, no sandbox and error-level logging. The log, resources and
 * locales paths sit under the current directory, and the cache sits under the application profile.
 */
using System;
using Xilium.CefGlue;
using JalriBex.Consts;

namespace JalriBex.Browser.Instance
{
    abstract class Chromium
    {
        protected void Initialization(out CefSettings settings)
        {
            settings = new CefSettings()
            {
                MultiThreadedMessageLoop = true,
                SingleProcess = false,
                UserAgent = HttpHeaders.VALUE_USER_AGENT,
                NoSandbox = true,
                LogSeverity = CefLogSeverity.Error,
                LogFile = Environment.CurrentDirectory + "\\log\\panda-blink.log",
                ResourcesDirPath = Environment.CurrentDirectory + "\\resources",
                LocalesDirPath = Environment.CurrentDirectory + "\\locales",
                CachePath = cacheDirectory()
            };
        }

        public static string cacheDirectory()
        {
            return GeneralHandler.appProfile() + "\\cache";
        }
    }
}
