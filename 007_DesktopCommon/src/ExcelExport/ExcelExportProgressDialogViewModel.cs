/*
 * Drives the progress dialog for one Excel export. The constructor subscribes to the service's
 * page, chunk and data source events and to the view's Cancel. Run hands service.Run to a
 * TaskController and then shows the dialog. Each event handler marshals through
 * View.Dispatcher.Invoke, so the bound properties change on the UI thread while the export runs
 * elsewhere.
 */
using Frontend.Infrastructure.Multithreading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.ExcelExport
{
	public class ExcelExportProgressDialogViewModel : ViewModelBase<ExcelExportProgressDialogView>
	{
		private readonly Integration.Office.ExcelExportService service;
		private TaskController taskController;

		public ExcelExportProgressDialogViewModel(ExcelExportProgressDialogView view, Integration.Office.ExcelExportService service)
			: base(view)
		{
			this.service = service;
			// Totals start at 1 so progress bars have a nonzero maximum before the service reports
			// any counts.
			TotalChunks = 1;
			TotalPages = 1;

			this.service.PageCountLoaded += OnPageCountChanged;
			this.service.CurrentPageChanged += OnCurrentPageChanged;

			this.service.ChunkCountLoaded += OnChunkCountChanged;
			this.service.CurrentChunkChanged += OnCurrentChunkChanged;

			this.service.CurrentDataSourceChanged += OnCurrentDataSourceChanged;

			View.Cancel += OnCancel;
		}

		public int TotalPages { get; private set; }

		public int CurrentProgress { get; private set; }

		public int TotalChunks { get; private set; }

		public int CurrentChunk { get; private set; }

		public string CurrentPage { get; private set; }

		public string CurrentDataSource { get; private set; }

		public void Run(Domain.ExcelExport export)
		{
			if (taskController == null)
			{
				// The controller is built once on the first Run and reused on later calls. It
				// receives a callback that closes the view, and the view's Dispatcher.
				taskController = new TaskController(() => View.Close(), View.Dispatcher);
			}
			// The export task is started before ShowDialog, so events can arrive while the dialog
			// is opening.
			taskController.StartSTA(() => service.Run(export), () => {});

			DialogServiceBase.CommonDialogService.ShowDialog(View);
		}

		private void OnCancel()
		{
			// Cancel before the first Run has no task to stop, so nothing happens.
			if (taskController == null)
				return;

			taskController.Cancel();
			View.Close();
		}

		private void OnPageCountChanged(int pageCount)
		{
			View.Dispatcher.Invoke(() =>
			{
				// One more than the reported count. For example, a count of 3 gives a maximum of
				// 4, while CurrentProgress restarts at 0 and rises by one per page event.
				TotalPages = pageCount + 1;
				CurrentProgress = 0;
				Notify(() => TotalPages);
				Notify(() => CurrentProgress);
				WpfUtil.DoEvents();
			});
		}

		private void OnCurrentPageChanged(Domain.ExcelExportPage page)
		{
			View.Dispatcher.Invoke(() =>
			{
				// Counts page events since the last page count, and does not store the page's
				// index.
				CurrentProgress++;
				CurrentPage = page.SheetName;
				Notify(() => CurrentProgress);
				Notify(() => CurrentPage);
				WpfUtil.DoEvents();
			});
		}

		private void OnChunkCountChanged(int chunkCount)
		{
			View.Dispatcher.Invoke(() =>
			{
				// Same plus-one rule as pages. A chunk count of 5 gives 6, and CurrentChunk
				// restarts at 0.
				TotalChunks = chunkCount + 1;
				CurrentChunk = 0;
				Notify(() => TotalChunks);
				Notify(() => CurrentChunk);
				WpfUtil.DoEvents();
			});
		}

		private void OnCurrentChunkChanged()
		{
			View.Dispatcher.Invoke(() =>
			{
				CurrentChunk++;
				Notify(() => CurrentChunk);
				WpfUtil.DoEvents();
			});
		}

		private void OnCurrentDataSourceChanged(Domain.ExcelExportDataSource dataSource)
		{
			View.Dispatcher.Invoke(() =>
			{
				CurrentDataSource = dataSource.Name;
				Notify(() => CurrentDataSource);
			});
		}
	}
}
