// Stand-in for Xilium.CefGlue/CEF requests: CefUrlRequest and page loads are sent with
// System.Net.HttpWebRequest (default proxy, so http_proxy is honoured) instead of CEF's network stack.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;

namespace Xilium.CefGlue
{
    public enum CefUrlRequestStatus
    {
        Unknown,
        Success,
        IOPending,
        Canceled,
        Failed
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        Aborted = -3,
        TimedOut = -7,
        ConnectionRefused = -102,
        NameNotResolved = -105
    }

    public sealed class CefRequest
    {
        private NameValueCollection headers = new NameValueCollection();

        private CefRequest()
        {
            Method = "GET";
        }

        public static CefRequest Create()
        {
            return new CefRequest();
        }

        public string Url { get; set; }
        public string Method { get; set; }

        public NameValueCollection GetHeaderMap()
        {
            return new NameValueCollection(headers);
        }

        public void SetHeaderMap(NameValueCollection headers)
        {
            this.headers = new NameValueCollection(headers);
        }
    }

    public sealed class CefResponse
    {
        internal CefResponse(int status, string statusText)
        {
            Status = status;
            StatusText = statusText;
        }

        public int Status { get; private set; }
        public string StatusText { get; private set; }
    }

    public abstract class CefUrlRequestClient
    {
        protected abstract void OnRequestComplete(CefUrlRequest request);
        protected abstract void OnDownloadData(CefUrlRequest request, Stream data);

        internal void RunOnRequestComplete(CefUrlRequest request)
        {
            OnRequestComplete(request);
        }

        internal void RunOnDownloadData(CefUrlRequest request, Stream data)
        {
            OnDownloadData(request, data);
        }
    }

    public sealed class CefUrlRequest
    {
        private CefResponse response = new CefResponse(0, "");

        private CefUrlRequest()
        {
            RequestStatus = CefUrlRequestStatus.IOPending;
        }

        public CefUrlRequestStatus RequestStatus { get; private set; }
        public CefErrorCode RequestError { get; private set; }

        /// <summary>
        /// requestContext is ignored, and the request runs at once on a new background thread with
        /// HttpWebRequest. The client's callbacks are posted to this stub's UI thread, while CEF
        /// calls them on the thread that created the request.
        /// </summary>
        public static CefUrlRequest Create(CefRequest request, CefUrlRequestClient client, CefRequestContext requestContext)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            if (client == null)
                throw new ArgumentNullException("client");
            var urlRequest = new CefUrlRequest();
            string url = request.Url;
            string method = request.Method;
            NameValueCollection headers = request.GetHeaderMap();
            new Thread(() => urlRequest.Run(url, method, headers, client)) { IsBackground = true }.Start();
            return urlRequest;
        }

        public CefResponse GetResponse()
        {
            return response;
        }

        private void Run(string url, string method, NameValueCollection headers, CefUrlRequestClient client)
        {
            var body = new MemoryStream();
            try
            {
                using (HttpWebResponse answer = Http.Send(url, method, headers, null))
                {
                    response = new CefResponse((int)answer.StatusCode, answer.StatusDescription);
                    answer.GetResponseStream().CopyTo(body);
                }
                body.Position = 0;
                RequestStatus = CefUrlRequestStatus.Success;
            }
            catch (Exception ex)
            {
                RequestStatus = CefUrlRequestStatus.Failed;
                RequestError = Http.ErrorCode(ex);
            }
            CefRuntime.Post(CefThreadId.UI, () =>
            {
                // The whole body comes in a single OnDownloadData call and an empty body gives
                // none, while CEF may split the data over several calls.
                if (body.Length > 0)
                    client.RunOnDownloadData(this, body);
                client.RunOnRequestComplete(this);
            });
        }
    }

    internal static class Http
    {
        // Sends the request without following redirects. An HTTP error status is an answer too;
        // a network failure throws.
        public static HttpWebResponse Send(string url, string method, NameValueCollection headers, CookieContainer jar)
        {
            // Redirects are not followed here, while CEF follows them unless the request's flags
            // stop it.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = jar;
            CefSettings settings = CefRuntime.Settings;
            if (settings != null && !string.IsNullOrEmpty(settings.UserAgent))
                request.UserAgent = settings.UserAgent;
            foreach (string name in headers.AllKeys)
                SetHeader(request, name, headers[name]);
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        public static CefErrorCode ErrorCode(Exception ex)
        {
            var web = ex as WebException;
            if (web == null)
                return CefErrorCode.Failed;
            switch (web.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return CefErrorCode.NameNotResolved;
                case WebExceptionStatus.ConnectFailure:
                    return CefErrorCode.ConnectionRefused;
                case WebExceptionStatus.Timeout:
                    return CefErrorCode.TimedOut;
                default:
                    return CefErrorCode.Failed;
            }
        }

        private static void SetHeader(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "accept":
                    request.Accept = value;
                    break;
                case "content-type":
                    request.ContentType = value;
                    break;
                case "referer":
                    request.Referer = value;
                    break;
                case "user-agent":
                    request.UserAgent = value;
                    break;
                default:
                    try
                    {
                        request.Headers[name] = value;
                    }
                    catch (ArgumentException)
                    {
                        // A header HttpWebRequest sets itself (Host, Connection, ...) is left to it.
                    }
                    break;
            }
        }
    }
}
