/*
 * Sets up a second Windows desktop, switches the screen to it, starts a child process on it, and
 * later polls that process and switches back. CreatePandaDesktop comes first, since it records the
 * calling thread's desktop that DisposePandaDesktop returns to. CreateProcess stores one process
 * handle in static state that BrowserExists, BrowserExitCode and ResetBrowser read. Errors come
 * back as ExitCode values or false rather than exceptions.
 */
using System;
using System.Runtime.InteropServices;
using JalriBex.Consts;

namespace JalriBex.Browser.WinAPI {
	internal sealed class PandaDesktop {
		/// <summary>
		/// GetExitCodeProcess reports 259 for a process that has not ended. Callers compare
		/// BrowserExitCode's value against this before treating it as a real exit code.
		/// </summary>
		public const int STILL_ACTIVE = 259;

		private const int DESKTOP_CREATEMENU = 0x0004;
		private const int DESKTOP_CREATEWINDOW = 0x0002;
		private const int DESKTOP_ENUMERATE = 0x0040;
		private const int DESKTOP_HOOKCONTROL = 0x0008;
		private const int DESKTOP_JOURNALRECORD = 0x0010;
		private const int DESKTOP_JOURNALPLAYBACK = 0x0020;
		private const int DESKTOP_READOBJECTS = 0x0001;
		private const int DESKTOP_SWITCHDESKTOP = 0x0100;
		private const int DESKTOP_WRITEOBJECTS = 0x0080;

		private const int NORMAL_PRIORITY_CLASS = 0x0020;

		/// <summary>
		/// Combines every DESKTOP_ right declared above except DESKTOP_CREATEMENU. The same mask is
		/// used both to create and to reopen the desktop.
		/// </summary>
		private const uint AccessRights = DESKTOP_READOBJECTS | DESKTOP_CREATEWINDOW |
		DESKTOP_HOOKCONTROL | DESKTOP_JOURNALRECORD | DESKTOP_JOURNALPLAYBACK |
		DESKTOP_ENUMERATE | DESKTOP_WRITEOBJECTS | DESKTOP_SWITCHDESKTOP;

		private static string desktopName = "JalriBex";

		private static IntPtr initialDesktopHandle;
		private static IntPtr desktopHandle;
		private static IntPtr browserHandle;

		[StructLayout(LayoutKind.Sequential)]
		private struct PROCESS_INFORMATION {
			public IntPtr hProcess;
			public IntPtr hThread;
			public Int32 dwProcessId;
			public Int32 dwThreadId;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct STARTUPINFO {
			public Int32 cb;
			public String lpReserved;
			public String lpDesktop;
			public String lpTitle;
			public Int32 dwX;
			public Int32 dwY;
			public Int32 dwXSize;
			public Int32 dwYSize;
			public Int32 dwXCountChars;
			public Int32 dwYCountChars;
			public Int32 dwFillAttribute;
			public Int32 dwFlags;
			public Int16 wShowWindow;
			public Int16 cbReserved2;
			public IntPtr lpReserved2;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr CreateDesktop(String lpszDesktop, IntPtr lpszDevice, IntPtr pDevmode, int dwFlags, uint dwDesiredAccess, IntPtr lpsa);

		[DllImport("user32.dll")]
		private static extern Boolean CloseDesktop(IntPtr hDesktop);

		[DllImport("user32.dll")]
		private static extern IntPtr OpenDesktop(String lpszDesktop, UInt32 dwFlags, Boolean fInherit, UInt32 dwDesiredAccess);

		[DllImport("user32.dll")]
		private static extern bool SwitchDesktop(IntPtr hDesktop);

		[DllImport("user32.dll")]
		private static extern IntPtr GetThreadDesktop(int dwThreadId);

		[DllImport("user32.dll")]
		private static extern bool SetThreadDesktop(IntPtr hDesktop);

		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();

		[DllImport("kernel32.dll")]
		private static extern Boolean CreateProcess(
		  String lpApplicationName,
		  String lpCommandLine,
		  IntPtr lpProcessAttributes,
		  IntPtr lpThreadAttributes,
		  Boolean bInheritHandles,
		  Int32 dwCreationFlags,
		  IntPtr lpEnvironment,
		  String lpCurrentDirectory,
		  ref STARTUPINFO lpStartupInfo,
		  ref PROCESS_INFORMATION lpProcessInformation
		);

		[DllImport("kernel32.dll")]
		private static extern bool GetExitCodeProcess(IntPtr hProcess, out IntPtr lpExitCode);

		[DllImport("kernel32.dll")]
		private static extern bool CloseHandle(IntPtr hObject);

		public static int CreatePandaDesktop() {
			initialDesktopHandle = GetThreadDesktop(GetCurrentThreadId());
			if (initialDesktopHandle == IntPtr.Zero) {
				return (int)ExitCode.FAILURE_NO_INIT_DESKTOP;
			}

			desktopHandle = CreateDesktop(desktopName, IntPtr.Zero, IntPtr.Zero, 0, AccessRights, IntPtr.Zero);
			if (desktopHandle == IntPtr.Zero) {
				return (int)ExitCode.FAILURE_DESKTOP_CREATION;
			}

			// Opening the new desktop by name confirms it can be reached with these rights. Only
			// this check handle is closed, while desktopHandle stays open for switching and
			// disposal.
			IntPtr hkd = OpenDesktop(desktopName, 0, true, AccessRights);
			if (hkd == IntPtr.Zero) {
				CloseDesktop(desktopHandle);
				desktopHandle = IntPtr.Zero;
				return (int)ExitCode.FAILURE_DESKTOP_OPENING;
			}
			CloseDesktop(hkd);

			if (!SwitchDesktop(desktopHandle)) {
				CloseDesktop(desktopHandle);
				desktopHandle = IntPtr.Zero;
				return (int)ExitCode.FAILURE_DESKTOP_SWITCHING;
			}
			return (int)ExitCode.OK;
		}

		public static bool CreateProcess(string fullFileName, string cmdLine, bool usePandaDesktop) {
			STARTUPINFO si = new STARTUPINFO();
			// cb must hold the struct's marshaled size for the call to accept it.
			si.cb = Marshal.SizeOf(si);
			if (usePandaDesktop) {
				// With no desktop name the child starts on the caller's desktop; with one, it
				// starts on the created desktop.
				si.lpDesktop = desktopName;
			}
			PROCESS_INFORMATION pi = new PROCESS_INFORMATION();
			// The quoted program path comes before cmdLine, so the child parses it as argument
			// zero even when the path contains spaces.
			bool isCreated = CreateProcess(fullFileName, "\"" + fullFileName + "\" " + cmdLine, IntPtr.Zero, IntPtr.Zero, true, NORMAL_PRIORITY_CLASS, IntPtr.Zero, null, ref si, ref pi);
			browserHandle = (isCreated) ? pi.hProcess : IntPtr.Zero;
			// Only the process handle is kept, and the thread handle is closed at once. A failed
			// start clears browserHandle, so BrowserExists turns false.
			if (isCreated)
				CloseHandle(pi.hThread);
			return isCreated;
		}

		public static bool BrowserExists() {
			return browserHandle != IntPtr.Zero;
		}

		public static void ResetBrowser() {
			// Releases and clears the process handle, so BrowserExists reports false until the
			// next CreateProcess.
			CloseHandle(browserHandle);
			browserHandle = IntPtr.Zero;
		}

		public static bool BrowserExitCode(out int exitCode) {
			IntPtr _exitCode;
			bool result = GetExitCodeProcess(browserHandle, out _exitCode);
			exitCode = _exitCode.ToInt32();
			return result;
		}

		public static void DisposePandaDesktop() {
			// If CreatePandaDesktop failed at its first step, there is nothing to undo. Otherwise
			// the screen returns to the recorded desktop before the created one is closed.
			if (initialDesktopHandle == IntPtr.Zero) {
				return;
			}
			SwitchDesktop(initialDesktopHandle);
			CloseDesktop(desktopHandle);
		}

	}
}
