/*
 * Backs the column-selection page of an Excel export data source for item type TItem. It reads the
 * saved column list from the data source into a DataSourceSelectListViewModel and switches the
 * Detail editor to match the selected column. It reports any list change on the global messenger
 * as an ItemChangedEvent. GetColumns turns the list back into definition strings for saving.
 */
using System.Linq;
using System.Collections.Generic;
using Domain;
using Desktop.Common.ExcelExport.Views;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;
using IExcelColumn = Integration.Office.ExcelExport.ExcelColumns.IExcelColumn;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class DataSourceSelectViewModel<TItem> : ViewModelBase<DataSourceSelectView>, IPageSelect, ISaveable
        where TItem : DbParametricItem, new()
    {
        private readonly ExcelExportDataSource dataSource;

        private bool isDirty;

        public DataSourceSelectViewModel(DataSourceSelectView view, ExcelExportDataSource dataSource)
            : base(view)
        {
            this.dataSource = dataSource;

            // A data source with no stored columns opens with an empty list.
            var columns = SerializedColumns.FromString<TItem>(dataSource.Columns) ?? new List<IExcelColumn>();

            this.List = new DataSourceSelectListViewModel<TItem>(columns, IsEditable);
            this.List.SelectionChanged += this.OnSelectionChanged;
            // Any marked change in the list is published with this data source and page, so other
            // views listening for ItemChangedEvent can react.
            this.List.Changed += () =>
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new ItemChangedEvent { Item = this.dataSource, Page = this });
        }

        public bool IsEditable
        {
            get
            {
                return this.dataSource.IsEditable;
            }
        }

        public DataSourceSelectListViewModel<TItem> List { get; private set; }

        public IDataSourceSelectDetailViewModel Detail { get; private set; }

        /// <summary>
        /// True if either this page or the list has unsaved changes. The page's own flag is set
        /// when the detail editor reports a change. Setting the value writes it to both.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.isDirty || this.List.IsDirty;
            }

            set
            {
                this.isDirty = value;
                this.List.IsDirty = value;

                this.Notify(() => this.IsDirty);
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when there are no columns. Otherwise it returns
        /// each column's Definition in list order.
        /// </summary>
        public string[] GetColumns()
        {
            var columns = this.List.Columns.ToList();

            if (!columns.Any())
            {
                return null;
            }

            return columns.Select(x => x.Definition).ToArray();
        }

        /// <summary>
        /// Unhooks the previous detail editor before choosing a new one, so an old editor can no
        /// longer mark this page dirty. A fixed-value column gets an editor that can call
        /// RefreshList, and a composite gets its own editor.
        /// </summary>
        private void OnSelectionChanged(IExcelColumn column)
        {
            if (this.Detail != null)
            {
                this.Detail.Changed -= this.OnChanged;
            }

            if (column is FixedValueExcelColumn)
            {
                this.Detail = new FixedColumnDetailViewModel(new FixedColumnDetailView(), this.RefreshList);
            }

            if (column is CompositeExcelColumn)
            {
                this.Detail = new CompositeColumnDetailViewModel<TItem>(new CompositeColumnDetailView());
            }

            // Plain columns and an empty selection have nothing to edit, so no detail is shown.
            if (column is ExcelColumn || column == null)
            {
                this.Detail = null;
            }

            if (this.Detail != null)
            {
                this.Detail.Column = column;
                this.Detail.Changed += this.OnChanged;
            }

            this.Notify(() => this.Detail);
        }

        private void OnChanged()
        {
            this.IsDirty = true;
        }

        private void RefreshList()
        {
            List.RefreshList();
        }
    }
}
