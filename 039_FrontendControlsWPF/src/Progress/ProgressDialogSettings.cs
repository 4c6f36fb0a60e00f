namespace Frontend.Controls.WPF.Progress
{
	/// <summary>
	/// How a progress dialog looks: a sub label for the step messages, a cancel button, and an
	/// indeterminate (running) bar instead of a percentage.
	/// </summary>
	public class ProgressDialogSettings
	{
		public ProgressDialogSettings(bool showSubLabel, bool showCancelButton, bool showProgressBarIndeterminate)
		{
			ShowSubLabel = showSubLabel;
			ShowCancelButton = showCancelButton;
			ShowProgressBarIndeterminate = showProgressBarIndeterminate;
		}

		public bool ShowSubLabel { get; }

		public bool ShowCancelButton { get; }

		public bool ShowProgressBarIndeterminate { get; }
	}
}
