namespace Frontend.WPF.Multithreading {
	using System;
	using System.Threading.Tasks;
	using System.Windows.Threading;

	/// <summary>
	/// Provides functions to start an async method when executed, ignoring subsequent calls until the first returns.
	/// </summary>
	public class AsyncHelper<TParam> where TParam : class {

		/// <summary>
		/// Occurs when the ready state of this class changes.
		/// </summary>
		public event Action Changed = () => { };

		/// <summary>
		/// The task to execute on a thread pool thread.
		/// </summary>
		private readonly Action<TParam> asyncTask;

		/// <summary>
		/// The task to execute on the dispatcher thread.
		/// </summary>
		private readonly Action uiTask;

		/// <summary>
		/// A reference to the dispatcher.
		/// </summary>
		private readonly Dispatcher dispatcher;

		/// <summary>
		/// Indicates whether the next async task is ready to be started.
		/// </summary>
		private bool ready;

		/// <summary>
		/// The next async task parameter.
		/// </summary>
		private TParam next;

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncHelper{TParam}"/> class.
		/// </summary>
		/// <param name="asyncTask">
		/// The task to execute on a thread pool thread.
		/// For example, this would run a query and store the result in a class wide result set.
		/// </param>
		/// <param name="uiTask">
		/// The task to execute on the dispatcher thread.
		/// For example, this would be the <see cref="System.Windows.Data.CollectionView.Refresh"/> method of the collection view.
		/// </param>
		/// <param name="dispatcher">The dispatcher used to synchronize the user interface with multiple threads.</param>
		public AsyncHelper(Action<TParam> asyncTask, Action uiTask, Dispatcher dispatcher) {
			// asyncTask runs on a thread-pool thread and must not touch UI objects; uiTask runs on
			// the stored dispatcher.
			this.asyncTask = asyncTask;
			this.uiTask = uiTask;
			// With a null dispatcher, the dispatcher of the constructing thread is used, so
			// construct on the UI thread.
			this.dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
			this.Ready = true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the next async task is ready to be started.
		/// </summary>
		/// <value>
		/// <c>true</c> if ready; otherwise, <c>false</c>.
		/// </value>
		public bool Ready {
			get {
				return this.ready;
			}
			set {
				// Changed is raised on the calling thread's dispatcher, not the stored one. It
				// runs on the UI thread only when the caller is already there.
				this.ready = value;
				Dispatcher.CurrentDispatcher.Invoke((Action)(() => this.Changed?.Invoke()));
			}
		}

		/// <summary>
		/// Creates a new task for the async task, continued by a task that runs the task for the dispatcher thread.
		/// </summary>
		public void Run(TParam param) {
			// A null parameter is ignored. This also ends the chain when DoDispatch calls Run with
			// no pending value.
			if (param == null)
				return;

			// While busy, only the latest parameter is kept. Example: Run(a) starts, then Run(b)
			// and Run(c) arrive; after a finishes, uiTask runs once and then c starts, while b is
			// dropped.
			if (!this.Ready) {
				this.next = param;
				return;
			}

			this.next = null;
			this.Ready = false;
			// Only cancellation skips the continuation, so a faulted asyncTask still restores
			// Ready and runs uiTask.
			Task.Factory.StartNew(() => this.asyncTask(param)).ContinueWith(this.DoDispatch, TaskContinuationOptions.NotOnCanceled);
		}

		/// <summary>
		/// (Is called when done async.) Actually does the dispatch. Will restart if next is not null.
		/// </summary>
		private void DoDispatch(Task task) {
			if (task.IsFaulted)
				System.Diagnostics.Trace.TraceError(task.Exception.ToString());

			// Once shutdown has started, nothing more runs and Ready stays false.
			if (task.IsCanceled || this.dispatcher.HasShutdownStarted)
				return;

			// Dispatcher.Invoke throws TaskCanceledException when the dispatcher shuts down before
			// the operation runs; that case is ignored.
			try {
				this.dispatcher.Invoke((Action)(() => {
					// Ready must be true before Run, otherwise the pending parameter would just be
					// stored again. uiTask runs before the next async task starts.
					this.Ready = true;
					this.uiTask();
					this.Run(this.next);
				}));
			}
			catch (TaskCanceledException) {}
		}
	}
}
