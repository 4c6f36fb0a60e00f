using System.ComponentModel;
using Infrastructure;

namespace Frontend.Controls.WPF.Progress
{
	/// <summary>
	/// What the running operation sees of its progress dialog (ProgressDialog.Current): it reports
	/// messages and steps to the dialog and learns of a cancel. Reporting after the user cancelled
	/// throws ProgressDialogCancellationException, which the dialog swallows to end the operation.
	/// </summary>
	public class ProgressDialogContext : ICancelableProgressNotifier
	{
		private readonly BackgroundWorker worker;
		private readonly DoWorkEventArgs arguments;
		private int numberOfSteps;
		private int currentStep;
		private int percent;

		public ProgressDialogContext(BackgroundWorker worker, DoWorkEventArgs arguments)
		{
			this.worker = worker;
			this.arguments = arguments;
		}

		/// <summary>
		/// Marks the operation as cancelled when the user asked for it, and says whether they did.
		/// </summary>
		public bool CheckCancellationPending()
		{
			if (this.worker != null && this.worker.WorkerSupportsCancellation && this.worker.CancellationPending)
				this.arguments.Cancel = true;
			return this.arguments.Cancel;
		}

		/// <summary>
		/// Starts counting steps: each Step moves the bar by 100 / numberOfSteps percent.
		/// </summary>
		public void StartProgress(int numberOfSteps)
		{
			this.numberOfSteps = numberOfSteps;
			this.currentStep = 0;
			this.percent = 0;
			Report(string.Empty);
		}

		/// <summary>
		/// Counts one step done and shows the message.
		/// </summary>
		public void Step(string message)
		{
			if (this.numberOfSteps > 0 && this.currentStep < this.numberOfSteps)
			{
				this.currentStep++;
				this.percent = this.currentStep * 100 / this.numberOfSteps;
			}

			Report(message);
		}

		/// <summary>
		/// Counts one step done, for code that reports through ICancelableProgressNotifier (no message).
		/// </summary>
		public void Step() => Step(string.Empty);

		public bool IsCanceled => CheckCancellationPending();

		/// <summary>
		/// Shows the message without moving the bar.
		/// </summary>
		public void Report(string message)
		{
			if (CheckCancellationPending())
				throw new ProgressDialogCancellationException();

			if (this.worker != null && this.worker.WorkerReportsProgress)
				this.worker.ReportProgress(this.percent, message);
		}
	}
}
