/*
 * A single shared logger. Error writes nothing until Run has set the file, and after that each
 * call appends one time-stamped line under a lock.
 */
using System;
using System.IO;

namespace JalriBex.Browser
{
    class Logger
    {
        private static readonly Logger instance = new Logger();
        private readonly object sync = new object();
        private string logFile;

        public static Logger Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Starts writing to the file; the path may be built with backslashes.
        /// </summary>
        public void Run(string path)
        {
            // The path must contain a slash or backslash; with none, LastIndexOfAny gives -1 and
            // Substring throws. For example, "C:\p\panda-messages.log" creates "C:\p".
            Directory.CreateDirectory(path.Substring(0, path.LastIndexOfAny(new char[] { '\\', '/' })));
            logFile = path;
        }

        public void Error(string message)
        {
            lock (sync)
            {
                // Messages logged before Run are silently dropped.
                if (logFile != null)
                    File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }
    }
}
