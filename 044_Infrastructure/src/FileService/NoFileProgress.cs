/*
 * Null-object progress: it ignores ShowError and progress updates, but ReportError throws
 * ApplicationException with the message, and the two-argument form drops the details.
 */
using System;

namespace Infrastructure.FileService
{
	public class NoFileProgress : IFileProgress
	{
		public void ShowError()
		{
		}

		public void ReportError(string message, string details)
		{
			ReportError(message);
		}

		public void ReportError(string message)
		{
			throw new ApplicationException(message);
		}

		public void ProgressChanged(int progress)
		{
		}

		public void SetProgressRange(int range)
		{
		}
	}
}
