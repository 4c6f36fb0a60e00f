/*
 * Runs a background job on a BackgroundWorker and then a UI update, and publishes any failure on
 * the global messenger as an AsyncExceptionEvent. Starting a new job requests cancellation of the
 * previous one. A worker whose cancellation was requested by the time its action returns skips
 * both its UI update and its cleanup. The cleanup action runs after each UI update, and Cancel
 * also runs it through the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Frontend.Infrastructure.Notification;

namespace Frontend.Infrastructure.Multithreading {
	public sealed class TaskController {
		readonly Dispatcher dispatcherContext;
		readonly Action cleanUp;
		BackgroundWorker backgroundWorker;

		public TaskController(Action cleanUp, Dispatcher dispatcherContext) {
			this.dispatcherContext = dispatcherContext;
			this.cleanUp = cleanUp;
		}

		public void Start(Action action, Action uiAction) {
			DoStart(action, uiAction);
		}

		public void StartSTA(Action action, Action uiAction) {
			// The action is marshalled synchronously onto the dispatcher thread, so it runs there
			// while the worker thread waits; it is skipped once dispatcher shutdown has begun.
			DoStart(() => DispatchTask(action), uiAction);
		}

		public void Cancel() {
			DispatchTask(cleanUp);
			backgroundWorker?.CancelAsync();
		}

		void DispatchTask(Action action) {
			if(!this.dispatcherContext.HasShutdownStarted) {
				this.dispatcherContext.Invoke(action);
			}
		}

		void DoStart(Action backgroundTask, Action guiUpdaterTask) {
			// Cancellation is cooperative: the old worker's action keeps running and is only
			// marked cancelled when it finishes.
			backgroundWorker?.CancelAsync();
			backgroundWorker = new BackgroundWorker {
				WorkerSupportsCancellation = true
			};
			this.backgroundWorker.DoWork += (sender, e) => OnDoWork(sender, e, backgroundTask);
			this.backgroundWorker.RunWorkerCompleted += (sender, e) => this.OnRunWorkerCompleted(e, guiUpdaterTask);
			this.backgroundWorker.RunWorkerAsync();
		}

		void ReportException(Exception exception) {
			Messenger.GlobalMessenger.Publish(new AsyncExceptionEvent {
				Exception = exception
			});
		}

		void OnDoWork(object sender, DoWorkEventArgs workerEventArgs, Action backgroundWorker) {
			var worker = sender as BackgroundWorker;
			backgroundWorker();
			// This is checked only after the action returns; setting Cancel makes the completion
			// handler see Cancelled and skip the UI step.
			if(worker.CancellationPending) {
				workerEventArgs.Cancel = true;
			}
		}

		void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e, Action guiUpdater) {
			// An exception from the background action arrives here; it is reported, and cleanup is
			// not run.
			if(e.Error != null) {
				ReportException(e.Error);
				return;
			}

			if(!e.Cancelled && !this.dispatcherContext.HasShutdownStarted) {
				try {
					guiUpdater();
				} catch(Exception exception) {
					this.ReportException(exception);
				} finally {
					cleanUp();
				}
			}
		}

	}
}
