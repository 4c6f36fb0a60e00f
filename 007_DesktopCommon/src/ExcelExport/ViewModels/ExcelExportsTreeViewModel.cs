/*
 * Builds a three-level tree of Excel exports, their pages and the pages' data sources from three
 * flat lists, and turns tree selection changes into typed events. The caller must assign Exports,
 * Pages and DataSources before calling Refresh or GetPageFor. Refresh first works out editability:
 * each export asks CommandPermissionService with the stored user, each page copies its export's
 * result, and each data source copies its page's result and also gets its ExportId. It then
 * rebuilds the tree source. When the selection changes, the first selected item's runtime type
 * decides which of the four WeakEvents fires.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ExcelExport.Commands;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.ViewModels {
    using ExcelExport = Domain.ExcelExport;


    /// <summary>
    /// The view model for the editing of the tree with Excel exports.
    /// </summary>
    public class ExcelExportsTreeViewModel : ViewModelBase {
        private readonly IUser user;

        public ExcelExportsTreeViewModel(IUser user) {
            this.user = user;
            // The tree starts with no items and stays empty until Refresh assigns its Source.
            TreeView = new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>());
            TreeView.SelectionChanged += OnSelectionChanged;
        }

        public WeakEvent<ExcelExport> ExportSelected { get; set; } = new WeakEvent<ExcelExport>();
        public WeakEvent<ExcelExportPage> ExportPageSelected { get; set; } = new WeakEvent<ExcelExportPage>();
        public WeakEvent<ExcelExportDataSource> DataSourceSelected { get; set; } = new WeakEvent<ExcelExportDataSource>();
        public WeakEvent RootNodeSelected { get; set; } = new WeakEvent();

        public TreeViewWidgetViewModel TreeView { get; private set; }
        public List<ExcelExport> Exports { get; set; }
        public List<ExcelExportPage> Pages { get; set; }
        public List<ExcelExportDataSource> DataSources { get; set; }

        /// <summary>
        /// This property can only be set; it also expands the tree so the newly selected nodes are
        /// visible.
        /// </summary>
        public IEnumerable<object> Selection {
            set {
                TreeView.Selection = value;
                TreeView.ExpandSelection();
            }
        }

        /// <summary>
        /// First throws if no page in Pages has the data source's PageId, so this never returns
        /// null.
        /// </summary>
        public ExcelExportPage GetPageFor(ExcelExportDataSource dataSource) {
            return Pages.First(x => dataSource.PageId == x.Id);
        }

        public void SetSelectionTo(object item) {
            Selection = new[] {item};
        }

        /// <summary>
        /// Refresh the tree with the current <see cref="Exports" />, <see cref="Pages" /> and <see cref="DataSources" />.
        /// </summary>
        public void Refresh() {
            // Runs before the tree is built, so the entities already hold their current IsEditable
            // and ExportId values when they become tree items.
            SetIsEditableOnEntities();

            // Pages under each export are sorted by Position, so pages with positions 2 and 1
            // appear as 1 then 2. Data sources keep their list order.
            var items = Exports.ToTreeView().WithLabel(x => x.Name)
                .Children(x => Pages.Where(y => y.ExcelExportId == x.Id).OrderBy(y => y.Position).ToList().ToTreeView().WithLabel(y => y.SheetName)
                    .Children(y => DataSources.Where(z => z.PageId == y.Id).ToTreeView().WithLabel(z => z.Name)));

            TreeView.Source = items;
            // Raises a change notification for TreeView after its Source has been replaced.
            Notify(() => TreeView);
        }

        private void OnSelectionChanged(IEnumerable<dynamic> items) {
            // Only the first selected item counts, and First throws if the sequence is empty. Any
            // item that is not an export, page or data source, such as the root node, fires
            // RootNodeSelected.
            var selection = items.First();
            if (selection is ExcelExport) {
                ExportSelected.Fire(selection);
            }
            else if (selection is ExcelExportPage) {
                ExportPageSelected.Fire(selection);
            }
            else if (selection is ExcelExportDataSource) {
                DataSourceSelected.Fire(selection);
            }
            else {
                RootNodeSelected.Fire();
            }
        }

        private void SetIsEditableOnEntities() {
            // Export Id maps to its editability, and page Id maps to its page. Later loops use
            // these maps to pass editability down to children.
            var isExportEditableMap = new Dictionary<int, bool>();
            var pageMap = new Dictionary<int, ExcelExportPage>();
            Exports.ForEach(export => {
                export.IsEditable = CommandPermissionService.CanEditExport(export, user);
                // Dictionary.Add throws if two exports share an Id.
                isExportEditableMap.Add(export.Id, export.IsEditable);
            });
            Pages.ForEach(page => {
                // A page whose export is not in Exports keeps its old IsEditable value and is left
                // out of pageMap. Its data sources are then skipped as well.
                if (!isExportEditableMap.ContainsKey(page.ExcelExportId)) {
                    return;
                }
                page.IsEditable = isExportEditableMap[page.ExcelExportId];
                pageMap.Add(page.Id, page);
            });
            DataSources.ForEach(dataSource => {
                if (!pageMap.ContainsKey(dataSource.PageId)) {
                    return;
                }
                var page = pageMap[dataSource.PageId];
                // The data source gets its export Id through its page, because a data source only
                // holds PageId.
                dataSource.ExportId = page.ExcelExportId;
                dataSource.IsEditable = page.IsEditable;
            });
        }
    }
}
