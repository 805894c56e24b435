/*
 * Two sets of command-line switch strings as constants: one for the application's own options and
 * one in Chromium's switch format, where some entries are format templates.
 */
namespace JalriBex.Consts
{
    public sealed class CmdSwitch
    {
        public const string BLOCK_SHORTCUTS = "--no-shortcuts";
        public const string NO_WINDOW_BORDER = "--no-border";
        public const string CHILD_MODE = "--child-mode";
        public const string PANDA_BROWSER = "--panda-browser";
        public const string CHECK_BROWSER = "--check-browser";
        public const string DEMO_MODE = "--demo-mode";
        public const string REMOVE_ALL_COOKIES = "--remove-all-cookies";
        public const string DIRECT_CHILD_MODE = "--direct-child-mode";
    }

    public sealed class ChromiumCmdSwitch
    {
        /// <summary>
        /// Ends with '=' and carries no value, so it suits use as a prefix ahead of a value.
        /// </summary>
        public const string TYPE_SEARCH = "--type=";
        public const string NPAPI_ENABLE = "--enable-npapi";
        public const string STALE_REVALIDATE_ENABLE = "--enable-stale-while-revalidate";
        public const string TCP_FASTOPEN_ENABLE = "--enable-tcp-fastopen";
        /// <summary>
        /// Holds a {0} placeholder, as does the version switch below, so it must be filled before
        /// use: formatting the version switch with 18.0 gives --ppapi-flash-version=18.0.
        /// </summary>
        public const string PPAPI_FLASH_PATH = "--ppapi-flash-path={0}";
        public const string PPAPI_FLASH_VERSION = "--ppapi-flash-version={0}";
        public const string PPAPI_IN_PROCESS = "--ppapi-in-process";
    }
}
