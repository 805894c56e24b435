using System;
using System.Threading;

namespace JalriBex.Browser {
	public static class SyncContextExtensions {
		/// <summary>
		/// Runs the action on the context after the delay, once.
		/// </summary>
		public static void Post(this SynchronizationContext context, TimeSpan delay, Action action) {
			// The timer starts only once it is assigned, so the lambda can dispose its own timer.
			Timer timer = null;
			timer = new Timer(state => {
			                                	timer.Dispose();
			                                	// The infinite period turns off repeating. The
			                                	// action runs on the context's thread, not on the
			                                	// timer thread.
			                                	context.Post(state2 => action(), null);
			                                }, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
			timer.Change(delay, Timeout.InfiniteTimeSpan);
		}
	}
}
