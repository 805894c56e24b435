/*
 * Picks the process role from the command line: a CEF subprocess, the full browser, the
 * lightweight check browser, or by default the launcher that hosts the browser on a separate
 * desktop. Each branch yields the exit code, and Main logs lastError before returning.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xilium.CefGlue;
using JalriBex.Consts;
using JalriBex.Browser.ChromiumWebClient;
using JalriBex.Browser.WinAPI;

namespace JalriBex.Browser.Instance
{
    static class Program
    {
        /// <summary>
        /// An error met on the way out of Main; Main writes it to the log.
        /// </summary>
        public static string lastError = "";

        [STAThread]
        static int Main(string[] args)
        {
            CommandLine cmdLine = new CommandLine(args);
            int exitCode = 0;

            // A subprocess must load the CEF runtime and hand control to ExecuteProcess, whose
            // result becomes the exit code.
            if (cmdLine.IsSubprocess)
            {
                CefRuntime.Load();
                exitCode = CefRuntime.ExecuteProcess(new CefMainArgs(args), new WebApplication(cmdLine.StartupMode), IntPtr.Zero);
            }
            else if (cmdLine.IsBrowser)
                exitCode = new Browser().Main(cmdLine);
            else if (cmdLine.IsCheckBrowser)
                exitCode = new LightweightBrowser().Main(cmdLine);
            else
                exitCode = runLauncher(cmdLine);

            if (lastError.Length > 0)
                Logger.Instance.Error(lastError);
            return exitCode;
        }

        /// <summary>
        /// Runs the browser on its own desktop, and again in the mode that its exit code asks for.
        /// </summary>
        private static int runLauncher(CommandLine cmdLine)
        {
            Logger.Instance.Run(GeneralHandler.appProfile() + "\\panda-messages.log");
            // A nonzero code means the desktop could not be set up, so no browser is started.
            int exitCode = PandaDesktop.CreatePandaDesktop();
            if (exitCode != 0)
            {
                Logger.Instance.Error(ExitMsg.Translate(exitCode));
                return exitCode;
            }

            // The launcher's own --child-mode sets the mode of the first run only.
            string args = string.Join(" ", cmdLine.ToCmdKeys(false).Where(arg => arg != CmdSwitch.CHILD_MODE).Select(GeneralHandler.commandLineEscaping));
            bool childMode = cmdLine.isChildMode;
            do
            {
                PandaDesktop.CreateProcess(Application.ExecutablePath, args + " " + CmdSwitch.PANDA_BROWSER + (childMode ? " " + CmdSwitch.CHILD_MODE : ""), true);
                // Polls until the browser process reports an exit code other than STILL_ACTIVE. If
                // BrowserExitCode fails, the loop also stops and keeps whatever exitCode that call
                // produced.
                while (PandaDesktop.BrowserExitCode(out exitCode) && exitCode == PandaDesktop.STILL_ACTIVE)
                    Thread.Sleep(Misc.MAINLOOP_TIMEOUT);
                PandaDesktop.ResetBrowser();
                Logger.Instance.Error(ExitMsg.Translate(exitCode));
                // For example, REQUEST_CHILD_MODE restarts the browser with the child switch and
                // REQUEST_PARENT_MODE restarts it without that switch. Any other code ends the
                // loop, and the desktop is then disposed.
                childMode = exitCode == (int)ExitCode.REQUEST_CHILD_MODE;
            } while (exitCode == (int)ExitCode.REQUEST_CHILD_MODE || exitCode == (int)ExitCode.REQUEST_PARENT_MODE);

            PandaDesktop.DisposePandaDesktop();
            return exitCode;
        }
    }
}
