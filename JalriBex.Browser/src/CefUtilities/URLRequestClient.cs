using System;
using System.IO;
using Xilium.CefGlue;

namespace JalriBex.Browser.CefUtilities
{
    class URLRequestClient : CefUrlRequestClient
    {
        /// <summary>
        /// Called with the finished request, after the whole body has reached Channel.
        /// </summary>
        public Action<CefUrlRequest> Callback { get; set; }

        /// <summary>
        /// Receives the downloaded body; with none the body is dropped.
        /// </summary>
        public Stream Channel { get; set; }

        public void Reset()
        {
            if (Channel != null)
                Channel.SetLength(0);
        }

        protected override void OnDownloadData(CefUrlRequest request, Stream data)
        {
            if (Channel != null)
                data.CopyTo(Channel);
        }

        protected override void OnRequestComplete(CefUrlRequest request)
        {
            if (Callback != null)
                Callback(request);
        }
    }
}
