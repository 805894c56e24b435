/*
 * Exercises the startup pieces that touch switches, files and processes: CommandLine parsing,
 * LocalStorage, Logger, and the browser, run both in-process through Harness.RunBrowser and as a
 * separate program through Harness.StartProgram. Tests that write files first get a fresh profile
 * from Harness.UseNewProfile or NewProfileRoot, so earlier runs leave nothing behind. Because the
 * class is in the "Program" collection, xUnit runs these tests one after another rather than in
 * parallel with one another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using JalriBex.Browser;
using Xunit;

namespace JalriBex.Tests
{
    /// <summary>
    /// The program's switches, its log and local storage, and the browser window.
    /// </summary>
    [Collection("Program")]
    public class StartupTests
    {
        [Fact]
        public void CommandLineReadsOwnSwitchesAndKeepsTheRestForCef()
        {
            CommandLine cmdLine = new CommandLine(new[] { "--panda-browser", "--child-mode", "--no-border", "--no-shortcuts", "--remove-all-cookies", "--lang=en" });

            Assert.True(cmdLine.IsBrowser);
            Assert.False(cmdLine.IsCheckBrowser || cmdLine.IsSubprocess);
            Assert.True(cmdLine.isChildMode && cmdLine.StartupMode);
            Assert.True(cmdLine.NoWindowBorder && cmdLine.BlockSpecialKeys && cmdLine.NeedRemoveAllCookie);
            // With true, only the switch the program does not consume, "--lang=en", is kept for
            // CEF, while false returns all six.
            Assert.Equal(new[] { "--lang=en" }, cmdLine.ToCmdKeys(true));
            Assert.Equal(6, cmdLine.ToCmdKeys(false).Length);
            // A --type switch marks a CEF subprocess.
            Assert.True(new CommandLine(new[] { "--type=renderer" }).IsSubprocess);
            Assert.False(new CommandLine(new string[0]).isChildMode);
        }

        [Fact]
        public void LocalStorageKeepsValuesInTheProfile()
        {
            string profile = Harness.UseNewProfile();

            // A key never saved reads as null, while a cleaned key reads as an empty string.
            Assert.Null(LocalStorage.ReadData("PINCode"));
            LocalStorage.SaveData("PINCode", "1234");
            LocalStorage.SaveData("intermediateURL", "http://kids-portal.example/en/");
            LocalStorage.CleanData("intermediateURL");

            Assert.Equal("1234", LocalStorage.ReadData("PINCode"));
            Assert.Equal("", LocalStorage.ReadData("intermediateURL"));
            // The value is persisted as text in local-storage.json inside the profile.
            Assert.Contains("1234", File.ReadAllText(Path.Combine(profile, "local-storage.json")));
        }

        [Fact]
        public void LoggerCreatesItsFolderAndAppendsTimeStampedLines()
        {
            string profile = Harness.UseNewProfile();

            // The log file sits in a logs folder under the fresh profile, so this checks that Run
            // creates that folder.
            Logger.Instance.Run(GeneralHandler.appProfile() + "\\logs\\panda-messages.log");
            Logger.Instance.Error("first");
            Logger.Instance.Error("second");

            string[] lines = File.ReadAllLines(Path.Combine(profile, "logs", "panda-messages.log"));
            Assert.Equal(2, lines.Length);
            // Each line is the date, the time, a space and the message, with no level tag.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d second$", lines[1]);
        }

        [Fact]
        public void BrowserWindowOpensBorderlessAndClosingItEndsWithZero()
        {
            Harness.UseNewProfile();
            int exitCode = Harness.RunBrowser(new[] { "--panda-browser", "--no-border" }, form =>
            {
                Assert.Equal("TelnoTro (beta version)", form.Text);
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                // Invoke runs Close on the thread that owns the form.
                form.Invoke((Action)form.Close);
            });
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void BrowserProcessLogsTheLoadErrorAndStoresCookies()
        {
            string root = Harness.NewProfileRoot();
            string profile = Path.Combine(root, "TelnoTro");
            // The start URL points to a local port that is expected to refuse the connection, so
            // the load fails.
            using (Process browser = Harness.StartProgram(root, "http://127.0.0.1:1/", "--panda-browser"))
            {
                try
                {
                    string log = Path.Combine(profile, "panda-messages.log");
                    // Waits up to 30000 ms for the log to name the home URL in quotes.
                    Harness.WaitUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("'http://kids-portal.example/'"), 30000);
                    Assert.True(File.Exists(Path.Combine(profile, "cache", "cookies")));
                }
                finally
                {
                    // Killing the process in finally keeps it from outliving a failed assertion.
                    browser.Kill();
                }
            }
        }
    }
}
