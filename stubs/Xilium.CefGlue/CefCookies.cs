// Stand-in for Xilium.CefGlue/CEF cookie manager: one in-memory cookie store, worked on the
// stand-in IO thread and written to a plain text file "cookies" in CefSettings.CachePath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Xilium.CefGlue
{
    public sealed class CefCookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public bool HttpOnly { get; set; }
        public DateTime Creation { get; set; }
        public DateTime? Expires { get; set; }

        internal CefCookie Copy()
        {
            return (CefCookie)MemberwiseClone();
        }
    }

    public abstract class CefCookieVisitor
    {
        protected abstract bool Visit(CefCookie cookie, int count, int total, out bool delete);

        internal bool RunVisit(CefCookie cookie, int count, int total, out bool delete)
        {
            return Visit(cookie, count, total, out delete);
        }
    }

    public abstract class CefCompletionCallback
    {
        protected abstract void OnComplete();

        internal void RunOnComplete()
        {
            OnComplete();
        }
    }

    public abstract class CefSetCookieCallback
    {
        protected abstract void OnComplete(bool success);

        internal void RunOnComplete(bool success)
        {
            OnComplete(success);
        }
    }

    public abstract class CefDeleteCookiesCallback
    {
        protected abstract void OnComplete(int numDeleted);

        internal void RunOnComplete(int numDeleted)
        {
            OnComplete(numDeleted);
        }
    }

    public sealed class CefCookieManager
    {
        private static readonly CefCookieManager global = new CefCookieManager();

        private CefCookieManager()
        {
        }

        public static CefCookieManager GetGlobal(CefCompletionCallback callback)
        {
            if (callback != null)
                CefRuntime.Post(CefThreadId.IO, callback.RunOnComplete);
            return global;
        }

        public bool SetCookie(string url, CefCookie cookie, CefSetCookieCallback callback)
        {
            return CefRuntime.Post(CefThreadId.IO, () =>
            {
                Uri uri;
                bool success = Uri.TryCreate(url, UriKind.Absolute, out uri) && CookieStore.Set(uri, cookie);
                if (callback != null)
                    callback.RunOnComplete(success);
            });
        }

        public bool DeleteCookies(string url, string cookieName, CefDeleteCookiesCallback callback)
        {
            return CefRuntime.Post(CefThreadId.IO, () =>
            {
                Uri uri = null;
                int deleted = 0;
                if (string.IsNullOrEmpty(url) || Uri.TryCreate(url, UriKind.Absolute, out uri))
                    deleted = CookieStore.Delete(uri, cookieName);
                if (callback != null)
                    callback.RunOnComplete(deleted);
            });
        }

        public bool VisitUrlCookies(string url, bool includeHttpOnly, CefCookieVisitor visitor)
        {
            return CefRuntime.Post(CefThreadId.IO, () =>
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                    Visit(CookieStore.Find(uri, includeHttpOnly), visitor);
            });
        }

        public bool VisitAllCookies(CefCookieVisitor visitor)
        {
            return CefRuntime.Post(CefThreadId.IO, () => Visit(CookieStore.Find(null, true), visitor));
        }

        public bool FlushStore(CefCompletionCallback callback)
        {
            return CefRuntime.Post(CefThreadId.IO, () =>
            {
                CookieStore.Save();
                if (callback != null)
                    callback.RunOnComplete();
            });
        }

        private static void Visit(List<CefCookie> cookies, CefCookieVisitor visitor)
        {
            for (int i = 0; i < cookies.Count; i++)
            {
                bool delete;
                bool goOn = visitor.RunVisit(cookies[i].Copy(), i, cookies.Count, out delete);
                if (delete)
                    CookieStore.Remove(cookies[i]);
                if (!goOn)
                    break;
            }
        }
    }

    public sealed class CefRequestContext
    {
        private static readonly CefRequestContext global = new CefRequestContext();

        private CefRequestContext()
        {
        }

        public static CefRequestContext GetGlobalContext()
        {
            return global;
        }

        public CefCookieManager GetDefaultCookieManager(CefCompletionCallback callback)
        {
            return CefCookieManager.GetGlobal(callback);
        }
    }

    // The single cookie store. Cookies kept here are never handed out: callers get copies.
    internal static class CookieStore
    {
        private static readonly List<CefCookie> cookies = new List<CefCookie>();
        private static string file;

        public static void Load(string cachePath)
        {
            lock (cookies)
            {
                cookies.Clear();
                file = string.IsNullOrEmpty(cachePath) ? null : Path.Combine(cachePath, "cookies");
                if (file == null || !File.Exists(file))
                    return;
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 8)
                        continue;
                    cookies.Add(new CefCookie()
                    {
                        Name = Unescape(f[0]),
                        Value = Unescape(f[1]),
                        Domain = Unescape(f[2]),
                        Path = Unescape(f[3]),
                        Secure = f[4] == "1",
                        HttpOnly = f[5] == "1",
                        Creation = DateTime.FromBinary(long.Parse(f[6])),
                        Expires = f[7] == "-" ? (DateTime?)null : DateTime.FromBinary(long.Parse(f[7]))
                    });
                }
            }
        }

        public static void Save()
        {
            lock (cookies)
            {
                if (file == null)
                    return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var lines = new List<string>();
                foreach (CefCookie c in cookies)
                {
                    lines.Add(string.Join("\t", Escape(c.Name), Escape(c.Value), Escape(c.Domain), Escape(c.Path),
                        c.Secure ? "1" : "0", c.HttpOnly ? "1" : "0", c.Creation.ToBinary().ToString(),
                        c.Expires.HasValue ? c.Expires.Value.ToBinary().ToString() : "-"));
                }
                File.WriteAllLines(file, lines, Encoding.UTF8);
            }
        }

        public static bool Set(Uri uri, CefCookie cookie)
        {
            CefCookie c = cookie.Copy();
            if (string.IsNullOrEmpty(c.Domain))
                c.Domain = uri.Host;
            if (string.IsNullOrEmpty(c.Path))
                c.Path = "/";
            if (!DomainMatches(c.Domain, uri.Host))
                return false;
            lock (cookies)
            {
                cookies.RemoveAll(o => o.Name == c.Name && o.Path == c.Path
                    && string.Equals(o.Domain, c.Domain, StringComparison.OrdinalIgnoreCase));
                // An expired cookie only removes the one it replaces.
                if (!IsExpired(c))
                    cookies.Add(c);
            }
            return true;
        }

        public static int Delete(Uri uri, string name)
        {
            lock (cookies)
            {
                return cookies.RemoveAll(c => (uri == null || UrlMatches(c, uri))
                    && (string.IsNullOrEmpty(name) || c.Name == name));
            }
        }

        public static void Remove(CefCookie cookie)
        {
            lock (cookies)
            {
                cookies.Remove(cookie);
            }
        }

        // Unexpired cookies for the URL (all of them for a null one).
        public static List<CefCookie> Find(Uri uri, bool includeHttpOnly)
        {
            lock (cookies)
            {
                // Secure is not checked, so secure cookies also match http URLs here, unlike in
                // CEF.
                return cookies.FindAll(c => !IsExpired(c) && (includeHttpOnly || !c.HttpOnly)
                    && (uri == null || UrlMatches(c, uri)));
            }
        }

        private static bool UrlMatches(CefCookie c, Uri uri)
        {
            // The path is matched as a plain prefix, so a cookie path of /a also matches /ab; CEF
            // matches cookie paths only up to a / boundary.
            return DomainMatches(c.Domain, uri.Host) && uri.AbsolutePath.StartsWith(c.Path, StringComparison.Ordinal);
        }

        private static bool DomainMatches(string domain, string host)
        {
            // A domain with no leading dot still matches subdomains. A cookie set with no Domain
            // takes the URL's host in Set, so it also goes to subdomains; CEF keeps such a cookie
            // host-only.
            string d = domain.TrimStart('.');
            return string.Equals(host, d, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + d, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsExpired(CefCookie c)
        {
            return c.Expires.HasValue && c.Expires.Value.ToUniversalTime() <= DateTime.UtcNow;
        }

        private static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '\\' && i + 1 < s.Length)
                {
                    ch = s[++i];
                    ch = ch == 't' ? '\t' : ch == 'n' ? '\n' : ch == 'r' ? '\r' : ch;
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
