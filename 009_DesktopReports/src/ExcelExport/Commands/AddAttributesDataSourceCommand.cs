/*
 * Adds an attribute data source to the selected Excel export page. It is enabled only for a
 * selected page that is editable and already has a positive Id. Running it opens a dialog listing
 * the data sources of every page in that page's export. When the user confirms a data source and a
 * key column, the callback reads the selected page again and builds a new data source that points
 * to the chosen one by Id and to the column by its first attribute definition. The callback then
 * adds it to the page and passes it to the scope's Add action with the persister's Save.
 */
using Desktop.Common.Commands;
using Desktop.Reports.Events;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Persistence;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class AddAttributesDataSourceCommand : DesktopCommand
    {
        private readonly   ISerializedColumnsFactory serializedColumnsFactory;
        private readonly   IDbItemPersister<ExcelExportDataSource> persister;

        public AddAttributesDataSourceCommand(Mediator scope, ISerializedColumnsFactory serializedColumnsFactory, IDbItemPersister<ExcelExportDataSource> persister)
            : base(scope)
        {
            this.serializedColumnsFactory = serializedColumnsFactory;
            this.persister = persister;
        }

        public override string Title => Language.GetLang("LANG_ADD_ATTRIBUTE_DATA_SOURCE");

        protected override bool CanExecuteCore(object parameter)
        {
            var currentExcelPage = base.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            // The new data source copies this Id into PageId, so a page with Id 0 or less is
            // rejected even when it is editable.
            return currentExcelPage != null && currentExcelPage.IsEditable && currentExcelPage.Id > 0;
        }

        protected override void ExecuteCore(object parameter)
        {
            GlobalMessenger.Publish(new PreviewSelectionChangedEvent());

            var currentExcelPage = base.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            if (currentExcelPage == null) return;

            // The dialog gets every page of the owning export, including the current page, and
            // calls OnAttributeDataSourceSelected only when the user confirms.
            var viewModel = new SelectAttributeDataSourceViewModel(currentExcelPage.Export.Pages, serializedColumnsFactory, this.OnAttributeDataSourceSelected);
            DialogHelper.ShowDialog(new AttributeDataSourceDialogView { DataContext = viewModel });
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        /// <summary>
        /// The selection is read again here because this runs from the dialog's OK handler rather
        /// than from ExecuteCore, and it does nothing if no page is selected at that point.
        /// </summary>
        private void OnAttributeDataSourceSelected(ExcelExportDataSource externalDataSource, Integration.Office.ExcelExport.ExcelColumns.ExcelColumn keyColumn)
        {
            var currentExcelPage = base.Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            if (currentExcelPage == null) return;

            // ReferenceColumn takes the StringId of the key column's first attribute definition,
            // and First() throws if the column has none. With a source named Orders, Name becomes
            // the localized attribute-data-source text followed by " (Orders)".
            var exportDataSource = new ExcelExportDataSource
            {
                TargetTypeName = externalDataSource.TargetTypeName,
                ReferenceDataSourceId = externalDataSource.Id,
                ReferenceColumn = keyColumn.AttributeDefinitions.First().StringId,
                PageId = currentExcelPage.Id,
                Page = currentExcelPage,
                IsAttribute = true,
                IsEditable = externalDataSource.IsEditable,
                Name = $"{Language.GetLang("LANG_ATTRIBUTE_DATA_SOURCE")} ({externalDataSource.Name})"
            };

            // The page's in-memory DataSources collection gets the new entry before the scope adds
            // and saves it.
            currentExcelPage.DataSources.Add(exportDataSource);

            base.Scope.For<ExcelExportDataSource>().Add.Execute(exportDataSource, d => this.persister.Save(d));
        }
    }
}
