/*
 * Adds an attribute data source to the selected page, which must already have a positive Id.
 * ExecuteCore stops with a message while the detail view has unsaved changes. Otherwise it opens a
 * dialog whose view model receives every page of the same export and a data source mapper builder.
 * The dialog calls OnAttributeDataSourceSelected back with the chosen source and key column. That
 * callback builds the new data source, saves it and announces it through the weak event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Desktop.Common.ExcelExport.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class AddAttributesDataSourceCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        /// <summary>
        /// Fired with each newly saved data source so listeners can pick it up.
        /// </summary>
        private readonly WeakEvent<ExcelExportDataSource> handler;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        /// <summary>
        /// Returns true while the detail editor holds unsaved edits; it is checked before anything
        /// is created.
        /// </summary>
        private readonly System.Func<bool> isDetailDirty;
        private readonly IDbItemPersister<ExcelExportDataSource> persister;

        public AddAttributesDataSourceCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportDataSource> handler,
            System.Func<bool> isDetailDirty, IDbItemMapperBuilderFactory builderFactory, IDbItemPersister<ExcelExportDataSource> persister) : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
            this.builderFactory = builderFactory;
            this.persister = persister;
        }

        public override string Title => Language.GetLang("LANG_ADD_ATTRIBUTE_DATA_SOURCE");

        protected override bool CanExecuteCore(object parameter)
        {
            // This command never saves the page itself, so it needs a page with a positive Id to
            // copy into PageId.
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
            // Offers only the pages that belong to the selected page's own export.
            var viewArgs = new SelectAttributeDataSourceViewModel(builderFactory.Get<ExcelExportPage>().GetAllItems().Where(x => x.ExcelExportId == page.ExcelExportId).ToList(), OnAttributeDataSourceSelected, builderFactory.Get<ExcelExportDataSource>());

            var view = new AttributeDataSourceDialogView {DataContext = viewArgs};
            DialogHelper.ShowDialog(view);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }

        /// <summary>
        /// The new data source points back at the chosen one through ReferenceDataSourceId and keys
        /// on the StringId of the key column's first attribute definition. First throws if that
        /// column has no attribute definitions.
        /// </summary>
        private void OnAttributeDataSourceSelected(ExcelExportDataSource externalDataSource, ExcelColumn keyColumn)
        {
            var page = this.selection.Page;

            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = externalDataSource.TargetTypeName,
                ReferenceDataSourceId = externalDataSource.Id,
                ReferenceColumn = keyColumn.AttributeDefinitions.First().StringId,
                PageId = page.Id,
                Page = page,
                IsAttribute = true
            };
            // TargetType is read after the initializer has set TargetTypeName. The display label
            // that AvailableTypesAsDataSource gives for that type becomes the name suffix, and
            // First throws if no entry matches.
            dataSource.Name =
                Language.GetLang("LANG_ATTRIBUTE_DATA_SOURCE") + " (" +
                DomainTypeMapper.AvailableTypesAsDataSource.First(t => t.Item1 == dataSource.TargetType).Item2 + ")";

            persister.Save(dataSource);

            // Listeners receive the data source only after it has been saved.
            handler.Fire(dataSource);
        }
    }
}
