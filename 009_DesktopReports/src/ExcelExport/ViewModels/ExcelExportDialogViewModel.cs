/*
 * Drives the export-editing dialog by keeping a tree of exports, pages and data sources in step
 * with the mediator selection, and showing one detail editor for the selected node. Mediator
 * selection handlers first offer to save a dirty editor. They then build an editor of the matching
 * kind and record the current item through the Export, Page or DataSource setter, each of which
 * clears the other two fields. Adds, edits and deletes of pages and data sources are turned into
 * an edit of the selected exports. OnWindowClosing must run when the window closes, to drop the
 * subscriptions the constructor made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using Desktop.Reports.Events;
using Desktop.Reports.Services;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  using ExcelExport = Domain.ExcelExport;

  public class ExcelExportDialogViewModel : ViewModelBase
  {
    private readonly Mediator scope;
    private readonly IUser user;
    private readonly IExcelExportFileService excelFileService;
    private readonly IExcelReportTreeItemService excelReportTreeItemService;
    private readonly Func<DataSourceStandardViewModel> getDataSourceVm;
    private readonly Func<DataSourceAttributesViewModel> getAttributesVm;
    private readonly IMessageBoxService messageBoxService;
    private readonly IDbItemPersisterFactory persisterFactory;
    private readonly IExcelReportService excelExportService;
    private ExcelExportsTreeViewModel treeView;
    private IExcelDetail detail;
    private ExcelExport export;
    private ExcelExportPage page;
    private ExcelExportDataSource dataSource;

    public ICommand CloseCommand { get; }
    public Action<object> CloseEventHandler { get; set; }

    public ToolbarViewModel Toolbar { get; }
    public ExcelExportsTreeViewModel TreeView
    {
      get => treeView;
      set
      {
        treeView = value;
        treeView.SetSelectionTo(GetCurrentSelection());
        Notify(() => TreeView);
      }
    }
    /// <summary>
    /// Before replacing the editor, the setter unhooks the old one from Reload and disposes it, so
    /// a replaced editor must not be used again.
    /// </summary>
    public IExcelDetail Detail
    {
      get => detail;
      set
      {
        if (detail != null)
        {
          detail.Reload -= OnReload;
          detail.Dispose();
        }
        detail = value;
        if (detail != null)
        {
          value.Reload += OnReload;
        }
        Notify(() => Detail);
      }
    }
    
    /// <summary>
    /// The three write-only setters below keep at most one of export, page and dataSource non-null,
    /// and each refreshes the toolbar, so they may only run once Toolbar is assigned.
    /// </summary>
    private ExcelExport Export
    {
      set
      {
        export = value;
        page = null;
        dataSource = null;
        Toolbar.Refresh();
      }
    }

    private ExcelExportPage Page
    {
      set
      {
        page = value;
        export = null;
        dataSource = null;
        Toolbar.Refresh();
      }
    }

    private ExcelExportDataSource DataSource
    {
      set
      {
        dataSource = value;
        page = null;
        export = null;
        Toolbar.Refresh();
      }
    }
  
    public ExcelExportDialogViewModel(Mediator scope, ExcelExportsTreeViewModel treeView, IUser user, 
      IDbItemPersisterFactory persisterFactory,
      IExcelReportTreeItemService excelReportTreeItemService,
      IExcelExportFileService excelFileService, ToolbarViewModel toolbar, Func<DataSourceStandardViewModel> getDataSourceVm, 
      IExcelReportService excelExportService, Func<DataSourceAttributesViewModel> getAttributesVm,
      IMessageBoxService messageBoxService)
    {
      this.scope = scope;
      this.user = user;
      this.persisterFactory = persisterFactory;
      this.excelFileService = excelFileService;
      this.getDataSourceVm = getDataSourceVm;
      this.excelExportService = excelExportService;
      this.getAttributesVm = getAttributesVm;
      this.messageBoxService = messageBoxService;
      this.excelReportTreeItemService = excelReportTreeItemService;
      
      // The wait cursor stays on while exports are loaded and the tree is built, and is cleared
      // again at the end of the constructor.
      Mouse.OverrideCursor = Cursors.Wait;
      // Toolbar is assigned only after the tree is set up, so nothing before it may go through the
      // Export, Page or DataSource setters.
      TreeView = treeView;
      LoadTree();
      Toolbar = toolbar;
      TreeView.Refresh();
      CloseCommand = new DelegateCommand(args => Close(), args => CanClose());
      SubscribeToEvents();
      // This assigns the field directly, so no editor is created and the toolbar is not refreshed
      // here; only the tree selection follows the export.
      export = scope.For<ExcelExport>().Selection.Get().FirstOrDefault();
      if (export != null)
      {
        TreeView.SetSelectionTo(export);
      }
      Mouse.OverrideCursor = null;
    }

    public void OnWindowClosing()
    {
      HandleWindowClosing();
      UnsubscribeFromEvents();
    }

    /// <summary>
    /// When the editor is dirty the user is asked whether to save, but CloseEventHandler is invoked
    /// whatever the answer.
    /// </summary>
    protected override void HandleWindowClosing()
    {
      if (Detail != null && Detail.IsDirty) 
      {
        if(messageBoxService.YesNo(Language.GetLang("LANG_CONFIRM_SAVE"), Language.GetLang("LANG_SAVE")) == MessageBoxResult.Yes)
        {
          Detail.SaveCommand.Execute(null); 
        }
      }
      CloseEventHandler?.Invoke(null);
    }

    /// <summary>
    /// The changed items are not used; every selected export is run through the mediator's Edit
    /// with a predicate accepting each one, so handlers listening for export edits react to changes
    /// in its pages or data sources.
    /// </summary>
    private void NotifyExcelExportHasChanged<T>(IEnumerable<T> excelExportPages) where T:Infrastructure.ORM.DbParametricItem
    {
      var exports = scope.For<ExcelExport>().Selection.Get();
      scope.For<ExcelExport>().Edit.Execute(exports, excelExport => true);
    }
    private void LoadTree()
    {
      // The current user is passed for both arguments; the result replaces Exports wholesale, and
      // the tree shows it only after its next Refresh.
      TreeView.Exports = excelExportService.GetExports(user, user).AsList();
    }

    /// <summary>
    /// Each page gets its own save prompt and editor, so with two pages selected the second one's
    /// editor is the one left showing.
    /// </summary>
    private void OnExportPageSelected(IEnumerable<ExcelExportPage> newPages)
    {
      foreach (var page in newPages)
      {
        SaveOrDiscardCurrentChanges();
        ChangeDetailTo(page);
      }
    }

    private void ChangeDetailTo(ExcelExportPage newPage)
    {
      Detail = newPage == null ? null : new ExcelExportPageDetailViewModel(newPage, persisterFactory.Get<ExcelExportPage>());
      Page = newPage;
    }

    /// <summary>
    /// Only the first export is used; an empty selection leaves no editor and clears the recorded
    /// export.
    /// </summary>
    private void OnExportSelected(IEnumerable<ExcelExport> excelExports)
    {
      var excelExport = excelExports.FirstOrDefault();
      SaveOrDiscardCurrentChanges();
      ChangeDetailTo(excelExport);
    }

    private void ChangeDetailTo(ExcelExport excelExport)
    {
      Detail = excelExport == null ? null
        : new ExcelExportDetailViewModel(scope, excelReportTreeItemService, excelFileService, persisterFactory);
      // A freshly built editor is marked clean so that opening it does not trigger a save prompt
      // on the next selection change.
      if (Detail != null && Detail.IsDirty)
      {
        Detail.IsDirty = false;
      }
      Export = excelExport;
    }

    /// <summary>
    /// A TargetInvocationException while building an editor is shown in an error box, and the loop
    /// carries on; for that source DataSource is not updated.
    /// </summary>
    private void OnDataSourceSelected(IEnumerable<ExcelExportDataSource> sources)
    {
      foreach (var source in sources)
      {
        SaveOrDiscardCurrentChanges();
        try
        {
          ChangeDetailTo(source);
        }
        catch (TargetInvocationException)
        {
          MessageBox.Show(Language.GetLang("LANG_INVALID_EXCEL_EXPORT_DATA_SOURCE"), Language.GetLang("LANG_ERROR"),MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }

    /// <summary>
    /// Attribute data sources get the attributes editor and all others the standard one, each taken
    /// from its injected factory.
    /// </summary>
    private void ChangeDetailTo(ExcelExportDataSource source)
    {
      if (source == null) 
        Detail = null;
      else if (source.IsAttribute)
        Detail = getAttributesVm();
      else 
        Detail = getDataSourceVm();
      DataSource = source;
    }

    private void OnReload()
    {
      TreeView.TreeView.RefreshAll();
    }

    /// <summary>
    /// Checks export, then page, then dataSource; the setters keep only one of them set, so the
    /// order matters only after the constructor assigns export directly.
    /// </summary>
    private object GetCurrentSelection()
    {
      if (export != null)
        return export;
      if (page != null)
        return page;
      return dataSource;
    }

    private void SubscribeToEvents()
    {
      scope.For<ExcelExport>().Selection.Changed.After += OnExportSelected;
      scope.For<ExcelExportPage>().Selection.Changed.After += OnExportPageSelected;
      scope.For<ExcelExportDataSource>().Selection.Changed.After += OnDataSourceSelected;
      scope.For<ExcelExportPage>().Edit.After += NotifyExcelExportHasChanged;
      scope.For<ExcelExportPage>().Edit.After += NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Edit.After += NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Add.After += NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Delete.After += NotifyExcelExportHasChanged;
      // Listening for the preview event lets the user save or discard before the selection
      // actually moves.
      Messenger.GlobalMessenger.SubscribeTo<PreviewSelectionChangedEvent>(e => SaveOrDiscardCurrentChanges());
    }
    private void UnsubscribeFromEvents()
    {
      scope.For<ExcelExport>().Selection.Changed.After -= OnExportSelected;
      scope.For<ExcelExportPage>().Selection.Changed.After -= OnExportPageSelected;
      scope.For<ExcelExportDataSource>().Selection.Changed.After -= OnDataSourceSelected;
      scope.For<ExcelExportPage>().Edit.After -= NotifyExcelExportHasChanged;
      scope.For<ExcelExportPage>().Edit.After -= NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Edit.After -= NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Add.After -= NotifyExcelExportHasChanged;
      scope.For<ExcelExportDataSource>().Delete.After -= NotifyExcelExportHasChanged;
      Messenger.GlobalMessenger.UnsubscribeFrom<PreviewSelectionChangedEvent>(this);
    }

    /// <summary>
    /// Returns without asking when there is no editor, it is clean, or its save command cannot run.
    /// On Yes the editor saves and the tree redraws. On No the editor is dropped and disposed, and
    /// the exports are reloaded from the service and the tree rebuilt, so the unsaved values are
    /// lost and the stored data is shown.
    /// </summary>
    private void SaveOrDiscardCurrentChanges()
    {
      if (Detail == null || !Detail.IsDirty || !Detail.SaveCommand.CanExecute(null))
        return;
      if (messageBoxService.YesNo(Language.GetLang("LANG_CONFIRM_SAVE"), Language.GetLang("LANG_WARNING")) == MessageBoxResult.Yes)
      {
        Detail.SaveCommand.Execute(null);
        OnReload();
      }
      else
      {
        Detail = null;
        LoadTree();
        TreeView.Refresh();
      }
    }
  }
}
