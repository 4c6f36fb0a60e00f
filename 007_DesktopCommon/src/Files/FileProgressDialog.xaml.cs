/*
 * A modal progress window that runs a file operation in the background and shows the bytes done
 * against a total size. SetUpDialogWith must be called before the window loads. On Loaded the
 * onShow function starts on a worker task, and when it returns true the onSuccess action runs on
 * the UI thread and the window closes. Progress and error reports may come from other threads and
 * are marshalled through the Dispatcher.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Desktop.Common.Resources;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.FileServices;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Languages;
using Ninject;

namespace Desktop.Common.Files
{
	/// <summary>
	/// Interaction logic for FileProgressDialog.xaml
	/// </summary>
	public partial class FileProgressDialog : DialogWindow, IFileProgress
	{
		private Func<bool> onShow;
		private Action onSuccess;
		/// <summary>
		/// Total byte count, used both as the progress bar maximum and as the second figure in the
		/// label.
		/// </summary>
		private long maxSize;
		private Task<bool> task;

		public FileProgressDialog(Window owner)
			: base(owner)
		{
			InitializeComponent();
			Loaded += FileProgressDialogLoaded;
		}

		public void SetUpDialogWith(Func<bool> onShowAction, Action onSuccessAction, long fileSize)
		{
			onShow = onShowAction;
			onSuccess = onSuccessAction;
			maxSize = fileSize;
			progressBar.Maximum = maxSize;
		}

		public void ShowError()
		{
		}

		public void ReportError(string message, string details)
		{
			Dispatcher.Invoke(() =>
							  {
								  // The error is shown with this window's title through the
								  // presenter taken from the container, and the dialog then
								  // closes.
								  Frontend.Infrastructure.DI.Container.Instance.Get<IErrorPresenter>().PresentError(Title, message, details);
								  Close();
							  });
		}

		public void ReportError(string message)
		{
			ReportError(message, string.Empty);
		}

		public void ProgressChanged(int progress)
		{
			Dispatcher.Invoke(() =>
			                  {
				                  progressBar.Value = progress;
				                  percentage.Text = GetTextForProgress(progress);
			                  });
		}

		public void SetProgressRange(int range)
		{
		}

		/// <summary>
		/// If the task is still running, the token is created already cancelled, so Wait throws
		/// OperationCanceledException at once instead of blocking. The token is never passed to the
		/// work, so the onShow function keeps running after the window closes.
		/// </summary>
		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			try
			{
				task?.Wait(new CancellationToken(true));
			}
			catch (OperationCanceledException)
			{
				//expected OperationCanceledException
			}
			Close();
		}

		private string GetTextForProgress(int progress)
		{
			// The arguments are placed as {0} {2} {1}, so the text reads as the formatted
			// progress, then the localized "of" word, then the formatted total.
			return string.Format("{0} {2} {1}", FileSystemHelper.FormatByteSize(progress), FileSystemHelper.FormatByteSize(maxSize), Languages.Language.GetLang("LANG_OF"));
		}

		private void FileProgressDialogLoaded(object sender, RoutedEventArgs e)
		{
			// The continuation uses the synchronization context captured here in the Loaded
			// handler, which is the UI thread's, so OnFinished can touch the window directly.
			task = new TaskFactory().StartNew(onShow);
			task.ContinueWith(OnFinished, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void OnFinished(Task<bool> t)
		{
			// IsFaulted is checked before Result, so a failed task returns here instead of
			// rethrowing. A false result also skips onSuccess, and this method leaves the window
			// open in both cases.
			if (!t.IsCompleted || t.IsFaulted || !t.Result)
			{
				return;
			}
			onSuccess.Invoke();
			Close();
		}
	}
}
