using System;
using System.Linq;
using JalriBex.Consts;

namespace JalriBex.Browser
{
    public sealed class CommandLine
    {
        private static readonly string[] ownSwitches = new string[] {
            CmdSwitch.BLOCK_SHORTCUTS, CmdSwitch.NO_WINDOW_BORDER, CmdSwitch.CHILD_MODE, CmdSwitch.PANDA_BROWSER,
            CmdSwitch.CHECK_BROWSER, CmdSwitch.DEMO_MODE, CmdSwitch.REMOVE_ALL_COOKIES, CmdSwitch.DIRECT_CHILD_MODE
        };

        private readonly string[] args;

        public CommandLine(string[] args)
        {
            this.args = args;
            isChildMode = args.Contains(CmdSwitch.CHILD_MODE);
            NoWindowBorder = args.Contains(CmdSwitch.NO_WINDOW_BORDER);
            BlockSpecialKeys = args.Contains(CmdSwitch.BLOCK_SHORTCUTS);
            NeedRemoveAllCookie = args.Contains(CmdSwitch.REMOVE_ALL_COOKIES);
            IsBrowser = args.Contains(CmdSwitch.PANDA_BROWSER);
            IsCheckBrowser = args.Contains(CmdSwitch.CHECK_BROWSER);
            IsSubprocess = args.Any(arg => arg.StartsWith(ChromiumCmdSwitch.TYPE_SEARCH));
        }

        public bool isChildMode { get; private set; }
        public bool NoWindowBorder { get; private set; }
        public bool BlockSpecialKeys { get; private set; }
        public bool NeedRemoveAllCookie { get; private set; }

        /// <summary>
        /// Which process this is: the browser window, the cookie check, a CEF subprocess, or else
        /// the launcher.
        /// </summary>
        public bool IsBrowser { get; private set; }
        public bool IsCheckBrowser { get; private set; }
        public bool IsSubprocess { get; private set; }

        /// <summary>
        /// The mode this run starts in (true: child mode), handed to the renderer side.
        /// </summary>
        public bool StartupMode
        {
            get { return isChildMode; }
        }

        /// <summary>
        /// With true the arguments for CEF, without this program's own switches; with false all of
        /// them.
        /// </summary>
        public string[] ToCmdKeys(bool withoutOwnSwitches)
        {
            return args.Where(arg => !withoutOwnSwitches || !ownSwitches.Contains(arg)).ToArray();
        }
    }
}
