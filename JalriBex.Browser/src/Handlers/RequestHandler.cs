/*
 * Lets one subscriber inspect or edit each request before it loads.
 */
using Xilium.CefGlue;

namespace JalriBex.Browser.Handlers
{
    public sealed class RequestHandler : CefRequestHandler
    {
        protected override CefReturnValue OnBeforeResourceLoad(CefBrowser browser, CefFrame frame, CefRequest request, CefRequestCallback callback)
        {
            if (BeforeResourceLoad != null)
                return BeforeResourceLoad(browser, frame, request, callback);
            // With no subscriber, every resource loads unchanged.
            return CefReturnValue.Continue;
        }

        public event BeforeResourceLoadHandler BeforeResourceLoad;
    }
}
