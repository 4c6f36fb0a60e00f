/*
 * Tracks byte-based file progress for a bound view. SetProgressRange sets the maximum and shows
 * the bar, ProgressChanged updates the value and its "x of y" message, and Reset hides the bar.
 * Each change notifies the view synchronously on the UI dispatcher, and errors go to the error
 * presenter.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Frontend.Controls.WPF;
using Frontend.Infrastructure.FileServices;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Languages;

namespace Desktop.Common.Files
{
	public class FileProgressViewModel : ViewModelBase<FileProgressView>, IFileProgress
	{
		private readonly IErrorPresenter errorPresenter;

		public FileProgressViewModel(FileProgressView view, IErrorPresenter errorPresenter)
			: base(view)
		{
			this.errorPresenter = errorPresenter;
			Reset();
		}

		public Visibility ProgressVisibility { get; private set; }

		public int MaxValue { get; private set; }

		public int CurrentValue { get; private set; }

		public string Message { get; private set; }

		public bool Ready
		{
			// Ready means no transfer is showing, that is, the bar is collapsed.
			get { return ProgressVisibility == Visibility.Collapsed; }
		}

		public void ShowError()
		{
			// Only shows the bar and doesn't notify the view.
			ProgressVisibility = Visibility.Visible;
		}

		public void ReportError(string message, string details)
		{
			errorPresenter.PresentError(Language.GetLang("LANG_ERROR"), message, details);
		}

		public void ReportError(string message)
		{
			errorPresenter.PresentError(Language.GetLang("LANG_ERROR"), message, String.Empty);
		}

		public void ProgressChanged(int progress)
		{
			CurrentValue = progress;
			Message = $"{FileSystemHelper.FormatByteSize(progress)} {Language.GetLang("LANG_OF")} {FileSystemHelper.FormatByteSize(MaxValue)}";
			// Only an exact match resets: with MaxValue 1000, a progress of 1000 collapses the bar
			// and sets CurrentValue to 0, while 1200 leaves it visible.
			if (CurrentValue == MaxValue)
			{
				Reset();
			}

			Refresh();
		}

		public void SetProgressRange(int range)
		{
			// Reset runs before MaxValue is set; Reset leaves MaxValue alone, so the new range
			// survives it.
			Reset();
			MaxValue = range;
			ProgressVisibility = Visibility.Visible;
			Refresh();
		}

		public void Stop()
		{
			Reset();
		}

		public void Reset()
		{
			ProgressVisibility = Visibility.Collapsed;
			CurrentValue = 0;
			Refresh();
		}

		private void InUIThread(Action action)
		{
			// Invoke runs synchronously on the application's UI dispatcher.
			var dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
			dispatcher.Invoke(action);
		}

		private void Refresh()
		{
			InUIThread(() =>
			{
				Notify(() => ProgressVisibility);
				Notify(() => MaxValue);
				Notify(() => CurrentValue);
				Notify(() => Message);
			});
		}
	}
}
