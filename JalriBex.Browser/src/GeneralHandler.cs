/*
 * Static helpers for requests to the home host. They test whether a URL points at that host, set
 * client, JSON, language and cookie headers, build requests, build and parse cookies, encode URLs
 * and quote command-line arguments. Each CefRequest overload reads the header map, passes it to
 * the NameValueCollection overload and writes it back with SetHeaderMap, so the change reaches the
 * request.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xilium.CefGlue;
using JalriBex.Consts;

namespace JalriBex.Browser
{
    /* MAIN HANDLER, service-methods*/
    internal sealed class GeneralHandler
    {
        /// <summary>
        /// Matches a path made of a slash, two word characters, a slash and at least one more
        /// character: "/en/news" matches, while "/en/" and "/eng/x" do not.
        /// </summary>
        private static Regex frontUrlRegexp = new Regex(@"^/[\w]{2}/.+");
        /// <summary>
        /// Splits a Cookie header into its name=value pairs.
        /// </summary>
        private static char[] separators = new char[] { ';' };

        public static bool isHomeURL(string url, bool inside = false)
        {
            bool result = false;
            CefUrlParts theParts;

            // The host comparison is exact and case-sensitive. A URL that CEF cannot parse yields
            // false without its host being read.
            result = CefRuntime.ParseUrl(url, out theParts) && theParts.Host.Equals(Misc.HOME_HOST);
            if (result)
            {
                // With inside set, the path must also sit below a two-character first segment, as
                // frontUrlRegexp requires.
                if (inside)
                    result = frontUrlRegexp.IsMatch(theParts.Path);
            }
            return result;
        }

        public static void setLocalClientFlag(NameValueCollection headers)
        {
            headers[HttpHeaders.HEADER_CLIENT] = HttpHeaders.VALUE_CLIENT_STANDALONE;
        }

        public static void setJsonContentType(NameValueCollection headers)
        {
            headers[HttpHeaders.HEADER_CONTENT_TYPE] = HttpHeaders.VALUE_CONTENT_JSON;
        }

        public static void setJsonContentType(CefRequest request)
        {
            NameValueCollection headers = request.GetHeaderMap();
            GeneralHandler.setJsonContentType(headers);
            request.SetHeaderMap(headers);
        }

        public static void setLanguageHeader(NameValueCollection headers, String value)
        {
            headers[HttpHeaders.HEADER_ACCEPT_LANGUAGE] = value;
        }

        public static bool isAJAXRequest(NameValueCollection headers)
        {
            String xheader = headers[HttpHeaders.HEADER_REQUESTED_WITH];
            // The comparison is exact, letter case included, and a missing header gives false.
            return (xheader != null && xheader.Equals(HttpHeaders.HEADER_AJAX_VALUE));
        }

        public static void setCookie(NameValueCollection headers, string name, string value)
        {
            // An empty value leaves the Cookie header as it was, so no pair is removed either.
            if (value == "")
                return;
            String headerValue = "";

            if (headers[HttpHeaders.HEADER_COOKIE] != null)
            {
                // Only the pair whose name equals the given name is dropped below; others such as
                // "xname=1" or "a=name" are kept.
                if (headers[HttpHeaders.HEADER_COOKIE].IndexOf(name) != -1)
                {
                    String[] oldPairs = headers[HttpHeaders.HEADER_COOKIE].Split(separators);
                    foreach (String oldPair in oldPairs)
                    {
                        // Pairs after the first keep their leading space from the split, so the
                        // name is trimmed before comparing. For example, "a=1; sid=old" with name
                        // sid and value new becomes "a=1;sid=new".
                        if (oldPair.Split('=')[0].Trim() != name)
                            headerValue += oldPair + ";";
                    }
                }
                else
                    headerValue = headers[HttpHeaders.HEADER_COOKIE] + ";";
            }
            // When there was no Cookie header, headerValue is still empty and the header becomes
            // just name=value.
            headers[HttpHeaders.HEADER_COOKIE] = headerValue + String.Format("{0}={1}", name, value);
        }

        public static void setCookie(CefRequest request, string name, string value)
        {
            NameValueCollection headers = request.GetHeaderMap();
            GeneralHandler.setCookie(headers, name, value);
            request.SetHeaderMap(headers);
        }

        public static String UrlEncode(String text)
        {
            // Spaces become %20, not +. UrlDecode accepts either form.
            return Uri.EscapeDataString(text);
        }

        public static String UrlDecode(String text)
        {
            // Plus signs become spaces first because UnescapeDataString leaves them alone. Since
            // this runs before unescaping, "%2B" still decodes to a literal plus, so "a+b%2B"
            // gives "a b+".
            text = text.Replace("+", " ");
            return Uri.UnescapeDataString(text);
        }

        /// <summary>
        /// Every request built here carries the standalone-client header, and its method defaults
        /// to GET.
        /// </summary>
        public static CefRequest createCustomRequest(String url, string method = HttpMethod.GET)
         {
            CefRequest scriptRequest = CefRequest.Create();
            scriptRequest.Url = url;
            scriptRequest.Method = method;
            NameValueCollection headers = scriptRequest.GetHeaderMap();
            GeneralHandler.setLocalClientFlag(headers);
            scriptRequest.SetHeaderMap(headers);
            return scriptRequest;
       }

        public static CefCookie FillDefaults(string name, string value)
        {
            // The cookie is bound to the home host with path "/" and expires eight hours after the
            // local time of the call.
            return new CefCookie()
            {
                Creation = DateTime.Now,
                Domain = Misc.HOME_HOST,
                Expires = DateTime.Now.AddHours(8),
                HttpOnly = false,
                Name = name,
                Path = "/",
                Secure = false,
                Value = value
            };
        }

        /// <summary>
        /// Fills the given cookie from Set-Cookie style strings and returns the same object. A
        /// later matching string overrides fields that an earlier one set.
        /// </summary>
        public static CefCookie parseCookie(CefCookie newCookie, string[] headerValues)
        {
            string[] attributeSeparators = new string[] { ";" };
            string[] pairSeparators = new string[] { "=" };
            string[] attributes;
            DateTime parsedDateTime;

            foreach (var headerValue in headerValues)
            {
                // The name and its "=" must open the header, so one for "sid2" is not parsed when the
                // name is "sid".
                if (headerValue.StartsWith(newCookie.Name + "="))
                {
                    attributes = headerValue.Split(attributeSeparators, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var attribute in attributes)
                    {
                        String[] thePair = attribute.Trim().Split(pairSeparators, StringSplitOptions.None);
                        // Attribute names are compared in any letter case, so "Expires" and
                        // "HttpOnly" are read too.
                        if (thePair[0] == newCookie.Name)
                        {
                            newCookie.Value = thePair[1];
                        }
                        else
                        {
                            switch (thePair[0].ToLowerInvariant())
                            {
                                case CookieParam.EXPIRES:
                                    // A date that does not parse leaves Expires as it was, and
                                    // continue moves on to the next attribute.
                                    if (!DateTime.TryParse(thePair[1], out parsedDateTime))
                                        continue;
                                    newCookie.Expires = parsedDateTime;
                                    break;
                                case CookieParam.PATH:
                                    newCookie.Path = thePair[1].Trim();
                                    break;
                                case CookieParam.HTTPONLY:
                                    newCookie.HttpOnly = true;
                                    break;
                            }
                        }
                    }
                }
            }
            return newCookie;
        }

        /*
         * @params
         * str
         * return
         * String with escaping double quotes
         */
        public static string commandLineEscaping(string str)
        {
            // Null and empty input are returned unchanged, so an empty argument is not wrapped in
            // quotes.
            if (String.IsNullOrEmpty(str))
                return str;
            // Each double quote gets its run of preceding backslashes doubled, plus one more
            // backslash: a"b becomes a\"b, and a\"b becomes a\\\"b.
            string result = Regex.Replace(str, @"(\\*)""", @"$1\$0");
            // A string holding whitespace is wrapped in double quotes, and its trailing
            // backslashes are doubled so the closing quote stays unescaped: C:\my dir\ becomes
            // "C:\my dir\\".
            return Regex.Replace(result, @"^(.*\s.*?)(\\*)$", "\"$1$2$2\"");
        }

        public static string appProfile()
        {
            // The folder sits under the current user's local application data.
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\TelnoTro";
        }
    }
}
