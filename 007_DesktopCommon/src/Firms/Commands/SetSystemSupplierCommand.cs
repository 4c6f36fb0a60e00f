/*
 * Firm-selection command that picks a supplier for systems. It is enabled while at least one
 * Domain.System is selected in the scope, and otherwise follows SelectFirmCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class SetSystemSupplierCommand : SelectFirmCommand
    {
        public SetSystemSupplierCommand(Mediator scope, GetMainWindow getMainWindow, Infrastructure.ORM.DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, IUserPermission userPermission)
            : base(scope, getMainWindow, firmBuilder, dialogService, firmPersister, userPermission)
        {
            // CanExecute depends on the system selection, so it is re-evaluated whenever that
            // selection changes.
            this.RefreshCanExecuteWhenSelectionChange<Domain.System>();
        }

        public override string DialogTitle
        {
            get { return Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var systems = this.Scope.For<Domain.System>().Selection.Get();
            // Any selected system is enough; neither the count nor user rights are checked here.
            return systems.Any();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static permission rule applies to this command.
            return EmptyPermissionChecks;
        }
    }
}
