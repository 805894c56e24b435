using Xilium.CefGlue;

namespace JalriBex.Browser.ChromiumWebClient
{
    /// <summary>
    /// The CefApp handed to CefRuntime; its render-process handler is the renderer side.
    /// </summary>
    sealed class WebApplication : CefApp
    {
        private readonly RenderProcessHandler renderProcessHandler;

        public WebApplication(bool startupMode)
        {
            renderProcessHandler = new RenderProcessHandler(startupMode);
        }

        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            return renderProcessHandler;
        }
    }
}
