/*
 * Header names, cookie names and header values for HTTP traffic, kept as string constants, with
 * the names and their matching values side by side in one class.
 */
namespace JalriBex.Consts
{
    public sealed class HttpHeaders
    {
        public const string HEADER_COOKIE = "Cookie";
        public const string HEADER_ACCEPT_LANGUAGE = "Accept-Language";
        /// <summary>
        /// Paired with HEADER_AJAX_VALUE below, the conventional way to mark a request as sent by
        /// script.
        /// </summary>
        public const string HEADER_REQUESTED_WITH = "X-Requested-With";
        public const string HEADER_AJAX_VALUE = "XMLHttpRequest";
        public const string HEADER_CLIENT = "X-Panda-Client";
        public const string HEADER_CONTENT_TYPE = "Content-Type";
        public const string HEADER_SET_COOKIE = "Set-Cookie";
        public const string COOKIE_CHILD = "X-Is-Child";
        public const string COOKIE_SESSION = "PHPSESSID";
        public const string COOKIE_REMEMBEME = "REMEMBERME";
        public const string VALUE_USER_AGENT = "Mozilla/5.0 Chromium/43.0.2357.45 Firefox/38.0";
        public const string VALUE_PROD_VERSION = "Chromium/43.0.2357.45";
        /// <summary>
        /// By HTTP quality weights, ru-RU (implicit 1) ranks above ru (0.9), then en (0.8).
        /// </summary>
        public const string VALUE_ACCEPT_LANGUAGE_RU = "ru-RU,ru;q=0.9,en;q=0.8";
        public const string VALUE_CONTENT_JSON = "application/json";
        public const string VALUE_CLIENT_STANDALONE = "standalone";
        public const string VALUE_CLIENT_STEAM = "steam";
        public const string VALUE_CLIENT_PAID = "paid";
    }
}
