/*
 * Runs the browser in this process through Harness.RunBrowser, and once as its own process through
 * the launcher, against the HomeSite fixture, which serves every page as this process's proxy and
 * logs a line for each request. Each test drives the window's private handlers and link clicks
 * from the test thread, then checks exit codes, the logged requests, the stored PIN and the
 * cookies in the profile's store. Every test but the launcher test starts on a fresh profile, and
 * several first run SignIn so the next run finds what a parent-mode run left. All tests share one
 * HomeSite, so its log only grows, and tests count lines or read only what was added after a
 * marker.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalriBex.Browser;
using JalriBex.Browser.Forms;
using JalriBex.Browser.Instance;
using JalriBex.Consts;
using Xunit;
using LocalStorage = JalriBex.Browser.LocalStorage;

namespace JalriBex.Tests
{
    /// <summary>
    /// The browser with the home site, the mode switch both ways, the check
    /// browser and the launcher.
    /// </summary>
    [Collection("Program")]
    public class HomeSiteTests : IClassFixture<HomeSite>
    {
        /// <summary>
        /// One instance serves every test of the class, so Requests also holds the lines of earlier
        /// tests.
        /// </summary>
        private readonly HomeSite site;

        public HomeSiteTests(HomeSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Polls titleLabel on the window thread until it reads the whitelist title, failing after
        /// WaitUntil's default 15 seconds; the tests wait for this before driving the window.
        /// </summary>
        private static void WaitForWhiteList(MainForm form)
        {
            Label title = Harness.Field<Label>(form, "titleLabel");
            Harness.WaitUntil(() => Harness.OnWindow(form, () => title.Text) == "Kids' whitelist");
        }

        /// <summary>
        /// A parent-mode run, with no --child-mode switch, that is closed as soon as the whitelist
        /// title shows.
        /// </summary>
        private static void SignIn()
        {
            Harness.RunBrowser(new[] { "--panda-browser" }, form =>
            {
                WaitForWhiteList(form);
                form.Invoke((Action)form.Close);
            });
        }

        [Fact]
        public void ParentModeSignsInAndTheModeButtonAsksForChildMode()
        {
            // A fresh profile, so the PIN, cookies and log of earlier tests cannot leak into this
            // one.
            Harness.UseNewProfile();
            int exitCode = Harness.RunBrowser(new[] { "--panda-browser" }, form =>
            {
                WaitForWhiteList(form);
                Assert.Equal("TelnoTro (beta version) - JalriBex home /en/home", Harness.OnWindow(form, () => form.Text));
                Assert.True(Harness.OnWindow(form, () => Harness.Field<PictureBox>(form, "picBox_MODE").Enabled));
                // The click ends the run by itself; RunBrowser waits up to 20 seconds for that,
                // and the test expects exit code 1.
                Harness.OnWindow(form, "btChangeMode_Click", null, EventArgs.Empty);
            });

            Assert.Equal(1, exitCode);
            Assert.Contains("GET http://kids-portal.example/en/home client=standalone", site.Requests);
            Assert.Contains("GET http://kids-portal.example/toggle-view-mode client=standalone", site.Requests);
            // Read after the run has ended: four digits, equal to the X-Is-Child cookie the run
            // stored for the home URL.
            string pin = LocalStorage.ReadData("PINCode");
            Assert.Matches(@"^\d{4}$", pin);
            Assert.Equal(pin, Harness.StoredCookie(Misc.HOME_URL, "X-Is-Child"));
        }

        [Fact]
        public void ParentModeLoadsEveryClickedUrlAndBackAndHomeNavigate()
        {
            Harness.UseNewProfile();
            Harness.RunBrowser(new[] { "--panda-browser" }, form =>
            {
                WaitForWhiteList(form);
                // The site's log is shared, so loads are counted before and after each step rather
                // than checked absolutely.
                int homeLoads = Harness.Count(site.Requests, "GET http://kids-portal.example/en/home");
                Harness.Click("http://games.example/play");
                Harness.Click("http://blocked.example/page");
                // Clicks are read in order, so a title ending with the second URL means both were
                // loaded, blocked.example included.
                Harness.WaitUntil(() => Harness.OnWindow(form, () => form.Text).EndsWith("blocked.example/page"));
                int gamesLoads = Harness.Count(site.Requests, "GET http://games.example/play");
                // Back from blocked.example/page must request games.example/play once more,
                // raising its count by one.
                Harness.OnWindow(form, "btnBack_Click", null, EventArgs.Empty);
                Harness.WaitUntil(() => Harness.Count(site.Requests, "GET http://games.example/play") == gamesLoads + 1);
                Harness.OnWindow(form, "btHome_Click", null, EventArgs.Empty);
                Harness.WaitUntil(() => Harness.Count(site.Requests, "GET http://kids-portal.example/en/home") == homeLoads + 1);
                form.Invoke((Action)form.Close);
            });
        }

        [Fact]
        public void ChildModeLetsOnlyTheWhiteListThroughAndTheRightPinAsksForParentMode()
        {
            Harness.UseNewProfile();
            // The child-mode run below needs the profile that a parent-mode run leaves; the PIN is
            // then set to a value the dialog can be given.
            SignIn();
            LocalStorage.SaveData("PINCode", "4321");
            int exitCode = Harness.RunBrowser(new[] { "--panda-browser", "--child-mode" }, form =>
            {
                WaitForWhiteList(form);
                // Pixel (9, 9) of image 3 of imgList_MODE is compared with the one in the shown
                // mode picture, so child mode must show that image.
                Color parents = Harness.OnWindow(form, () => ((Bitmap)Harness.Field<ImageList>(form, "imgList_MODE").Images[3]).GetPixel(9, 9));
                Color shown = Harness.OnWindow(form, () => ((Bitmap)Harness.Field<PictureBox>(form, "picBox_MODE").Image).GetPixel(9, 9));
                Assert.Equal(parents, shown);
                PictureBox alerter = Harness.Field<PictureBox>(form, "alerterBox");
                // Only the log text added after this length is checked below.
                int seen = site.Requests.Length;
                Harness.Click("http://blocked.example/page");
                Harness.WaitUntil(() => Harness.OnWindow(form, () => alerter.Visible));
                // The alerter must show for the blocked click and hide again within 3 seconds,
                // before the next clicks are made.
                Harness.WaitUntil(() => !Harness.OnWindow(form, () => alerter.Visible), 3000);
                Harness.Click("http://library.example/adults/");
                Harness.Click("http://www.school.example/lesson");
                Harness.Click("http://library.example/kids/book");
                Harness.Click("http://games.example/play");
                Label title = Harness.Field<Label>(form, "titleLabel");
                // Clicks are handled in order, so the last one's title means all four are done;
                // the log must then hold the school page and /kids/book but not /adults/, so the
                // whitelist looks at the path too.
                Harness.WaitUntil(() => Harness.OnWindow(form, () => title.Text) == "Games for kids");
                string requests = site.Requests.Substring(seen);
                Assert.Contains("GET http://www.school.example/lesson", requests);
                Assert.Contains("GET http://library.example/kids/book", requests);
                Assert.DoesNotContain("blocked.example", requests);
                Assert.DoesNotContain("library.example/adults", requests);

                PINForm pin = OpenPinDialog(form);
                // The text is set through the text box's own Invoke, on the thread that owns the
                // dialog.
                Harness.Field<TextBox>(pin, "txtBox_PIN").Invoke((Action)(() => Harness.Field<TextBox>(pin, "txtBox_PIN").Text = "0000"));
                Harness.OnWindow(pin, "btnOK_Click", null, EventArgs.Empty);
                Assert.True(Harness.OnWindow(pin, () => Harness.Field<Label>(pin, "labelWrong").Visible));
                // A wrong PIN only shows labelWrong; Escape must then close the dialog before it
                // is opened again.
                Harness.OnWindow(pin, "txtBox_PIN_KeyUp", null, new KeyEventArgs(Keys.Escape));
                Harness.WaitUntil(() => !Application.OpenForms.OfType<PINForm>().Any());

                pin = OpenPinDialog(form);
                Harness.Field<TextBox>(pin, "txtBox_PIN").Invoke((Action)(() => Harness.Field<TextBox>(pin, "txtBox_PIN").Text = "4321"));
                Harness.OnWindow(pin, "btnOK_Click", null, EventArgs.Empty);
            });

            // The right PIN ends the run with 2, while the parent-mode button above ends it with
            // 1.
            Assert.Equal(2, exitCode);
        }

        /// <summary>
        /// BeginInvoke lets this thread go on to look for the dialog while the handler runs on the
        /// window thread; an OverlayForm must be open along with it.
        /// </summary>
        private static PINForm OpenPinDialog(MainForm form)
        {
            form.BeginInvoke((Action)(() => Harness.OnWindow(form, "btChangeMode_Click", null, EventArgs.Empty)));
            PINForm pin = Harness.WaitFor(() => Application.OpenForms.OfType<PINForm>().FirstOrDefault(f => f.IsHandleCreated && f.Visible));
            Assert.True(Application.OpenForms.OfType<OverlayForm>().Any());
            return pin;
        }

        [Fact]
        public void ParentModeDeletesTheChildCookieAndRemoveAllCookiesEmptiesTheStore()
        {
            Harness.UseNewProfile();
            // Triples of URL, name and value, stored as an earlier run would have left them.
            Harness.StoreCookies(Misc.HOME_URL, "X-Is-Child", "1234", Misc.HOME_URL, "seen", "1");

            SignIn();
            Assert.Null(Harness.StoredCookie(Misc.HOME_URL, "X-Is-Child"));
            Assert.Equal("1", Harness.StoredCookie(Misc.HOME_URL, "seen"));
            // Kept to compare with the value after --remove-all-cookies, which must differ from
            // it.
            string signIn = Harness.StoredCookie(Misc.HOME_URL, "REMEMBERME");

            Harness.RunBrowser(new[] { "--panda-browser", "--remove-all-cookies" }, form =>
            {
                WaitForWhiteList(form);
                form.Invoke((Action)form.Close);
            });
            // --remove-all-cookies must drop unrelated cookies too.
            Assert.Null(Harness.StoredCookie(Misc.HOME_URL, "seen"));
            Assert.NotEqual(signIn, Harness.StoredCookie(Misc.HOME_URL, "REMEMBERME"));
        }

        [Fact]
        public void CheckBrowserWritesTheChildCookieAfterASignIn()
        {
            Harness.UseNewProfile();
            SignIn();

            // LightweightBrowser runs synchronously in this process and must exit with 1 and write
            // a four-digit X-Is-Child cookie.
            Assert.Equal(1, new LightweightBrowser().Main(new JalriBex.Browser.CommandLine(new[] { "--check-browser" })));
            Assert.Matches(@"^\d{4}$", Harness.StoredCookie(Misc.HOME_URL, "X-Is-Child"));
        }

        [Fact]
        public void CheckBrowserFailsWithoutASignInTheSiteIssued()
        {
            string profile = Harness.UseNewProfile();
            string log = Path.Combine(profile, "panda-messages.log");

            Assert.Equal(-1, new LightweightBrowser().Main(new JalriBex.Browser.CommandLine(new[] { "--check-browser" })));
            // With no sign-in cookie at all the check gives up after its waiting limit; the log
            // sits in the profile folder.
            Assert.Contains("Waiting tick's limit is reached", File.ReadAllText(log));

            Harness.StoreCookies(Misc.HOME_URL, "REMEMBERME", "forged");
            Assert.Equal(-1, new LightweightBrowser().Main(new JalriBex.Browser.CommandLine(new[] { "--check-browser" })));
            // The log still holds the first run's line, but this message differs from it, so the
            // check proves the second run rejected the forged cookie and wrote no child cookie.
            Assert.Contains("Invalid authenticated cookie", File.ReadAllText(log));
            Assert.Null(Harness.StoredCookie(Misc.HOME_URL, "X-Is-Child"));
        }

        [Fact]
        public void LauncherRunsTheBrowserWithItsSwitchesAndEndsWithItsExitCode()
        {
            // NewProfileRoot, not UseNewProfile: the profile reaches the launcher's process
            // through XDG_DATA_HOME in StartProgram.
            string root = Harness.NewProfileRoot();
            using (Process launcher = Harness.StartProgram(root, site.Proxy, "--no-border", "--remove-all-cookies", "--child-mode"))
            {
                // Finds the browser the launcher started by scanning /proc for a numeric PID,
                // other than the launcher's, whose environment contains the profile root; read
                // gives an empty string for processes that cannot be read or have gone.
                string browser = Harness.WaitFor(() => Directory.GetDirectories("/proc").Select(Path.GetFileName)
                    .FirstOrDefault(pid => pid.All(char.IsDigit) && pid != launcher.Id.ToString() && read("/proc/" + pid + "/environ").Contains(root)));
                // /proc/<pid>/cmdline holds the arguments separated by NUL characters.
                string[] args = read("/proc/" + browser + "/cmdline").Split('\0');
                Assert.Contains("--panda-browser", args);
                Assert.Contains("--child-mode", args);
                Assert.Contains("--no-border", args);
                Assert.Contains("--remove-all-cookies", args);

                Process.GetProcessById(int.Parse(browser)).Kill();
                Assert.True(launcher.WaitForExit(15000));
                // Process.Kill sends SIGKILL (signal 9) under mono on Linux, and the launcher must
                // end with 128 + 9 = 137.
                Assert.Equal(128 + 9, launcher.ExitCode);
                // Exactly one line in the log of this profile is expected.
                Assert.Single(File.ReadAllLines(Path.Combine(root, "TelnoTro", "panda-messages.log")));
            }
        }

        /// <summary>
        /// An empty string on any exception, so a process that exits mid-scan is skipped.
        /// </summary>
        private static string read(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
