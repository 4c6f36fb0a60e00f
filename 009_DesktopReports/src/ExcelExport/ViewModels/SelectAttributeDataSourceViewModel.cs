/*
 * Backs the dialog for choosing a key column. The user picks a page, then one of its data sources,
 * then one of that data source's columns. OK closes the dialog and hands the data source and
 * column to the callback. The selections cascade: setting a page clears the data source, and
 * clearing the data source clears the column. Each setter raises change notifications for the
 * dependent lists and the enabled flags. Columns are deserialized from the data source's stored
 * Columns string each time they are read.
 */
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class SelectAttributeDataSourceViewModel : ViewModelBase
    {
        private readonly   ISerializedColumnsFactory serializedColumnsFactory;
        private readonly   Action<ExcelExportDataSource, ExcelColumn> callback;
        
        private readonly   IList<ExcelExportDataSource> dataSources;
        private            ExcelExportPage selectedExcelPage;
        private            ExcelExportDataSource selectedDataSource;
        private            ExcelColumn selectedColumn;

        public SelectAttributeDataSourceViewModel(IList<ExcelExportPage> allPages, ISerializedColumnsFactory serializedColumnsFactory, Action<ExcelExportDataSource, ExcelColumn> callback)
        {
            this.callback = callback;

            // Every page's data sources are gathered into one list, which DataSources filters by
            // PageId.
            dataSources = allPages.SelectMany(p => p.DataSources).AsListOrEmpty();
            // Only pages with at least one non-attribute data source are offered; a page holding
            // only attribute data sources is left out. On a listed page, attribute data sources
            // still appear in DataSources.
            ExcelPages  = allPages.Where(x => dataSources.Where(y => y.PageId == x.Id).Any(y => !y.IsAttribute)).ToList();

            OKCommand     = new DelegateCommand(o => this.OnOk());
            CancelCommand = new DelegateCommand(o => this.OnCancel());
            this.serializedColumnsFactory = serializedColumnsFactory;
        }

        public IList<ExcelExportPage> ExcelPages { get; }

        public DelegateCommand OKCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public ExcelExportPage SelectedExcelPage
        {
            get { return this.selectedExcelPage; }
            set
            {
                this.selectedExcelPage = value;

                // Going through the property setter also clears SelectedColumn, so changing the
                // page resets both lower selections.
                this.SelectedDataSource = null;

                this.Notify(() => this.SelectedExcelPage);

                //reset data source
                this.Notify(() => this.DataSources);
                this.Notify(() => this.SelectedDataSource);

                //reset columns
                this.Notify(() => this.Columns);
                this.Notify(() => this.SelectedColumn);

                this.Refresh();
            }
        }

        public IList<ExcelExportDataSource> DataSources
        {
            get
            {
                if (this.SelectedExcelPage == null)
                {
                    return new List<ExcelExportDataSource>();
                }

                // A new filtered list is built on each read, and IsDataSourcesEnabled reads it
                // again.
                return this.dataSources.Where(x => x.PageId == this.SelectedExcelPage.Id).ToList();
            }
        }

        public ExcelExportDataSource SelectedDataSource
        {
            get { return this.selectedDataSource; }
            set
            {
                this.selectedDataSource = value;

                this.SelectedColumn = null;

                this.Notify(() => this.SelectedDataSource);
                this.Notify(() => this.Columns);
                this.Notify(() => this.SelectedColumn);

                this.Refresh();
            }
        }

        public IList<ExcelColumn> Columns
        {
            get
            {
                if (this.SelectedDataSource == null)
                {
                    return new List<ExcelColumn>();
                }

                // Deserializes on every call, including calls through IsColumnsEnabled. A null
                // result becomes an empty list, and entries that are not ExcelColumn are dropped.
                var exportColumns = serializedColumnsFactory.Create(this.SelectedDataSource.TargetType).FromString(this.SelectedDataSource.Columns);

                return exportColumns?.OfType<ExcelColumn>().ToList() ?? new List<ExcelColumn>();
            }
        }

        public ExcelColumn SelectedColumn
        {
            get { return this.selectedColumn; }
            set
            {
                this.selectedColumn = value;

                this.Notify(() => this.SelectedColumn);
                // OK depends only on a column being chosen, and choosing a column implies a data
                // source is chosen.
                this.Notify(() => this.IsOkEnabled);
            }
        }

        public bool IsDataSourcesEnabled => this.DataSources.Any();

        public bool IsColumnsEnabled => this.Columns.Any();

        public bool IsOkEnabled => this.SelectedColumn != null;

        private void OnOk()
        {
            // The dialog closes before the callback runs, and the callback receives the current
            // data source and column.
            this.Close();

            this.callback(this.SelectedDataSource, this.selectedColumn);
        }

        private void OnCancel()
        {
            this.Close();
        }

        /// <summary>
        /// Re-evaluates the three enabled flags after a page or data source change.
        /// </summary>
        private void Refresh()
        {
            this.Notify(() => this.IsDataSourcesEnabled);
            this.Notify(() => this.IsColumnsEnabled);
            this.Notify(() => this.IsOkEnabled);
        }
    }
}
