/*
 * Shared enums and constants: exit codes, HTTP method names, cookie attribute names, whitelist
 * flags, and general settings such as captions, timeouts, home URLs, login paths and a plugin path
 * and version.
 */
namespace JalriBex.Consts
{
    /// <summary>
    /// Values run from -1 to 13 with no 9, so casting 9 to ExitCode gives an undefined value.
    /// </summary>
    public enum ExitCode {
        TROUBLE = -1,
        OK = 0,
        REQUEST_CHILD_MODE = 1,
        REQUEST_PARENT_MODE = 2,

        STEAM_DLL_NOT_FOUND = 3,
        STEAM_CLIENT_NO_STARTED = 4,
        STEAM_API_INITIALIZATION_FAILED = 5,
        STEAM_USER_NOT_LOGGED_IN = 6,
        
        VERIFY_AUTH_COOKIE_CHECK_ERROR = 7,
        VERIFY_AUTH_COOKIE_RETRIEVING_ERROR = 8,
        
        FAILURE_DESKTOP_CREATION = 10,
        FAILURE_DESKTOP_OPENING = 11,
        FAILURE_DESKTOP_SWITCHING = 12,
        FAILURE_NO_INIT_DESKTOP = 13
    }

    public sealed class HttpMethod
    {
        public const string GET = "GET";
        public const string POST = "POST";
        public const string HEAD = "HEAD";
    }

    public sealed class CookieParam
    {
        public const string EXPIRES = "expires";
        public const string PATH = "path";
        public const string HTTPONLY = "httponly";
    }

    /// <summary>
    /// Seven flags numbered 0 to 6 with no gaps, so any int in that range casts to a named member.
    /// </summary>
    public enum WhiteListFlag
    {
        WBL_TRUSTED_HOST = 0,
        WBL_IN_SANDBOX = 1,
        WBL_SPECIAL = 2,
        WBL_VIDEO = 3,
        WBL_TRUSTED_VIDEO = 4,
        WBL_PRIVATE = 5,
        WBL_TRUSTED_SUBDOMAINS = 6
    };

    public sealed class Misc
    {
        public const string DEFAULT_CAPTION      = "JalriBex Browser (beta version)";
        public const string DEFAULT_LABEL        = "JalriBex Browser";
        public const int    READ_BUFFER_SIZE     = 4096;
        /// <summary>
        /// Timeouts are in milliseconds, as the 60-second note on COOKIE_SAVER_TIMEOUT shows: 1000
        /// is one second, 5000 is five.
        /// </summary>
        public const int    MAINLOOP_TIMEOUT     = 1000;
        public const int    POPUP_TIMEOUT        = 1200;
        public const int    SPLASH_TIMEOUT       = 5000;
        public const int    COOKIE_SAVER_TIMEOUT = 1000 * 60; // 60 seconds

        /// <summary>
        /// Each URL below repeats this host, so changing it means editing all of them too.
        /// </summary>
        public const string HOME_HOST = "kids-portal.example";
        public const string HOME_URL  = "http://kids-portal.example/";
        public const string HOME_WHITELIST_URL = "http://kids-portal.example/white-list";
        public const string HOME_TOGGLE_VIEW_MODE_URL = "http://kids-portal.example/toggle-view-mode";
        public const string IS_AUTHORIZED_URL = "http://kids-portal.example/is-authorized";

        /// <summary>
        /// A static field rather than const, because C# const cannot hold an array.
        /// </summary>
        public static string[] LOGIN_PATHS = new string[]{ "https://accounts.google.com/", "https://accounts.google.PANDA/accounts/SetSID" };

        /// <summary>
        /// Begins with a backslash, so it reads as a path relative to a base folder.
        /// </summary>
        public const string FLASH_PLAYER     = "\\flash\\pepflashplayer32.dll";
        public const string FLASH_VERSION    = "18.0.0.194";
    }
}
