/*
 * A serializable exception with no message or data; only its type signals the condition.
 */
using System;

namespace Frontend.Controls.WPF.Progress
{
	[Serializable]
	public class ProgressDialogCancellationExcpetion : Exception
	{
		public ProgressDialogCancellationExcpetion ()
		{
		}
	}
}
