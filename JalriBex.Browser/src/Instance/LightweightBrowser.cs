/*
 * Runs CEF without a window through a chain of steps. It reads the remember-me cookie for the home
 * URL, has it checked, requests a PIN with it, then writes a child cookie built from that PIN and
 * waits for the flush. Each step's asynchronous callbacks store the next step in NextAction and
 * signal ewh, and Main's loop waits on that signal to run whatever step is pending. A Failure step
 * or too long a silence becomes an exception that Main logs before shutting CEF down.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xilium.CefGlue;
using JalriBex.Browser.CefUtilities;
using JalriBex.Consts;

namespace JalriBex.Browser.Instance {
	internal class LightweightBrowser : Chromium, IMainProgram {
		/// <summary>
		/// Each tick is one 100 ms wait, and tick counts consecutive waits with no signal. So 20
		/// ticks give the cookie read about 2 seconds, and 50 ticks give any step about 5 seconds.
		/// </summary>
		private const int WAIT_INTERVAL = 100; // millisec
		private const int TICK_LIMIT = 50;
		private const int TICK_READ_COOKIE = 20;
		
		private string errorMsg = "";
		private EventWaitHandle ewh;
		
		private AsyncAction NextAction;
		private int browserExitCode;
		private string authCookie;
		private string pinCode;
		
		public int Main(CommandLine cmdLine) {
			this.browserExitCode = (int)ExitCode.REQUEST_CHILD_MODE;
			CefSettings settings;
			Initialization(out settings);
			Logger.Instance.Run(GeneralHandler.appProfile() + @"\panda-messages.log");
			// If the runtime cannot load, the method returns before Initialize, so the finally
			// that calls Shutdown is never entered.
			try {
				CefRuntime.Load();
			} catch (Exception ex) {
				Program.lastError = ex.Message;
				return (int)ExitCode.TROUBLE;
			}
			var mainArgs = new CefMainArgs(cmdLine.ToCmdKeys(true));
			CefRuntime.Initialize(mainArgs, settings, null, IntPtr.Zero);
			if (!settings.MultiThreadedMessageLoop) {
				Application.Idle += (sender, e) => CefRuntime.DoMessageLoopWork();
			}

			try {
				// The handle starts signaled, so the first WaitOne returns at once and runs
				// ReadAuthCookie. Because it auto-resets, each Set releases one wait.
				ewh = new EventWaitHandle(true, EventResetMode.AutoReset);
				NextAction = new ReadAuthCookie(this);
				int tick = 0;
				do {
					// A Failure step only records errorMsg. It is thrown here on the next pass,
					// and the catch ends the loop.
					if (errorMsg.Length > 0) {
						throw new Exception(errorMsg);
					}
					tick ++;
					if(ewh.WaitOne(WAIT_INTERVAL)) {
						tick = 0;
						if(NextAction == null) {
							break;
						}
						NextAction.doAction();
					} else if(tick >= TICK_READ_COOKIE && NextAction is ReadAuthCookie) {
						NextAction = new Failure(this, "Waiting tick's limit is reached");
						ewh.Set();
					}
				} while(tick < TICK_LIMIT);
				if(tick >= TICK_LIMIT) {
					throw new Exception("Tick's limit is reached");
				}
			} catch (Exception ex) {
				Logger.Instance.Error(ex.Message);
				// Success leaves REQUEST_CHILD_MODE as the result, and a caught error turns it
				// into TROUBLE.
				if(this.browserExitCode == (int)ExitCode.REQUEST_CHILD_MODE) {
					this.browserExitCode = (int)ExitCode.TROUBLE;
				}
			} finally {
				CefRuntime.Shutdown();
			}
			return this.browserExitCode;
		}
		
		private abstract class AsyncAction {
			protected LightweightBrowser outer;
			public abstract void doAction();
			public AsyncAction(LightweightBrowser outer) {
				this.outer = outer;
			}
			protected void errorHandler(string msg) {
				this.outer.NextAction = new Failure(this.outer, msg);
				// The signal wakes the loop so it runs the Failure step instead of this step again.
				this.outer.ewh.Set();
			}
		}
		
		private class ReadAuthCookie: AsyncAction {
			public ReadAuthCookie(LightweightBrowser outer): base(outer) {
			}
			public override void doAction() {
				// A false return means the visit could not start. A missing cookie instead leaves
				// the callback uncalled and is caught by the tick check in Main.
				if(!ProgramCookies.ReadCookie(Misc.HOME_URL, HttpHeaders.COOKIE_REMEMBEME, authCookieExists)) {
					this.outer.NextAction = new Failure(this.outer, "Authenticated cookie is not accessible");
					this.outer.ewh.Set();
				}
			}
			private void authCookieExists(string cookieValue) {
				this.outer.authCookie = cookieValue;
				this.outer.NextAction = new CheckAuthCookie(this.outer);
				this.outer.ewh.Set();
			}
		}
		
		private class CheckAuthCookie: AsyncAction {
			public CheckAuthCookie(LightweightBrowser outer): base(outer) {
			}
			public override void doAction() {
				TaskAuthorizeCookie.ExecuteTask(this.outer.authCookie, authCookieValid, authCookieInvalid, errorHandler);
			}
			private void authCookieValid() {
				this.outer.NextAction = new GetPINCode(this.outer);
				this.outer.ewh.Set();
			}
			private void authCookieInvalid() {
				this.outer.NextAction = new Failure(this.outer, "Invalid authenticated cookie");
				this.outer.ewh.Set();
			}
		}
		
		private class GetPINCode: AsyncAction {
			public GetPINCode(LightweightBrowser outer): base(outer) {
			}
			public override void doAction() {
				TaskRequestChildCookie.ExecuteTask(this.outer.authCookie, processPIN, errorHandler);
			}
			private void processPIN(string pinCode) {
				this.outer.pinCode = pinCode;
				this.outer.NextAction = new CreateChildCookie(this.outer);
				this.outer.ewh.Set();
			}
		}
		
		private class CreateChildCookie : AsyncAction {
			private CefCompletionCallback afterFlush;
			public CreateChildCookie(LightweightBrowser outer): base(outer) {
				this.afterFlush = new AfterFlush(this.outer);
			}
			public override void doAction() {
				TaskWriteCookie.ExecuteTask(Misc.HOME_URL, GeneralHandler.FillDefaults(HttpHeaders.COOKIE_CHILD, this.outer.pinCode), null, this.afterFlush);
			}
			class AfterFlush: CefCompletionCallback {
				private LightweightBrowser outer;
				public AfterFlush(LightweightBrowser outer) {
					this.outer = outer;
				}
				protected override void OnComplete() {
					// A null step makes Main break out of its loop on the next signal, which is
					// its only non-exception exit.
					this.outer.NextAction = null;
					this.outer.ewh.Set();
				}
			}
		}
		
		private class Failure : AsyncAction {
			string msg = "Some error occured";
			public Failure(LightweightBrowser outer): base(outer) {
			}
			public Failure(LightweightBrowser outer, string message): base(outer) {
				this.msg = message;
			}
			public override void doAction() {
				this.outer.errorMsg = msg;
			}
		}
	}
}
