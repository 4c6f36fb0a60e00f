/*
 * Creates a contact for the firm selected in the scope. CanExecuteCore requires a selected firm
 * that is already saved, plus write rights on firms. ExecuteCore passes that firm to the contact
 * dialog and adds the resulting contact through the scope's Add action with a save callback. On
 * success it focuses the contact pane and selects the new contact.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class CreateFirmContactCommand : DesktopCommand
    {
        private readonly ICreateFirmContactDialogService dialogNew;
        private readonly IUserPermission user;
        private readonly DbItemPersisterBase<FirmContact> firmContactPersister;

        public CreateFirmContactCommand(Mediator scope, ICreateFirmContactDialogService dialogNew, IUserPermission user, DbItemPersisterBase<FirmContact> firmContactPersister)
            : base(scope)
        {
            this.dialogNew = dialogNew;
            this.user = user;
            this.firmContactPersister = firmContactPersister;
            // CanExecute reads both the firm selection and the firm's IsNew flag, so it is
            // refreshed on selection changes and also on item changes.
            RefreshCanExecuteWhenSelectionChange<Firm>();
            RefreshCanExecuteWhenItemChange<Firm>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_FIRM_CONTACT"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // With several firms selected, only the first one counts.
            var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();

            if (firm == null || firm.IsNew)
            {
                return false;
            }

            return user.FirmRights.HasWritePermission();
        }

        protected override void ExecuteCore(object parameter)
        {
            // ExecuteCore rechecks only for null; the IsNew and rights checks are left to
            // CanExecuteCore.
            var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();

            if (firm == null)
            {
                return;
            }

            FirmContact firmContact;
            // Cancelling the dialog or a failed Add ends the command with focus and selection
            // untouched.
            if (!dialogNew.InitiateCreating(firm, out firmContact))
            {
                return;
            }

            if (!Scope.For<FirmContact>().Add.Execute(new[] { firmContact }, x => firmContactPersister.Save(x)))
            {
                return;
            }

            Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(FirmContact)), typeof(FirmContact));
            Scope.For<FirmContact>().Selection.Set(firmContact);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteFirmPermission(this.user),
            };
        }
    }
}
