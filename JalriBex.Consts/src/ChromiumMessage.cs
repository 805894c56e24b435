/*
 * Distinct string constants naming messages about URLs, requests, loading, toggling, errors,
 * blocked URLs, startup mode and whitelist loading, so any two can be told apart by plain string
 * equality.
 */
namespace JalriBex.Consts
{
    public sealed class ChromiumMessage
    {
        public const string MSG_URL = "url_msg";
        public const string MSG_REQUEST_START = "request_start_msg";
        public const string MSG_REQUEST_FINISH = "request_finish_msg";
        public const string MSG_LOADNIG_BEGIN = "loading_begin_msg";
        public const string MSG_LOADNIG_END = "loading_end_msg";
        public const string MSG_TOGGLE = "toggle_msg";
        public const string MSG_ERROR = "error_msg";
        public const string MSG_BLOCKED_URL = "blocked_url";
        public const string MSG_STARTUP_MODE = "startup_mode";
        public const string MSG_WHITELIST_LOADED = "whitelist_loaded";
    }
}
