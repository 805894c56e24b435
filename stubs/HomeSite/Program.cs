// Stand-in for the program's home site and the rest of the web: an HttpListener that the browser
// reaches as its http_proxy, so each request keeps its original host in Request.Url.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using JalriBex.Consts;

namespace HomeSite
{
    class Program
    {
        // Each REMEMBERME token it issued, with its PIN once one was asked for (null before).
        private static Dictionary<string, string> tokens = new Dictionary<string, string>();
        private static Random random = new Random();
        private static JavaScriptSerializer json = new JavaScriptSerializer();

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + int.Parse(args[0]) + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    context.Response.StatusCode = 500;
                }
                Console.Out.Flush();
                context.Response.Close();
            }
        }

        private static void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            Uri url = request.Url;
            string token = request.Cookies[HttpHeaders.COOKIE_REMEMBEME] == null ? null : request.Cookies[HttpHeaders.COOKIE_REMEMBEME].Value;
            bool known = token != null && tokens.ContainsKey(token);
            Console.WriteLine("{0} {1} client={2} cookies={3}", request.HttpMethod, request.RawUrl,
                request.Headers[HttpHeaders.HEADER_CLIENT], request.Headers["Cookie"]);

            if (!url.Host.Equals(Misc.HOME_HOST, StringComparison.OrdinalIgnoreCase))
            {
                SendPage(request, response, url.Host + url.AbsolutePath);
                return;
            }
            switch (url.AbsolutePath)
            {
                case "/":
                    if (!known)
                    {
                        token = Guid.NewGuid().ToString("N");
                        tokens[token] = null;
                        response.AppendHeader("Set-Cookie", HttpHeaders.COOKIE_REMEMBEME + "=" + token + "; path=/");
                    }
                    response.Redirect("http://" + Misc.HOME_HOST + "/en/home");
                    break;
                case "/is-authorized":
                    response.StatusCode = known ? 200 : 401;
                    break;
                case "/toggle-view-mode":
                    if (!known)
                        response.StatusCode = 401;
                    else
                    {
                        if (tokens[token] == null)
                            tokens[token] = random.Next(10000).ToString("D4");
                        SendJson(request, response, new Dictionary<string, object> { { "pinCode", tokens[token] } });
                    }
                    break;
                case "/white-list":
                    if (!known)
                        response.StatusCode = 401;
                    else
                        SendJson(request, response, WhiteList());
                    break;
                default:
                    SendPage(request, response, "JalriBex home " + url.AbsolutePath);
                    break;
            }
        }

        // Reads whitelist.json beside the program and turns each site's flag names into the bit
        // mask the browser tests (bit n for WhiteListFlag value n).
        private static Dictionary<string, object> WhiteList()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "whitelist.json");
            Dictionary<string, object> data = json.Deserialize<Dictionary<string, object>>(File.ReadAllText(file));
            List<object> sites = new List<object>();
            foreach (Dictionary<string, object> site in (ArrayList)data["sites"])
            {
                int flags = 0;
                foreach (string flag in (ArrayList)site["flags"])
                    flags |= 1 << (int)Enum.Parse(typeof(WhiteListFlag), flag);
                sites.Add(new Dictionary<string, object> { { "host", site["host"] }, { "path", site["path"] }, { "flags", flags }, { "title", site["title"] } });
            }
            return new Dictionary<string, object> { { "caption", data["caption"] }, { "sites", sites } };
        }

        private static void SendJson(HttpListenerRequest request, HttpListenerResponse response, object value)
        {
            Send(request, response, HttpHeaders.VALUE_CONTENT_JSON, json.Serialize(value));
        }

        private static void SendPage(HttpListenerRequest request, HttpListenerResponse response, string title)
        {
            string text = WebUtility.HtmlEncode(title);
            Send(request, response, "text/html; charset=utf-8",
                "<!DOCTYPE html><html><head><title>" + text + "</title></head><body><h1>" + text + "</h1></body></html>");
        }

        private static void Send(HttpListenerRequest request, HttpListenerResponse response, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            if (request.HttpMethod != HttpMethod.HEAD)
                response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
