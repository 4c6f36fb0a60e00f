/*
 * Deletes the firms selected in the scope once the user confirms. CanExecuteCore queries the
 * database once for each selected firm, looking for firms whose parent foreign key equals that
 * firm's Id, and disables the command at the first hit. ExecuteCore builds a confirmation text,
 * hands the delete of the Firm selection to ErrorHandledDelete, and then clears the FirmContact
 * selection.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    /// <summary>
    /// Deletes the selected firms after a confirmation, and is enabled only while none of the
    /// selected firms has child firms.
    /// </summary>
    public class DeleteFirmCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly DbItemBuilder<Firm> firmBuilder;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteFirmCommand(Mediator scope, IUserPermission userPermission, DbItemBuilder<Firm> firmBuilder, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermission = userPermission;
            this.firmBuilder = firmBuilder;
            RefreshCanExecuteWhenSelectionChange<Firm>();
            // Item-change refreshes re-run the child queries when a selected firm changes, not
            // only when the selection itself does.
            RefreshCanExecuteWhenItemChange<Firm>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE_FIRM"); }
        }

        private bool UserHasPermission
        {
            get { return userPermission.FirmRights <= PermissionLevel.Write; }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var firms = Scope.For<Firm>().Selection.Get();
            var firm = firms.FirstOrDefault();

            if (firm == null || !UserHasPermission)
            {
                return false;
            }

            // The mapper supplies the foreign key definition of the ParentFirm relation, so the
            // filter is built from mapping metadata.
            var firmReferenceResolver = DbItemMapperManager.GetInstance<Firm>();
            // Every selected firm is checked for children.
            foreach (var selectedFirm in firms)
            {
                var filterOnParent = new DbFilterAttribute(firmReferenceResolver.GetRelation<Firm>(x => x.ParentFirm)
                    .ForeignKeyDefinition, selectedFirm.Id);

                // Any returned row means this firm is the parent of another firm, and the whole
                // selection is then refused.
                if (firmBuilder.GetItemsDefaultAttributes(new DbFilter(filterOnParent)).Any())
                {
                    return false;
                }
            }

            return true;
        }

        protected override void ExecuteCore(object parameter)
        {
            var firms = Scope.For<Firm>().Selection.Get();

            // A single firm is named in the prompt, while several are counted. For example, 3
            // selected firms format LANG_CONFIRM_DELETE_FIRMS with 3.
            var description = firms.Count == 1
                ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM"), firms.First().Name)
                : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRMS"), firms.Count);

            var delete = new WpfUtilWrapper().ConfirmDelete(description);

            // Declining the confirmation returns before anything is deleted or cleared.
            if (!delete)
            {
                return;
            }

            this.ErrorHandledDelete<Firm>(sqlExecuter);

            // The contact selection is cleared once ErrorHandledDelete returns, so no contact
            // stays selected from the firms just deleted.
            Scope.For<FirmContact>().Selection.Clear();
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
