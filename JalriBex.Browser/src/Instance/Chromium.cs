using System;
using Xilium.CefGlue;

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
                UserAgent = "Mozilla/5.0 Chromium/43.0.2357.45 Firefox/38.0",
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
