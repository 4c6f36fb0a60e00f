/*
 * Deletes the selected firm contacts after a confirmation prompt. CanExecuteCore requires a saved
 * firm and a saved contact to be selected, plus a firm-rights comparison. ExecuteCore builds the
 * prompt from the contact selection and, when the user confirms, passes the FirmContact selection
 * to ErrorHandledDelete.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class DeleteFirmContactCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteFirmContactCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermission = userPermission;
            // CanExecute depends on both selections and on each selected item's IsNew flag, hence
            // the four subscriptions.
            RefreshCanExecuteWhenSelectionChange<Firm>();
            RefreshCanExecuteWhenSelectionChange<FirmContact>();
            RefreshCanExecuteWhenItemChange<Firm>();
            RefreshCanExecuteWhenItemChange<FirmContact>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE_FIRM_CONTACT"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();

            if (firm == null || firm.IsNew)
            {
                return false;
            }

            // With several contacts selected, the IsNew test is made on the first one only.
            var firmContact = Scope.For<FirmContact>().Selection.Get().FirstOrDefault();

            if (firmContact == null || firmContact.IsNew)
            {
                return false;
            }

            return userPermission.FirmRights <= PermissionLevel.Write;
        }

        protected override void ExecuteCore(object parameter)
        {
            var firmContacts = Scope.For<FirmContact>().Selection.Get();

            // A single contact is named by FullName, while several are counted. For example, 4
            // contacts format LANG_CONFIRM_DELETE_FIRM_CONTACTS with 4.
            var description = firmContacts.Count == 1
                ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM_CONTACT"),
                    firmContacts.First().FullName)
                : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM_CONTACTS"), firmContacts.Count);

            var delete = new WpfUtilWrapper().ConfirmDelete(description);

            // Declining the confirmation leaves everything as it is.
            if (!delete)
            {
                return;
            }

            // Unlike the firm delete, no other selection is cleared afterwards.
            this.ErrorHandledDelete<FirmContact>(sqlExecuter);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteFirmPermission(this.userPermission),
            };
        }
    }
}
