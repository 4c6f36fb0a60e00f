/*
 * Builds and maintains a three-level tree of exports, their pages and each page's data sources.
 * Refresh rebuilds the whole tree source from Exports, so Exports must be assigned before the
 * first Refresh. Add, delete and edit events from the mediator rebuild or trim the tree and move
 * the selection to the new item or the deleted item's parent. A selection in the tree is pushed
 * back to the mediator, selecting the item's ancestors first and then focusing the matching editor
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.ViewModels
{
  using ExcelExport = Domain.ExcelExport;

  public class ExcelExportsTreeViewModel : ViewModelBase
  {
    private readonly Mediator scope;
    public WeakEvent RootNodeSelected { get; set; } = new WeakEvent();
    public TreeViewWidgetViewModel TreeView { get; }
    public List<ExcelExport> Exports { get; set; }
    /// <summary>
    /// Expanding after selecting opens the ancestors, so a selected page or data source is visible.
    /// </summary>
    private IEnumerable<object> Selection
    {
      set
      {
        TreeView.Selection =  value;
        TreeView.ExpandSelection();
      }
    }

    public ExcelExportsTreeViewModel(Mediator scope)
    {
      this.scope = scope;
      TreeView = new TreeViewWidgetViewModel(new TreeViewWidgetView(),
        new List<ITreeItemViewModel>(), UseVirtualization.Yes, true);
      TreeView.SelectionChanged += OnSelectionChanged;
      SubscribeToEvents();
    }


    public void SetSelectionTo(object item)
    {
      Selection = new[] {item};
    }
    public void Refresh()
    {
      // Pages are ordered by Position, so positions 2 and 1 show as 1 then 2. Only data sources
      // whose PageId equals the page's Id are listed under that page.
      var nodes = Exports.ToTreeView().WithLabel(x => x.Name).
        Children(x => x.Pages.OrderBy(y=>y.Position).ToList().ToTreeView().WithLabel(y => y.SheetName).
          Children(y => y.DataSources.Where(z=> z.PageId == y.Id).ToTreeView().WithLabel(z => z.Name)));
      TreeView.Source = nodes;
      Notify(() => TreeView);
    }
    
    protected override void OnUnsubscribeFromEvents()
    {
      base.OnUnsubscribeFromEvents();
      scope.RemoveAllHandlersFor(this);
    }

    private void SubscribeToEvents()
    {
      // Only export adds and deletes change the Exports list itself; page and data source changes
      // are picked up because Refresh reads the nested collections again.
      scope.For<ExcelExport>().Add.After += o =>
      {
        foreach (var export in o)
        {
          Exports.Add(export);
        }
        Refresh();
        Selection = new []{ o.First()};
      };
      // Deleted exports are removed from the list and from the tree node by node, without a full
      // rebuild.
      scope.For<ExcelExport>().Delete.After += o =>
      {
        foreach (var export in o)
        {
          Exports.Remove(export);
          TreeView.DeleteItem(export);
        }
      };
      scope.For<ExcelExportPage>().Add.After += o =>
      {
        Refresh();
        Selection = new []{ o.First()};
      };
      // After a page is deleted, its export is selected, and after a data source is deleted, its
      // page is selected.
      scope.For<ExcelExportPage>().Delete.After += o =>
      {
        Refresh();
        Selection = new []{ o.First().Export};
      };
      scope.For<ExcelExportPage>().Edit.After += o => Refresh();
      scope.For<ExcelExportDataSource>().Add.After += o =>
      {
        Refresh();
        Selection = new []{ o.First()};
      };
      scope.For<ExcelExportDataSource>().Delete.After += o =>
      {
        Refresh();
        Selection = new []{ o.First().Page};
      };

    }
    
    private void OnSelectionChanged(IEnumerable<object> items)
    {
      // Only the first selected item is used, and an empty selection would make First throw.
      var item = items.First();
      switch (item)
      {
        case ExcelExport export:
          scope.For<ExcelExport>().Selection.Set(export);
          scope.Focus.Set<ExcelExportDetailViewModel, ExcelExport>();
          break;
        case ExcelExportPage page:
          scope.For<ExcelExport>().Selection.Set(page.Export);
          scope.For<ExcelExportPage>().Selection.Set(page);
          scope.Focus.Set<ExcelExportPageDetailViewModel, ExcelExportPage>();
          break;
        // The export, page and source are set in that order, so handlers for the more specific
        // item run last.
        case ExcelExportDataSource source:
          scope.For<ExcelExport>().Selection.Set(source.Page.Export);
          scope.For<ExcelExportPage>().Selection.Set(source.Page);
          scope.For<ExcelExportDataSource>().Selection.Set(source);
          scope.Focus.Set<DataSourceStandardViewModel, ExcelExportDataSource>();
          break;
        // Any other node, such as the root, fires RootNodeSelected.
        default:
          RootNodeSelected.Fire();
          break;
      }
    }


  }
}
