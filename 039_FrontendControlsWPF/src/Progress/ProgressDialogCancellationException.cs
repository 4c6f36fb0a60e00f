/*
 * Caught inside the progress dialog's DoWork to end an operation without an error.
 */
using System;
using Infrastructure.Exceptions;

namespace Frontend.Controls.WPF.Progress
{
	[Serializable]
	public class ProgressDialogCancellationException : GaltenixBaseException
	{
		public ProgressDialogCancellationException()
		{
		}
	}
}
