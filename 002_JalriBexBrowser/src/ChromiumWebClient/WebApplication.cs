using Xilium.CefGlue;

namespace JalriBex.Browser.ChromiumWebClient
{
    /// <summary>
    /// The CefApp handed to CefRuntime; its render-process handler is the renderer side.
    /// </summary>
    sealed class WebApplication : CefApp
    {
        private readonly bool startupMode;

        public WebApplication(bool startupMode)
        {
            this.startupMode = startupMode;
        }
    }
}
