/*
 * Command that deletes the selected data source of an Excel export. It is enabled only when the
 * selection provider holds a data source that is editable. It removes that item through
 * DbItemPersister and then fires the weak event with the same object so listeners can react. It
 * requires no permissions and does not check for unsaved edits.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class RemoveDataSourceCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly Infrastructure.Notification.WeakEvent<ExcelExportDataSource> handler;

        public RemoveDataSourceCommand(Mediator scope, IDataSourceSelectionProvider selection, Infrastructure.Notification.WeakEvent<ExcelExportDataSource> handler)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return this.selection.DataSource != null && this.selection.DataSource.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The item is read from the selection at run time; this relies on CanExecuteCore
            // having found it non-null and editable.
            var item = this.selection.DataSource;
            new DbItemPersister<ExcelExportDataSource>().Delete(item);
            // Listeners are notified only after the Delete call has returned.
            this.handler.Fire(item);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
