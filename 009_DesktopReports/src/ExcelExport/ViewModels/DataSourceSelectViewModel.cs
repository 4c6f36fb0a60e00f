/*
 * Builds the column-selection page for an Excel export data source. The constructor turns the
 * source's stored column string into IExcelColumn objects and hands them to a list view model. The
 * list's Changed event is republished on the global messenger as an ItemChangedEvent, and its
 * column-collection changes are forwarded through ColumnsChanged. Dirty state is kept in a local
 * flag and in the list's own flag, and GetColumns turns the list's columns back into their
 * definition strings.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Notification;
using Integration.Office.ExcelExport.ExcelColumns;
using Infrastructure.Extensions;
using ISaveable = Desktop.Common.ViewModels.ISaveable;


namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class DataSourceSelectViewModel<TItem> : ViewModelBase<DataSourceSelectView>, IPageSelect, ISaveable where TItem : DbParametricItem, new()
    {
        private readonly ExcelExportDataSource dataSource;
        private bool isDirty;
        private DataSourceSelectListViewModel<TItem> list;

        public DataSourceSelectViewModel(DataSourceSelectView view, ExcelExportDataSource dataSource, IDialogHelper dialogHelper,
            IItemPropertyMapper<TItem> itemPropertyMapper, ISerializedColumns serializer) : base(view)
        {
            this.dataSource = dataSource;
            // When the serializer returns null, for example because no columns are stored yet, an
            // empty list is used so the page starts with no columns.
            var usedExcelColumns = serializer.FromString(this.dataSource.Columns) ?? new List<IExcelColumn>();
            List = new DataSourceSelectListViewModel<TItem>(new ViewFirstAttributeTreeWidgetFactory(new TreeItemViewFactory()),
                usedExcelColumns.AsList(), dialogHelper, itemPropertyMapper, IsEditable);
            // The event carries both the data source and this page, so subscribers can check
            // whether the change concerns the item they show.
            List.Changed += () => Messenger.GlobalMessenger.Publish(new ItemChangedEvent{Item = dataSource, Page = this});
        }

        public WeakEvent ColumnsChanged { get; set; } = new WeakEvent();

        public bool IsEditable => true;

        public DataSourceSelectListViewModel<TItem> List
        {
            get { return list; }
            set
            {
                // Handlers registered for this view model are detached from the previous list
                // before the swap, so a replaced list can no longer fire ColumnsChanged.
                list?.ColumnCollectionChanged.RemoveHandlerFor(this);
                list = value;
                if (list != null)
                {
                    list.ColumnCollectionChanged += () => ColumnsChanged.Fire();    
                }
            }
        }

        public bool IsDirty
        {
            // The page counts as dirty if either flag is set; the setter writes the same value to
            // both, so setting false clears both.
            get { return isDirty || List.IsDirty; }
            set
            {
                isDirty = value;
                List.IsDirty = value;
                Notify(() => IsDirty);
            }
        }

        public string[] GetColumns()
        {
            var excelColumns = List.Columns.ToList();
            // No selected columns gives null rather than an empty array, so callers must check for
            // null as well as for emptiness.
            return !excelColumns.Any() 
                ? null 
                : excelColumns.Select(x => x.Definition).ToArray();
        }
    }
}
