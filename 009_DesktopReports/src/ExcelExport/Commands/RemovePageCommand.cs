/*
 * Deletes the first selected Excel export page when it is editable. The persister's delete runs
 * first. Only when that reports success is the page removed from its export's Pages list and
 * announced through Delete.FireAfter.
 */
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class RemovePageCommand : DesktopCommand
    {
        private readonly IDbItemPersisterFactory persisterFactory;

        public RemovePageCommand(Mediator scope, 
            IDbItemPersisterFactory persisterFactory) : base(scope)
        {
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Languages.Language.GetLang("LANG_DELETE");

        protected override bool CanExecuteCore(object parameter)
        {
            var page = Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            return page != null && page.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            var persister = this.persisterFactory.Get<ExcelExportPage>();
            var page = Scope.For<ExcelExportPage>().Selection.Get().FirstOrDefault();
            if (page == null)
            {
                return;
            }

            // A false result from the persister leaves the in-memory export and the scope's
            // listeners untouched.
            if (persister.Delete(page))
            {
                page.Export.Pages.Remove(page);
                Scope.For<ExcelExportPage>().Delete.FireAfter(page);
            }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
