/*
 * Modal and non-modal progress window that runs a caller's operation on a BackgroundWorker while
 * showing a label, an optional sub-label, a progress bar and an optional cancel button. The static
 * Execute overloads build a dialog owned by the client main window and call the instance Execute,
 * which blocks in ShowDialog until the worker completes and returns a ProgressDialogResult;
 * NonModalExecute instead shows the window and reports through callbacks. During the work, the
 * async-local Current holds a ProgressDialogContext wrapping the worker and its DoWork arguments,
 * which the operation and ProgressDialogService use for progress calls. isBusy keeps the window
 * open until completion, and the system close button is removed once loaded.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Frontend.Infrastructure;

namespace Frontend.Controls.WPF.Progress
{
	public partial class ProgressDialog
	{
		/// <summary>
		/// Win32 window-long index for the window style, and the system-menu style bit, used by
		/// HideCloseButton.
		/// </summary>
		private const int GWL_STYLE = -16;
		private const int WS_SYSMENU = 524288;

		/// <summary>
		/// Written on the UI thread and read by OnClosing; true from the start of the work until
		/// the completion callback runs.
		/// </summary>
		private volatile bool isBusy;
		private BackgroundWorker worker;

		public ProgressDialog(ProgressDialogSettings settings)
		{
			this.InitializeComponent();

			// Set Defaults (settings is null)
			if (settings == null)
				settings = new ProgressDialogSettings(false, false, false);

			// The sub-label row needs 30 extra pixels of height: 140 with it, 110 without.
			if (settings.ShowSubLabel)
			{
				this.Height = 140;
				this.MinHeight = 140;
				this.SubTextLabel.Visibility = Visibility.Visible;
			}
			else
			{
				this.Height = 110;
				this.MinHeight = 110;
				this.SubTextLabel.Visibility = Visibility.Collapsed;
			}

			this.CancelButton.Visibility = settings.ShowCancelButton ? Visibility.Visible : Visibility.Collapsed;
			this.ProgressBar.IsIndeterminate = settings.ShowProgressBarIndeterminate;

			// The style change needs the native window handle, which exists by the time Loaded
			// fires.
			this.Loaded += (sender, args) => this.HideCloseButton();
		}

		/// <summary>
		/// Async-local, so each running operation publishes its own context, which flows to the tasks
		/// its worker starts. It is set inside DoWork and cleared in finally, so it is only valid
		/// during the operation.
		/// </summary>
		public static ProgressDialogContext Current
		{
			get { return current.Value; }
			set { current.Value = value; }
		}

		private static readonly System.Threading.AsyncLocal<ProgressDialogContext> current = new System.Threading.AsyncLocal<ProgressDialogContext>();

		public string Label
		{
			get { return this.TextLabel.Text; }
			set { this.TextLabel.Text = value; }
		}

		public string SubLabel
		{
			get { return this.SubTextLabel.Text; }
			set { this.SubTextLabel.Text = value; }
		}

		#region Execute methods

		public static ProgressDialogResult Execute(string label, Action operation)
		{
			return ExecuteInternal(label, operation, null);
		}

		public static ProgressDialogResult Execute(string label, Action operation, ProgressDialogSettings settings)
		{
			return ExecuteInternal(label, operation, settings);
		}

		public static ProgressDialogResult Execute(string label, Func<object> operationWithResult)
		{
			return ExecuteInternal(label, operationWithResult, null);
		}

		public static ProgressDialogResult Execute(string label, Func<object> operationWithResult, ProgressDialogSettings settings)
		{
			return ExecuteInternal(label, operationWithResult, settings);
		}

		public static void NonModalExecute(string label, Func<object> operation, Action<ProgressDialogResult> onSuccess, Action<ProgressDialogResult> onFailure, ProgressDialogSettings settings)
		{
			// Unlike the modal path, settings must not be null here, and a cancel button is
			// rejected up front.
			if (settings.ShowCancelButton)
				throw new NotSupportedException("Cancel support not implemented in non-modal version of this dialog");

			var dialog = new ProgressDialog(settings)
				  {
						Owner = GaltenixClient.Current.MainWindow,
				  };
			if (string.IsNullOrEmpty(label) == false)
				dialog.Label = label;

			dialog.ExecuteNonModal(operation, onSuccess, onFailure);
		}

		/// <summary>
		/// Executes the specified operation with a progress dialog.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <param name="operation">The operation.</param>
		/// <param name="failureOperation">The failureOperation.</param>
		/// <param name="settings">The settings.</param>
		public static void Execute(string label, Action operation, Action<ProgressDialogResult> successOperation, Action<ProgressDialogResult> failureOperation = null, Action<ProgressDialogResult> cancelledOperation = null, ProgressDialogSettings settings = null)
		{
			// Cancellation is checked first, then failure; an outcome whose callback is null falls
			// through to successOperation, and since a cancelled result carries no Error, a cancel
			// with no cancelledOperation ends in successOperation.
			var result = Execute(label, operation, settings);

			if (result.Cancelled && cancelledOperation != null)
				cancelledOperation(result);
			else if (result.OperationFailed && failureOperation != null)
				failureOperation(result);
			else if (successOperation != null)
				successOperation(result);
		}

		#endregion Execute operation

		#region Execute private methods

		internal static ProgressDialogResult ExecuteInternal(string label, object operation, ProgressDialogSettings settings)
		{
			var dialog = new ProgressDialog(settings)
				  {
						Owner = GaltenixClient.Current.MainWindow,
				  };
			if (string.IsNullOrEmpty(label) == false)
				dialog.Label = label;

			// Blocks until the worker finishes and the dialog closes.
			return dialog.Execute(operation);
		}

		internal void ExecuteNonModal(object operation, Action<ProgressDialogResult> onSuccess, Action<ProgressDialogResult> onFailure)
		{
			if (operation == null)
				throw new ArgumentNullException("operation");

			this.isBusy = true;
			ProgressDialogResult result = null;
			this.worker = new BackgroundWorker
			{
				WorkerReportsProgress = true,
				WorkerSupportsCancellation = true,
			};

			this.worker.DoWork += (s, e) =>
			{
				try
				{
					// Published on the worker thread so code inside the operation, and tasks it
					// starts, can reach this run's context.
					ProgressDialog.Current = new ProgressDialogContext(s as BackgroundWorker, e);

					var action = operation as Action;
					if (action != null)
						action();
					else
					{
						var resultAction = operation as Func<object>;
						if (resultAction != null)
							e.Result = resultAction();
						else
							throw new InvalidOperationException("Operation type is not supported");
					}

					// Check BackgroundWorker status to see if it was cancelled
					ProgressDialog.Current.CheckCancellationPending();
				}
				catch (ProgressDialogCancellationException)
				{
					// Do nothing
				}
				catch (Exception)
				{
					// Rethrowing lets BackgroundWorker capture the exception as e.Error, which
					// routes completion to onFailure.
					throw;	// Send through the exception to process in the onFailure method
				}
				finally
				{
					ProgressDialog.Current = null;
				}
			};

			this.worker.RunWorkerCompleted += (s, e) =>
			{
				result = new ProgressDialogResult(e);
				// Callbacks run through the dispatcher; isBusy is cleared before Close, otherwise
				// OnClosing would cancel the close.
				this.Dispatcher.BeginInvoke(
					System.Windows.Threading.DispatcherPriority.Send,
					new System.Threading.SendOrPostCallback(state =>
					{
						this.isBusy = false;
						if (e.Error == null)
							onSuccess(result);
						else
							onFailure(result);

						this.Close();
					}), null);
			};

			// Define the Dialog behaviour for the Worker Progress Change event
			this.worker.ProgressChanged += (s, e) =>
			{
				if (!this.worker.CancellationPending)
				{
					// A non-string UserState clears the sub-label; updates stop once cancellation
					// is requested, leaving the last values showing.
					this.SubLabel = e.UserState as string ?? string.Empty;
					this.ProgressBar.Value = e.ProgressPercentage;
				}
			};

			// Start Work and Display the Progress Bar.
			this.worker.RunWorkerAsync();
			// Show returns immediately, so this method returns before the operation completes.
			this.Show();
		}

		internal ProgressDialogResult Execute(object operation)
		{
			if (operation == null)
				throw new ArgumentNullException("operation");

			this.isBusy = true;
			ProgressDialogResult result = null;
			this.worker = new BackgroundWorker
						{
							WorkerReportsProgress = true,
							WorkerSupportsCancellation = true,
						};

			this.worker.DoWork += (s, e) =>
			{
				try
				{
					ProgressDialog.Current = new ProgressDialogContext(s as BackgroundWorker, e);

					var action = operation as Action;
					if (action != null)
						action();
					else
					{
						var resultAction = operation as Func<object>;
						if (resultAction != null)
							e.Result = resultAction();
						else
							throw new InvalidOperationException("Operation type is not supported");
					}

					// Check BackgroundWorker status to see if it was cancelled
					ProgressDialog.Current.CheckCancellationPending();
				}
				catch (ProgressDialogCancellationException)
				{
					// Do nothing
				}
				catch (Exception)
				{
					// If an exception occurs, check if the cancellation was requested and throw out the exception
					if (ProgressDialog.Current.CheckCancellationPending() == false)
						throw;
				}
				finally
				{
					ProgressDialog.Current = null;
				}
			};

			this.worker.RunWorkerCompleted += (s, e) =>
			{
				// Captured here and returned by Execute once ShowDialog returns; the completion
				// event arrives before the dialog closes, so result is set by then.
				result = new ProgressDialogResult(e);
				// Close the modal dialog so that the original control returns to the user
				this.Dispatcher.BeginInvoke(
						System.Windows.Threading.DispatcherPriority.Send,
						new System.Threading.SendOrPostCallback(state =>
						{
							// isBusy must drop before Close, or OnClosing would cancel the close
							// and ShowDialog would never return.
							this.isBusy = false;
							this.Close();
						}), null);
			};

			// Define the Dialog behaviour for the Worker Progress Change event
			this.worker.ProgressChanged += (s, e) =>
			{
				if (!this.worker.CancellationPending)
				{
					this.SubLabel = e.UserState as string ?? string.Empty;
					this.ProgressBar.Value = e.ProgressPercentage;
				}
			};

			// Start Work and Display the Progress Dialog.
			this.worker.RunWorkerAsync();
			// ShowDialog blocks this call, with the UI still pumping messages, until the
			// completion callback closes the window.
			this.ShowDialog();

			return result;
		}

		#endregion Execute private methods

		#region Event Handlers

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			// CancelAsync only sets CancellationPending; the operation stops only when that flag
			// is checked. The button is disabled so the request is sent once.
			if (this.worker != null && this.worker.WorkerSupportsCancellation)
			{
				this.CancelButton.IsEnabled = false;
				this.worker.CancelAsync();
			}
		}

		/// <summary>
		/// Also blocks user-initiated closing, such as Alt+F4, while the worker runs.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			// Prevent the dialog from closing if the worker is busy
			e.Cancel = this.isBusy;
		}

		#endregion Event Handlers

		#region Helper methods

		private void HideCloseButton()
		{
			// Clearing WS_SYSMENU removes the title-bar system menu together with its close
			// button.
			IntPtr hwnd = new WindowInteropHelper(this).Handle;
			SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
		}

		[DllImport("user32.dll", SetLastError = true)]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		#endregion Helper methods
	}
}
