/*
 * Adds a data source to the selected page, defaulting to the first entry of
 * DomainTypeMapper.AvailableTypesAsDataSource. After the unsaved-edits check it saves the page if
 * it is new. It then builds and saves the data source linked to that page and fires the handler
 * event with it.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using SYVARO.ExcelExport.Domain;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;
using ExcelExportDataSource = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource;

namespace SYVARO.ExcelExport.Commands
{
    internal class AddDataSourceCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<ExcelExportDataSource> handler;
        private readonly System.Func<bool> detailIsDirty;

        public AddDataSourceCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportDataSource> handler, System.Func<bool> detailIsDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.detailIsDirty = detailIsDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_DATA_SOURCE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Only an editable page is required; a page that is still new is accepted, because
            // ExecuteCore saves it first.
            return selection.Page != null && selection.Page.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (detailIsDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var page = selection.Page;
            // The page has to be stored before the data source is built, since PageId copies
            // page.Id.
            if (page.IsNew)
            {
                var persister = new DbItemPersister<global::Domain.ExcelExportPage>();
                persister.Save(page);
            }

            // Item1 is the type, turned into its stored name through NameToTypeMapping, and Item2
            // becomes the initial name; First throws if no types are available.
            var firstTypeAsDataSource = DomainTypeMapper.AvailableTypesAsDataSource.First();
            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = NameToTypeMapping.GetNameForType(firstTypeAsDataSource.Item1),
                Name = firstTypeAsDataSource.Item2,
                PageId = page.Id,
                Page = page
            };

            var persister2 = new DbItemPersister<ExcelExportDataSource>();
            persister2.Save(dataSource);

            // Listeners get the saved data source, as in the attribute variant.
            handler.Fire(dataSource);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
