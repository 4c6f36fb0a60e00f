/*
 * Runs an action on a background task, then runs a UI action and a cleanup on the dispatcher.
 * Faults along the way are routed to ReportException. Each Start cancels the previous token first,
 * so continuations from an older run skip their UI action and cleanup. Cancel runs the cleanup at
 * once and then cancels.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Torvoza.Galtenix.MVVM.Multithreading
{
	public class TaskController
	{
		private readonly Dispatcher dispatcherContext;
		private readonly Action cleanUp;
		private readonly TaskScheduler scheduler;
		/// <summary>
		/// Replaced on every Start. Only the newest run's token is still uncancelled.
		/// </summary>
		private CancellationTokenSource canceller;

		public TaskController(Action cleanUp, Dispatcher dispatcherContext, TaskScheduler scheduler)
		{
			this.dispatcherContext = dispatcherContext;
			this.cleanUp = cleanUp;
			this.canceller = new CancellationTokenSource();
			this.scheduler = scheduler;
		}

		public TaskController(Action cleanUp, Dispatcher dispatcherContext) : this(cleanUp, dispatcherContext, null)
		{
		}

		public void Start(Action action, Action uiAction)
		{
			// Marks any earlier run as superseded before the new token is created.
			this.canceller.Cancel();
			this.canceller = new CancellationTokenSource();
			var token = this.canceller.Token;

			var task = this.CreateTask(action);

			// Each OnlyOnFaulted step is cancelled when there is no fault, but the next step has
			// default options and runs anyway. So the UI action and cleanup run after success or
			// after a reported fault, unless the token was cancelled.
			task.ContinueWith(t => { t.ReportException(dispatcherContext); }, TaskContinuationOptions.OnlyOnFaulted)
				.ContinueWith(t => dispatcherContext.Invoke(() => { if (!token.IsCancellationRequested) uiAction(); }))
				.ContinueWith(t => { t.ReportException(dispatcherContext); }, TaskContinuationOptions.OnlyOnFaulted)
				.ContinueWith(t => dispatcherContext.Invoke(() => { if (!token.IsCancellationRequested) cleanUp(); }));
		}

		public void Cancel()
		{
			// Cleanup runs synchronously on the dispatcher before the token is cancelled. Pending
			// continuations then see the cancellation and skip their own cleanup.
			this.dispatcherContext.Invoke(this.cleanUp);
			this.canceller.Cancel();
		}

		private Task CreateTask(Action action)
		{
			// A null scheduler uses the overload without one, which runs on the factory's default
			// scheduler.
			if (scheduler != null)
				return Task.Factory.StartNew(action, canceller.Token, TaskCreationOptions.None, scheduler);
			return Task.Factory.StartNew(action, canceller.Token);
		}
	}
}
