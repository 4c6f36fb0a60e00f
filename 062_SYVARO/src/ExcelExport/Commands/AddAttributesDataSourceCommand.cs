/*
 * Adds an attribute data source to the selected page. After checking that no unsaved detail edits
 * are pending, it loads every page of the same export and opens a selection dialog. The dialog's
 * view model calls back with the chosen data source and key column. The callback builds a new
 * attribute data source that references the chosen one, saves it and fires the handler event.
 * Nothing is saved unless the dialog invokes the callback.
 */
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Windows;
using SYVARO.ExcelExport.Domain.ExcelExport;
using ExcelExportDataSource = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource;
using SYVARO.ExcelExport.Domain;
using SYVARO.ExcelExport.ExcelColumns;
using SYVARO.ExcelExport.ViewModels;
using SYVARO.ExcelExport.Views;
using Domain;

namespace SYVARO.ExcelExport.Commands
{
    internal class AddAttributesDataSourceCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<ExcelExportDataSource> handler;
        /// <summary>
        /// Called before executing; true means the detail view holds unsaved edits, and the command
        /// then stops with a message.
        /// </summary>
        private readonly System.Func<bool> isDetailDirty;

        public AddAttributesDataSourceCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportDataSource> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_ATTRIBUTE_DATA_SOURCE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Requires an editable page with a positive Id, because the new data source takes
            // page.Id as its PageId; unlike the plain add command, this one does not save a new
            // page first.
            return selection.Page != null && selection.Page.IsEditable && selection.Page.Id > 0;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var page = selection.Page;

            // All pages are loaded and then filtered in memory to those of the selected page's
            // export; they go to the dialog view model together with the callback.
            var pages = DbItemMapperBuilder.Create<global::Domain.ExcelExportPage>().GetAllItems()
                .Where(x => x.ExcelExportId == page.ExcelExportId)
                .ToList();
            var viewModel = new SelectAttributeDataSourceViewModel(pages, OnAttributeDataSourceSelected);

            var view = new AttributeDatasourceDialogView { DataContext = viewModel };
            // The dialog's return is not examined; saving happens only inside
            // OnAttributeDataSourceSelected.
            DialogHelper.ShowDialog(view);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        /// <summary>
        /// The page is read from the selection again when the callback runs. ReferenceColumn takes
        /// the StringId of the key column's first attribute definition, and First throws if the
        /// column has none.
        /// </summary>
        private void OnAttributeDataSourceSelected(ExcelExportDataSource externalDataSource, ExcelColumn keyColumn)
        {
            var page = selection.Page;
            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = externalDataSource.TargetTypeName,
                ReferenceDataSourceId = externalDataSource.Id,
                ReferenceColumn = keyColumn.AttributeDefinitions.First().StringId,
                PageId = page.Id,
                Page = page,
                IsAttribute = true
            };
            // The name is the localized label plus, in parentheses, the Item2 text of the first
            // available type whose Item1 equals the new source's TargetType; First throws when no
            // entry matches.
            dataSource.Name = Language.GetLang("LANG_ATTRIBUTE_DATA_SOURCE") + " (" + DomainTypeMapper.AvailableTypesAsDataSource.First(t => t.Item1 == dataSource.TargetType).Item2 + ")";
            var persister = new DbItemPersister<ExcelExportDataSource>();
            persister.Save(dataSource);

            // Saving comes before firing, so listeners receive the data source as stored.
            handler.Fire(dataSource);
        }
    }
}
