/*
 * Creates a firm through a dialog, saves it, and brings it into view. ExecuteCore lets
 * ICreateFirmDialogService fill in a new Firm. Only if the dialog reports success is the firm
 * passed to the scope's Add action, whose callback saves it with the persister. Only if that Add
 * succeeds is focus moved to the firm pane and the new firm selected; a cancelled dialog changes
 * nothing.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class CreateFirmCommand : DesktopCommand
    {
        private readonly ICreateFirmDialogService service;
        private readonly IUserPermission user;
        private readonly DbItemPersisterBase<Firm> firmPersister;

        public CreateFirmCommand(Mediator scope, ICreateFirmDialogService service, IUserPermission user, DbItemPersisterBase<Firm> firmPersister)
            : base(scope)
        {
            this.service = service;
            this.user = user;
            this.firmPersister = firmPersister;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_FIRM"); }
        }

        private bool UserHasPermissions
        {
            // Enablement depends only on the user's firm rights and not on any selection, which is
            // why the constructor subscribes to no change events.
            get { return user.FirmRights.HasWritePermission(); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return UserHasPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            Firm firm;
            if (service.InitiateCreating(out firm))
            {
                if (Scope.For<Firm>().Add.Execute(new[] { firm }, f => firmPersister.Save(f)))
                {
                    Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Firm)), typeof(Firm));
                    Scope.For<Firm>().Selection.Set(firm);
                }
            }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Static rule requiring at least write rights on firms, alongside the dynamic check in
            // CanExecuteCore.
            return new System.Collections.Generic.List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteFirmPermission(this.user),
            };
        }
    }
}
