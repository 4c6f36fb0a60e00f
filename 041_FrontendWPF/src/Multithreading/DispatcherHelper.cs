namespace Frontend.WPF.Multithreading {
	using System;
	using System.Threading.Tasks;
	using System.Windows.Threading;
	using Frontend.WPF.View;
	using Frontend.Infrastructure;

	/// <summary>
	/// Provides helper methods for the <see cref="Dispatcher"/> class.
	/// </summary>
	public static class DispatcherHelper {

		public static void DelayedExecution(Action action, int milliseconds = 500) {
			// The lambda runs inside a dispatcher operation, so the await resumes on that
			// dispatcher and the action runs on its thread after at least the given delay (default
			// 500 ms).
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(async () => {
				await Task.Delay(milliseconds);
				action.Invoke();
			}));
		}


		/// <summary>
		/// Invokes an action asynchronously on the UI thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		public static void InvokeAsync(Action uiAction) => InvokeAsync(uiAction, null);

		/// <summary>
		/// Invokes an action asynchronously on the UI thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		/// <param name="view">The view of the invoking object. Null will use the current app client dispatcher.</param>
		public static void InvokeAsync(Action uiAction, IView view) {
			// The view's dispatcher wins; without a view or dispatcher,
			// GaltenixClient.Current.Dispatcher is used.
			var dispatcher = view?.Dispatcher;
			if (dispatcher == null)
				dispatcher = GaltenixClient.Current.Dispatcher;
			// Queues the action and returns at once, without waiting for it.
			dispatcher.InvokeAsync(() => uiAction());
		}

		/// <summary>
		/// Invokes an action on the UI thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		public static T Invoke<T>(Func<T> uiAction) => Invoke(uiAction, null);

		/// <summary>
		/// Invokes an action on the UI  thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		/// <param name="view">The view of the invoking object. Null will use the current app client dispatcher.</param>
		public static T Invoke<T>(Func<T> uiAction, IView view) {
			var dispatcher = view?.Dispatcher;
			if (dispatcher == null)
				dispatcher = GaltenixClient.Current.Dispatcher;
			// Blocks the caller until the function has run on the UI thread, then returns its
			// result.
			return dispatcher.Invoke(()=> uiAction());
		}

		/// <summary>
		/// Invokes an action on the UI thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		public static void Invoke(Action uiAction) => Invoke(uiAction, null);

		/// <summary>
		/// Invokes an action on the UI  thread.
		/// </summary>
		/// <param name="uiAction">The action that must be executed.</param>
		/// <param name="view">The view of the invoking object. Null will use the current app client dispatcher.</param>
		public static void Invoke(Action uiAction, IView view) {
			var dispatcher = view?.Dispatcher;
			if (dispatcher == null)
				dispatcher = GaltenixClient.Current.Dispatcher;
			// Blocks the caller until the action has finished on the UI thread.
			dispatcher.Invoke(()=> uiAction());
		}
	}
}
