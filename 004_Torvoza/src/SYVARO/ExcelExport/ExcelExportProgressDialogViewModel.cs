/*
 * Drives the progress dialog for one export. Run starts the service on an STA worker, then blocks
 * in a modal dialog until the task's completion callback closes the view. The service raises its
 * events on the worker thread, so each handler marshals to the view's dispatcher with Invoke,
 * updates its property, raises change notifications and pumps pending UI messages. The view's
 * Cancel event cancels the task controller and closes the window.
 */
using System.Linq.Expressions;
using System.Windows;

using Frontend.Infrastructure.Multithreading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Frontend.WPF.Utils;
using Domain;

using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport
{
  public class ExcelExportProgressDialogViewModel : ViewModelBase<ExcelExportProgressDialogView>
  {
    private readonly ExcelExportService service;
    private TaskController taskController;

    public ExcelExportProgressDialogViewModel(ExcelExportProgressDialogView view, ExcelExportService service)
    : base(view)
    {
      this.service = service;

      // Totals start at 1 so they are nonzero before the service reports any counts.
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

    public void Run(Domain.ExcelExport.ExcelExport export)
    {
      // The controller is created once and reused if Run is called again; its first callback
      // closes the view when the task finishes.
      if (taskController == null)
      {
        taskController = new TaskController(() => View.Close(), View.Dispatcher);
      }

      taskController.StartSTA(() => service.Run(export), () => { });

      DialogServiceBase.CommonDialogService.ShowDialog(View);
    }

    // Helpers

    private void OnCancel()
    {
      if (taskController != null)
      {
        taskController.Cancel();
        View.Close();
      }
    }

    private void OnPageCountChanged(int pageCount)
    {
      View.Dispatcher.Invoke(delegate
      {
        // A count of 3 pages gives TotalPages 4, and progress restarts at 0, advancing by one on
        // each CurrentPageChanged.
        TotalPages = pageCount + 1;
        CurrentProgress = 0;

        Notify(() => TotalPages);
        Notify(() => CurrentProgress);

        WpfUtil.DoEvents();
      });
    }

    private void OnCurrentPageChanged(ExcelExportPage page)
    {
      View.Dispatcher.Invoke(delegate
      {
        CurrentProgress++;
        CurrentPage = page.SheetName;

        Notify(() => CurrentProgress);
        Notify(() => CurrentPage);

        WpfUtil.DoEvents();
      });
    }

    private void OnChunkCountChanged(int chunkCount)
    {
      View.Dispatcher.Invoke(delegate
      {
        // Chunks follow the same pattern: a count of 5 gives TotalChunks 6, and CurrentChunk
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
      View.Dispatcher.Invoke(delegate
      {
        CurrentChunk++;

        Notify(() => CurrentChunk);

        WpfUtil.DoEvents();
      });
    }

    private void OnCurrentDataSourceChanged(ExcelExportDataSource dataSource)
    {
      // Unlike the other handlers, this one does not pump UI messages after notifying.
      View.Dispatcher.Invoke(delegate
      {
        CurrentDataSource = dataSource.Name;

        Notify(() => CurrentDataSource);
      });
    }
  }
}
