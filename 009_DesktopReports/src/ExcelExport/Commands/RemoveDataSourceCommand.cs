/*
 * Deletes the first selected Excel export data source when it is editable. The source is first
 * detached from its page's DataSources list. It is then handed to the scope's Delete operation,
 * whose callback deletes it through the persister.
 */
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class RemoveDataSourceCommand : DesktopCommand
    {
        readonly IDbItemPersisterFactory persisterFactory;

        public RemoveDataSourceCommand(Mediator scope, 
            IDbItemPersisterFactory persisterFactory) : base(scope)
        {
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Language.GetLang("LANG_DELETE");

        protected override bool CanExecuteCore(object parameter)
        {
            var dataSource = Scope.For<ExcelExportDataSource>().Selection.Get()
                .FirstOrDefault();
            return dataSource != null && dataSource.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            var dataSourcePersister = this.persisterFactory.Get<ExcelExportDataSource>();
            var dataSource = Scope.For<ExcelExportDataSource>().Selection.Get().FirstOrDefault();
            // The selection is read again here, so an empty selection at execute time ends the
            // command without changes.
            if (dataSource == null)
            {
                return;
            }

            // The page's in-memory list is updated before, and independently of, the persisted
            // delete below.
            dataSource.Page.DataSources.Remove(dataSource);
            this.Scope.For<ExcelExportDataSource>().Delete
                .Execute(dataSource, dataSourceVm => dataSourcePersister.Delete(dataSourceVm));
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
