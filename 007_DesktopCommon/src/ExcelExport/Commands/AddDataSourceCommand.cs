/*
 * Adds a default data source to the selected editable page. ExecuteCore refuses to run while the
 * detail view is dirty. It saves the page first when the page is new, so the page's Id can be
 * stored on the data source. It then takes the first entry of
 * DomainTypeMapper.AvailableTypesAsDataSource as target type and name, saves the data source and
 * fires the weak event with it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class AddDataSourceCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly WeakEvent<ExcelExportDataSource> handler;
        private readonly System.Func<bool> detailIsDirty;

        public AddDataSourceCommand(Mediator scope, IDataSourceSelectionProvider selection, IDbItemPersisterFactory persisterFactory, WeakEvent<ExcelExportDataSource> handler, System.Func<bool> detailIsDirty) : base(scope)
        {
            this.selection = selection;
            this.persisterFactory = persisterFactory;
            this.handler = handler;
            this.detailIsDirty = detailIsDirty;
        }

        public override string Title => Language.GetLang("LANG_ADD_DATA_SOURCE");

        protected override bool CanExecuteCore(object parameter)
        {
            // A page that has not been saved yet is allowed here, because ExecuteCore saves it
            // before using its Id.
            return selection.Page != null && selection.Page.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            var pagePersister = persisterFactory.Get<ExcelExportPage>();
            var dsPersister = persisterFactory.Get<ExcelExportDataSource>();

            if (detailIsDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }
            var page = this.selection.Page;

            // The page must be persisted before its Id is copied into PageId below.
            if (page.IsNew)
            {
                pagePersister.Save(page);
            }

            // The first available type is the default; Item1 is the type and Item2 its display
            // name. First throws if the list is empty.
            var typeInfo = DomainTypeMapper.AvailableTypesAsDataSource.First();

            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = NameToTypeMapping.GetNameForType(typeInfo.Item1),
                Name = typeInfo.Item2,
                PageId = page.Id,
                Page = page
            };

            dsPersister.Save(dataSource);

            // Fired after Save, so listeners get the data source that has just been stored.
            this.handler.Fire(dataSource);
        }
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
