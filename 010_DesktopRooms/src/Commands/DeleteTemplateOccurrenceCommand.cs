/*
 * Deletes the selected template occurrences after a confirmation prompt. The command is enabled
 * only while template occurrences have focus, at least one is selected, none is null or still
 * unsaved, and the current user can edit every one. Execution checks the same rules again. It then
 * lets before-delete listeners veto the deletion and asks the user to confirm. The occurrences are
 * deleted through the service. Only if that succeeds are after-delete listeners notified and the
 * selection cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.TemplateOccurrences;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Language = Languages.Language;

namespace Desktop.Rooms.Commands
{
    public class DeleteTemplateOccurrenceCommand : DesktopCommand
    {
        private readonly IUserPermission currentUser;
        private readonly IDeleteTemplateOccurrenceService deleteTemplateOccurrenceService;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;

        public DeleteTemplateOccurrenceCommand(Mediator scope, 
                                                    IUserPermission currentUser, 
                                                    IDeleteTemplateOccurrenceService deleteTemplateOccurrenceService,
                                                    HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission)
            : base(scope)
        {
            this.currentUser = currentUser;
            this.deleteTemplateOccurrenceService = deleteTemplateOccurrenceService;
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            // The enabled state depends on the occurrence selection, occurrence contents and
            // focus, so each of these triggers a refresh.
            RefreshCanExecuteWhenSelectionChange<TemplateOccurrence>();
            RefreshCanExecuteWhenItemChange<TemplateOccurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE_OCCURRENCE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // HasValidSelection runs first, and the && short-circuits. HasSufficientPermissions
            // therefore never sees a null occurrence.
            return HasValidSelection() && HasSufficientPermissions();
        }

        protected override void ExecuteCore(object parameter)
        {
            // The rules are checked again because state can change between the enabled check and
            // the click. The || short-circuit keeps the same order as in CanExecuteCore.
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            var occurrences = Scope.For<TemplateOccurrence>().Selection.Get();

            // A false result from the before-delete event vetoes the deletion before the user is
            // asked anything.
            if (!Scope.For<TemplateOccurrence>().Delete.FireBefore(occurrences))
            {
                return;
            }

            // With three selected, the plural text is formatted with 3. With exactly one, the text
            // is formatted with that occurrence's Label.
            var confirmationMessage = occurrences.Count > 1
                                          ? Language.GetLang("LANG_DELETE_OCCURRENCES").FormatWith(occurrences.Count)
                                          : Language.GetLang("LANG_DELETE_NAMED_OCCURRENCE").FormatWith(occurrences.First().Label);

            if (!new WpfUtilWrapper().ConfirmDelete(confirmationMessage))
            {
                return;
            }

            // After-delete notification and clearing the selection happen only when the service
            // reports success. On failure the selection stays.
            if (deleteTemplateOccurrenceService.DeleteTemplateOccurrences(occurrences))
            {
                Scope.For<TemplateOccurrence>().Delete.FireAfter(occurrences);
                Scope.For<TemplateOccurrence>().Selection.Clear();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { atLeastLimitedEquipmentPermission };
        }

        /// <summary>
        /// Focus must be on template occurrences. Otherwise a stale occurrence selection would
        /// enable deletion from an unrelated view.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof (TemplateOccurrence))
            {
                return false;
            }
            var selection = Scope.For<TemplateOccurrence>().Selection.Get();
            // Occurrences that are still new have not been saved yet, so they are excluded from
            // deletion.
            return selection.Any() && selection.All(occurrence => occurrence != null && !occurrence.IsNew);
        }

        private bool HasSufficientPermissions()
        {
            // Every selected occurrence must be writable for the current user; a single read-only
            // one disables the whole deletion.
            return Scope.For<TemplateOccurrence>().Selection.Get().All(occurrence => !occurrence.IsReadOnly(currentUser));
        }
    }
}
