using System;
using System.ComponentModel;

namespace Frontend.Controls.WPF.Progress
{
	/// <summary>
	/// Exactly one outcome is recorded. Cancelled takes precedence over Error, and Result is set
	/// only on success.
	/// </summary>
	public class ProgressDialogResult
	{
		public ProgressDialogResult(RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				this.Cancelled = true;
				return;
			}

			if (e.Error != null)
			{
				this.Error = e.Error;
				return;
			}

			this.Result = e.Result;
		}

		#region Properties

		/// <summary>
		/// Gets whether the operation was cancelled.
		/// </summary>
		public bool Cancelled { get; private set; }

		/// <summary>
		/// Gets whether an exception was thrown while performing the operation.
		/// </summary>
		public Exception Error { get; private set; }

		/// <summary>
		/// Gets whether any error occurred while performing the operation.
		/// </summary>
		public bool OperationFailed
		{
			get { return this.Error != null; }
		}

		/// <summary>
		/// Gets the result of the operation.
		/// </summary>
		public object Result { get; private set; }

		#endregion Properties
	}
}
