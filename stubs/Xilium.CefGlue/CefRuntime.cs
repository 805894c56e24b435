// Stand-in for Xilium.CefGlue/CEF runtime: no engine is loaded; two background threads (UI and IO)
// run queued work items the way CEF's multi-threaded message loop would.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xilium.CefGlue
{
    public enum CefLogSeverity
    {
        Default,
        Verbose,
        Info,
        Warning,
        Error,
        Disable
    }

    public enum CefThreadId
    {
        UI,
        IO
    }

    public sealed class CefSettings
    {
        public bool MultiThreadedMessageLoop { get; set; }
        public bool SingleProcess { get; set; }
        public string UserAgent { get; set; }
        public bool NoSandbox { get; set; }
        public CefLogSeverity LogSeverity { get; set; }
        public string LogFile { get; set; }
        public string ResourcesDirPath { get; set; }
        public string LocalesDirPath { get; set; }
        public string CachePath { get; set; }
    }

    public sealed class CefMainArgs
    {
        public CefMainArgs(string[] args)
        {
        }
    }

    public abstract class CefTask
    {
        protected abstract void Execute();

        internal void RunExecute()
        {
            Execute();
        }
    }

    public abstract class CefApp
    {
        protected virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }

        internal CefRenderProcessHandler RunGetRenderProcessHandler()
        {
            return GetRenderProcessHandler();
        }
    }

    public struct CefUrlParts
    {
        public string Host { get; set; }
        public string Path { get; set; }
    }

    public static class CefRuntime
    {
        private static readonly object sync = new object();
        private static WorkThread uiThread;
        private static WorkThread ioThread;

        internal static CefSettings Settings { get; private set; }
        internal static CefRenderProcessHandler RenderProcessHandler { get; private set; }

        /// <summary>
        /// Loads nothing here; Xilium.CefGlue's Load finds the native CEF library and checks its
        /// version.
        /// </summary>
        public static void Load()
        {
        }

        public static int ExecuteProcess(CefMainArgs args, CefApp application, IntPtr windowsSandboxInfo)
        {
            return -1;
        }

        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp application, IntPtr windowsSandboxInfo)
        {
            Shutdown();
            lock (sync)
            {
                Settings = settings ?? new CefSettings();
                RenderProcessHandler = application == null ? null : application.RunGetRenderProcessHandler();
                CookieStore.Load(Settings.CachePath);
                uiThread = new WorkThread("CEF UI");
                ioThread = new WorkThread("CEF IO");
            }
        }

        public static void Shutdown()
        {
            WorkThread ui, io;
            lock (sync)
            {
                ui = uiThread;
                io = ioThread;
            }
            // UI first: what it still runs may queue work on the IO thread.
            if (ui != null)
                ui.Stop();
            if (io != null)
                io.Stop();
            lock (sync)
            {
                if (uiThread == ui)
                    uiThread = null;
                if (ioThread == io)
                    ioThread = null;
            }
        }

        public static bool PostTask(CefThreadId threadId, CefTask task)
        {
            return Post(threadId, task.RunExecute);
        }

        /// <summary>
        /// Does nothing here, since posted work runs on the WorkThreads at once, while in CEF this
        /// call runs one pass of the browser message loop.
        /// </summary>
        public static void DoMessageLoopWork()
        {
        }

        /// <summary>
        /// Fills only Host and Path, through System.Uri, while CEF's parser also fills the scheme,
        /// port, query and the other parts.
        /// </summary>
        public static bool ParseUrl(string url, out CefUrlParts parts)
        {
            parts = new CefUrlParts();
            Uri uri;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                return false;
            parts.Host = uri.Host;
            parts.Path = uri.AbsolutePath;
            return true;
        }

        internal static bool Post(CefThreadId threadId, Action action)
        {
            WorkThread thread;
            lock (sync)
            {
                thread = threadId == CefThreadId.UI ? uiThread : ioThread;
            }
            return thread != null && thread.Post(action);
        }
    }

    // One stand-in CEF thread: a background thread running a queue of work items in order.
    internal sealed class WorkThread
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly Thread thread;
        private bool stopping;

        public WorkThread(string name)
        {
            thread = new Thread(Run) { IsBackground = true, Name = name };
            thread.Start();
        }

        public bool Post(Action action)
        {
            lock (queue)
            {
                if (stopping)
                    return false;
                queue.Enqueue(action);
                Monitor.Pulse(queue);
                return true;
            }
        }

        public void Stop()
        {
            lock (queue)
            {
                stopping = true;
                Monitor.Pulse(queue);
            }
            if (Thread.CurrentThread != thread)
                thread.Join();
        }

        private void Run()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopping)
                        Monitor.Wait(queue);
                    if (queue.Count == 0)
                        return;
                    action = queue.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("[CefGlue stand-in] " + ex);
                }
            }
        }
    }
}
