using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JalriBex.Browser.Forms;
using Xunit;

namespace JalriBex.Tests
{
    /// <summary>
    /// Runs the program as it runs itself: in this process on an STA thread (so a test can drive
    /// the window), or as its own process under mono. Each run gets a fresh profile folder.
    /// </summary>
    static class Harness
    {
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
        /// Browser.Main on its own STA thread; drive gets the open window and must end the run.
        /// </summary>
        public static int RunBrowser(string[] args, Action<MainForm> drive)
        {
            int exitCode = int.MinValue;
            Thread thread = new Thread(() => exitCode = new JalriBex.Browser.Instance.Browser().Main(new JalriBex.Browser.CommandLine(args)));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            MainForm form = WaitFor(() => Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.IsHandleCreated));
            drive(form);
            Assert.True(thread.Join(20000), "The browser did not end");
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
            info.EnvironmentVariables["http_proxy"] = proxy ?? "";
            Process process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }
    }
}
