/*
 * Can install a system-wide low-level keyboard hook that swallows keys which switch away or open
 * system UI, such as Alt+Tab, Ctrl+Esc, the Windows keys and F1 to F24. All other keys are passed
 * on. The same hook tracks F2 and F9 and exits the application's message loop once both are held
 * together. Init seeds those exit keys before installing or removing the hook.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace JalriBex.Browser.WinAPI {
	internal sealed class Shortcuts {
		private const int WH_KEYBOARD_LL = 13;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int LLKHF_ALTDOWN = 0x20;
		
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC callback, IntPtr hMod, uint dwThreadId);
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hook);
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr CallNextHookEx(IntPtr hook, int nCode, IntPtr wParam, IntPtr lParam);
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr GetModuleHandle(string moduleName);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern short GetAsyncKeyState(Keys vKey);
		
		private delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

		private static IntPtr ptrKeyboardHook;
		/// <summary>
		/// Holds the delegate given to SetWindowsHookEx, so the garbage collector cannot reclaim it
		/// while native code still calls it.
		/// </summary>
		private static HOOKPROC keyboardHookCallback;
		private static ExtendedKeyPressed extKeyPressed;
		/// <summary>
		/// Maps each exit key to whether it is currently held.
		/// </summary>
		private static readonly Dictionary<Keys, bool> exitKeys = new Dictionary<Keys, bool>();
		
		private struct KBDLLHOOKSTRUCT {
			public Keys vkCode;
			public int scanCode;
			public int flags;
			public int time;
			public IntPtr dwExtraInfo;
		}
		
		private struct ExtendedKeyPressed {
			public bool Ctrl;
			public bool Alt;
		}

		public static void Init(bool blockSpecialKeys) {
			exitKeys[Keys.F2] = false;
			exitKeys[Keys.F9] = false;

			if (blockSpecialKeys) {
				InstallHooks();
			} else {
				// With blocking off, any hook installed by an earlier Init call is removed.
				UninstallHooks();
			}
		}

		private static IntPtr ValidateKeyStroke(int nCode, IntPtr wParam, IntPtr lParam) {
			// A negative nCode is passed straight on without reading lParam, as the hook protocol
			// requires.
			if (nCode >= 0) {
				KBDLLHOOKSTRUCT hookStruct = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));

				if (exitKeys.ContainsKey(hookStruct.vkCode)) {
					if (wParam == (IntPtr)WM_KEYDOWN) {
						exitKeys[hookStruct.vkCode] = true;
					} else if (wParam == (IntPtr)WM_KEYUP) {
						exitKeys[hookStruct.vkCode] = false;
					}

					// This is a logical AND over all entries. Example: with F2 held and then F9
					// pressed, both are true and Application.Exit runs; releasing either key sets
					// its entry false again.
					bool doBreak = true;
					foreach (var item in exitKeys.Values) {
						doBreak = doBreak ? item : false;
					}

					if (doBreak) {
						Application.Exit();
					}
				}

				// This switch runs after the exit-key update, so F2 and F9 are still tracked even
				// though the F-key case below swallows them.
				switch (hookStruct.vkCode) {
					case Keys.ControlKey:
					case Keys.LControlKey:
					case Keys.RControlKey:
						{
							if (wParam == (IntPtr)WM_KEYDOWN) {
								extKeyPressed.Ctrl = true;
							} else if (wParam == (IntPtr)WM_KEYUP) {
								extKeyPressed.Ctrl = false;
							}
							break;
						}

					case Keys.Menu:
					case Keys.LMenu:
					case Keys.RMenu:
						{
							if (wParam == (IntPtr)WM_KEYDOWN) {
								extKeyPressed.Alt = true;
							} else if (wParam == (IntPtr)WM_KEYUP) {
								extKeyPressed.Alt = false;
							}
							break;
						}

					case Keys.Tab:
						{
							// This flag marks Alt held during the keystroke, so Alt+Tab is
							// swallowed while a plain Tab passes.
							if ((hookStruct.flags & LLKHF_ALTDOWN) == LLKHF_ALTDOWN) {
								return (IntPtr)1;
							}
							break;
						}

					case Keys.Escape:
						{
							// The Ctrl state comes from this hook's own key-down and key-up
							// tracking above.
							if (extKeyPressed.Ctrl)
								return (IntPtr)1;
							break;
						}

					case Keys.LWin:
					case Keys.RWin:
					case Keys.F1:
					case Keys.F2:
					case Keys.F3:
					case Keys.F4:
					case Keys.F5:
					case Keys.F6:
					case Keys.F7:
					case Keys.F8:
					case Keys.F9:
					case Keys.F10:
					case Keys.F11:
					case Keys.F12:
					case Keys.F13:
					case Keys.F14:
					case Keys.F15:
					case Keys.F16:
					case Keys.F17:
					case Keys.F18:
					case Keys.F19:
					case Keys.F20:
					case Keys.F21:
					case Keys.F22:
					case Keys.F23:
					case Keys.F24:
						// A nonzero return keeps the key from reaching any window or later hook.
						return (IntPtr)1;
						
					case Keys.Apps:
					case Keys.NumPad0:
					case Keys.NumPad1:
					case Keys.NumPad2:
					case Keys.NumPad3:
					case Keys.NumPad4:
					case Keys.NumPad5:
					case Keys.NumPad6:
					case Keys.NumPad7:
					case Keys.NumPad8:
					case Keys.NumPad9:
					case Keys.Multiply:
					case Keys.Add:
					case Keys.Separator:
					case Keys.Subtract:
					case Keys.Decimal:
					case Keys.Divide:
					break;
						
					case Keys.Sleep:
					break;
				}
			}
			// Any key not swallowed above continues down the hook chain unchanged.
			return CallNextHookEx(ptrKeyboardHook, nCode, wParam, lParam);
		}
		
		private static void InstallHooks() {
			ProcessModule currentModule = Process.GetCurrentProcess().MainModule;
			keyboardHookCallback = ValidateKeyStroke;
			ptrKeyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, keyboardHookCallback, GetModuleHandle(currentModule.ModuleName), 0);
		}
		
		private static void UninstallHooks() {
			if ( ptrKeyboardHook != IntPtr.Zero ) {
				UnhookWindowsHookEx(ptrKeyboardHook);
				ptrKeyboardHook = IntPtr.Zero;
			}
		}
	}
}
