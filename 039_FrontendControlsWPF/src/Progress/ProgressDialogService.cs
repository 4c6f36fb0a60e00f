/*
 * Thin service over ProgressDialog; StartProgress and Step act on the running operation's context.
 */
using System;

namespace Frontend.Controls.WPF.Progress
{
	public class ProgressDialogService : IProgressDialogService
	{
		#region IProgressDialogService implementation

		/// <summary>
		/// Current is null outside an operation, so this and Step must run inside one started by
		/// Execute.
		/// </summary>
		public void StartProgress(int numberOfSteps)
		{
			ProgressDialog.Current.StartProgress(numberOfSteps);
		}

		public ProgressDialogResult Execute(string label, Action operation, ProgressDialogSettings settings)
		{
			return ProgressDialog.Execute(label, operation, settings);
		}

		public void Step(string message)
		{
			ProgressDialog.Current.Step(message);
		}

		#endregion
	}
}
