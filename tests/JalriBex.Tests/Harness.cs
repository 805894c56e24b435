using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JalriBex.Browser.Forms;
using JalriBex.Browser.CefUtilities;
using JalriBex.Consts;
using Xilium.CefGlue;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalriBex.Tests
{
    /// <summary>
    /// Runs the program as it runs itself: in this process on an STA thread (so a test can drive
    /// the window), or as its own process under mono. Each run gets a fresh profile folder.
    /// </summary>
    static class Harness
    {
        /// <summary>
        /// The stand-in reads the user's link clicks from standard input; here they come from Click.
        /// </summary>
        private static readonly BlockingCollection<string> clicks = new BlockingCollection<string>();

        private class ClickReader : TextReader
        {
            public override string ReadLine()
            {
                return clicks.Take();
            }
        }

        static Harness()
        {
            Console.SetIn(new ClickReader());
        }

        public static void Click(string url)
        {
            clicks.Add(url);
        }

        public static string NewProfileRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "jalribex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        /// <summary>
        /// Points this process's local application data (and so GeneralHandler.appProfile) at a
        /// new folder.
        /// </summary>
        public static string UseNewProfile()
        {
            string root = NewProfileRoot();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            return Path.Combine(root, "TelnoTro");
        }

        public static T WaitFor<T>(Func<T> probe, int timeoutMs = 15000) where T : class
        {
            Stopwatch watch = Stopwatch.StartNew();
            T result;
            while ((result = probe()) == null)
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "Timed out waiting");
                Thread.Sleep(50);
            }
            return result;
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            WaitFor(() => condition() ? "" : null, timeoutMs);
        }

        /// <summary>
        /// The one thread that runs every window of this process, as the program's main thread
        /// does: Mono sends Application.Exit from other threads to it.
        /// </summary>
        private static readonly BlockingCollection<Action> windowWork = new BlockingCollection<Action>();
        private static readonly Thread windowThread = startWindowThread();

        private static Thread startWindowThread()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action work in windowWork.GetConsumingEnumerable())
                    work();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Browser.Main on the window thread; drive gets the open window and must end the run.
        /// </summary>
        public static int RunBrowser(string[] args, Action<MainForm> drive)
        {
            int exitCode = int.MinValue;
            ManualResetEvent ended = new ManualResetEvent(false);
            windowWork.Add(() =>
            {
                try
                {
                    exitCode = new JalriBex.Browser.Instance.Browser().Main(new JalriBex.Browser.CommandLine(args));
                }
                finally
                {
                    // Mono posts the quit of an Application.Exit called on another thread to this
                    // thread; one that comes after the window has closed would end the next run.
                    Application.DoEvents();
                    ended.Set();
                }
            });
            MainForm form = WaitFor(() => Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.IsHandleCreated));
            bool endedByItself = false;
            try
            {
                drive(form);
                endedByItself = ended.WaitOne(20000);
            }
            finally
            {
                if (!endedByItself)
                {
                    // Dialogs first, so that the window can close and the next run can start.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                        open.BeginInvoke((Action)open.Close);
                    ended.WaitOne(20000);
                }
            }
            Assert.True(endedByItself, "The browser did not end");
            return exitCode;
        }

        /// <summary>
        /// Runs a private member of the window on its thread, as the user's click would.
        /// </summary>
        public static object OnWindow(Form form, string method, params object[] args)
        {
            MethodInfo info = form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return form.Invoke((Func<object>)(() => info.Invoke(form, args)));
        }

        public static T OnWindow<T>(Form form, Func<T> read)
        {
            return (T)form.Invoke(read);
        }

        /// <summary>
        /// The value of a cookie for the URL in the profile's cookie store, or null.
        /// </summary>
        public static string StoredCookie(string url, string name)
        {
            CefRuntime.Initialize(new CefMainArgs(new string[0]), new CefSettings() { CachePath = JalriBex.Browser.Instance.Chromium.cacheDirectory() }, null, IntPtr.Zero);
            string value = null;
            ProgramCookies.ReadCookie(url, name, cookie => value = cookie);
            Thread.Sleep(300);
            CefRuntime.Shutdown();
            return value;
        }

        /// <summary>
        /// Writes cookies into the profile's store as the program does, as an earlier run left them.
        /// </summary>
        public static void StoreCookies(params string[] urlNameValues)
        {
            CefRuntime.Initialize(new CefMainArgs(new string[0]), new CefSettings() { CachePath = JalriBex.Browser.Instance.Chromium.cacheDirectory() }, null, IntPtr.Zero);
            Flushed flushed = new Flushed();
            for (int i = 0; i < urlNameValues.Length; i += 3)
                TaskWriteCookie.ExecuteTask(urlNameValues[i], urlNameValues[i + 1], urlNameValues[i + 2], null, i + 3 < urlNameValues.Length ? null : flushed);
            Assert.True(flushed.Done.WaitOne(5000));
            CefRuntime.Shutdown();
        }

        private class Flushed : CefCompletionCallback
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            protected override void OnComplete()
            {
                Done.Set();
            }
        }

        public static int Count(string text, string part)
        {
            return System.Text.RegularExpressions.Regex.Matches(text, System.Text.RegularExpressions.Regex.Escape(part)).Count;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// The program's own executable under mono, with the profile in profileRoot.
        /// </summary>
        public static Process StartProgram(string profileRoot, string proxy, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JalriBex.Browser.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["XDG_DATA_HOME"] = profileRoot;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["http_proxy"] = proxy;
            Process process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }
    }

    /// <summary>
    /// The home-site stand-in on a free port, set as this process's proxy, with the lines it
    /// printed for the requests it got.
    /// </summary>
    public sealed class HomeSite : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder requests = new StringBuilder();

        public HomeSite()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Proxy = "http://127.0.0.1:" + port;
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HomeSite.exe") + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (s, e) => { lock (requests) requests.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            WebRequest.DefaultWebProxy = new WebProxy(Proxy);
            Harness.WaitUntil(() =>
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
        }

        public string Proxy { get; private set; }

        public string Requests
        {
            get
            {
                lock (requests)
                    return requests.ToString();
            }
        }

        public void Dispose()
        {
            process.Kill();
        }
    }
}
