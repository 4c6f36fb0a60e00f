/*
 * Dialog view model for picking one column of one data source. The constructor loads the data
 * sources of all given pages in a single query. It offers only the pages that have at least one
 * data source with IsAttribute false. The user then chooses a page, a data source and a column in
 * that order. Choosing at a higher level clears the choices below it through the setters. OK
 * closes the dialog and passes the chosen data source and column to the callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using System.Linq.Expressions;
using System.Globalization;

namespace Desktop.Common.ExcelExport.ViewModels {

    /// <summary>
    /// The ViewModel for the editing of one data source.
    /// </summary>
    public class SelectAttributeDataSourceViewModel : ViewModelBase {
        private readonly Action<ExcelExportDataSource, Integration.Office.ExcelExport.ExcelColumns.ExcelColumn> callback;
        private readonly IList<ExcelExportDataSource> dataSources;
        private readonly IDbItemMapperBuilder<ExcelExportDataSource> builder;
        private ExcelExportPage selectedExcelPage;
        private ExcelExportDataSource selectedDataSource;
        private Integration.Office.ExcelExport.ExcelColumns.ExcelColumn selectedColumn;

        public SelectAttributeDataSourceViewModel(IList<ExcelExportPage> allPages, Action<ExcelExportDataSource, Integration.Office.ExcelExport.ExcelColumns.ExcelColumn> callback, IDbItemMapperBuilder<ExcelExportDataSource> builder) {
            this.callback = callback;
            this.builder = builder;

            // Joins the page ids using the invariant culture, so ids 3 and 7 give the filter
            // excel_export_page_id IN (3,7). Aggregate throws if allPages is empty.
            dataSources = builder.GetItems(builder.GetDefaultAttributeDefinitions(),new DbFilter("excel_export_page_id IN ("+ allPages.Select(x => x.Id.ToString(CultureInfo.InvariantCulture)).Aggregate((s, x) => s + "," + x) + ")"), 0, 0);
            
            // A page without any data sources is also dropped, because Any is false on an empty
            // sequence.
            ExcelPages = allPages.Where(x=>dataSources.Where(y=>y.PageId == x.Id).Any(y => y.IsAttribute == false)).ToList();

            OKCommand = new DelegateCommand(o => OnOk());
            CancelCommand = new DelegateCommand(o => OnCancel());
        }

        public IList<ExcelExportPage> ExcelPages { get; private set; }
        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public ExcelExportPage SelectedExcelPage {
            get { return selectedExcelPage; }
            set {
                selectedExcelPage = value;
                // Assigning through the property also clears SelectedColumn in the
                // SelectedDataSource setter, so a page change resets both lower levels.
                SelectedDataSource = null;
                Notify(() => SelectedExcelPage);
                Notify(() => DataSources);
                Notify(() => SelectedDataSource);
                Notify(() => Columns);
                Notify(() => SelectedColumn);
                Refresh();
            }
        }
        public IList<ExcelExportDataSource> DataSources {
            get {
                if (SelectedExcelPage == null)
                {
                    return new List<ExcelExportDataSource>();
                }
                // Recomputed on every read from the list loaded in the constructor; nothing is
                // queried again.
                return dataSources.Where(x => x.PageId == SelectedExcelPage.Id).ToList();
            }
        }
        public ExcelExportDataSource SelectedDataSource {
            get { return selectedDataSource; }
            set {
                selectedDataSource = value;
                SelectedColumn = null;
                Notify(() => SelectedDataSource);
                Notify(() => Columns);
                Notify(() => SelectedColumn);
                Refresh();
            }
        }
        public IList<Integration.Office.ExcelExport.ExcelColumns.ExcelColumn> Columns {
            get {
                if (SelectedDataSource == null)
                {
                    return new List<Integration.Office.ExcelExport.ExcelColumns.ExcelColumn>();
                }
                // FromString is generic over the data source's TargetType, which is only known at
                // run time as a Type. Reflection therefore builds and invokes the static method
                // with the serialized Columns string.
                var dataSource = typeof(Integration.Office.ExcelExport.ExcelColumns.SerializedColumns).GetMethod("FromString").MakeGenericMethod(SelectedDataSource.TargetType).Invoke(null, new object[] { SelectedDataSource.Columns });
                var columns = dataSource as IList<Integration.Office.ExcelExport.ExcelColumns.IExcelColumn>;
                // A result that is not an IList of IExcelColumn gives an empty list. Otherwise
                // only ExcelColumn instances are kept, so other column types cannot be chosen.
                if (columns == null) {
                    return new List<Integration.Office.ExcelExport.ExcelColumns.ExcelColumn>();
                }
                return columns.OfType<Integration.Office.ExcelExport.ExcelColumns.ExcelColumn>().ToList();
            }
        }
        public Integration.Office.ExcelExport.ExcelColumns.ExcelColumn SelectedColumn {
            get { return selectedColumn; }
            set {
                selectedColumn = value;
                Notify(() => SelectedColumn);
                Notify(() => IsOkEnabled);
            }
        }
        public bool IsDataSourcesEnabled {
            get {
                return DataSources.Any();
            }
        }
        public bool IsColumnsEnabled {
            get {
                return Columns.Any();
            }
        }
        /// <summary>
        /// OK depends only on a chosen column, which the setters can keep only while a page and a
        /// data source are also chosen.
        /// </summary>
        public bool IsOkEnabled {
            get {
                return SelectedColumn != null;
            }
        }

        private void OnOk() {
            // The dialog closes before the callback runs, so the callback works after the dialog
            // is gone.
            Close();
            callback(SelectedDataSource, selectedColumn);
        }

        private void OnCancel() {
            Close();
        }

        private void Refresh() {
            Notify(() => IsDataSourcesEnabled);
            Notify(() => IsColumnsEnabled);
            Notify(() => IsOkEnabled);
        }
    }
}
