/*
 * Connects the currently selected occurrences to a system chosen or newly named in the
 * connect-to-system dialog. CanExecuteCore and ExecuteCore share HasValidSelection and
 * HasSufficientPermissions. After a confirmed dialog, SaveAndReturnNewSystem saves the dialog's
 * occurrence and returns the target system, which may still be unsaved. CreateSystemMembership
 * then persists a new system, links the selected occurrences through the membership service, fires
 * add or edit notifications and a structure-change event, and reselects the occurrences.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Systems.SelectComponent;
using Domain;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Systems.Commands {
    public class AddToSystemCommand : DesktopCommand {
        private readonly GetMainWindow getMainWindow;
        private readonly Func<AddToSystemViewModel> getDialog;
        private readonly Lazy<IDbItemPersister<Domain.System>> systemPersister;
        private readonly Lazy<IDbItemPersister<Occurrence>> occurrencePersister;
        private readonly IUser currentUser;
        private readonly Lazy<IAddOccurrencesToSystemService> addOccurrencesToSystemService;
        private readonly IDialogHelper dialogHelper;
        private readonly IProject project;

        public AddToSystemCommand(
            Mediator scope,
            Func<AddToSystemViewModel> getDialog,
            GetMainWindow getMainWindow,
            Lazy<IDbItemPersister<Domain.System>> systemPersister,
            IUser currentUser,
            Lazy<IAddOccurrencesToSystemService> addOccurrencesToSystemService,
            IProject project,
            Lazy<IDbItemPersister<Occurrence>> occurrencePersister,
            IDialogHelper dialogHelper)
            : base(scope) {
            this.getDialog = getDialog;
            this.getMainWindow = getMainWindow;
            this.systemPersister = systemPersister;
            this.currentUser = currentUser;
            this.addOccurrencesToSystemService = addOccurrencesToSystemService;
            this.project = project;
            this.occurrencePersister = occurrencePersister;
            this.dialogHelper = dialogHelper;


            // Re-evaluated on focus changes and occurrence selection changes only, since both
            // checks read just the occurrence list and the user.
            RefreshCanExecuteWhenFocusChange();
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
        }

        protected override bool CanExecuteCore(object parameter) {
            return HasValidSelection() && HasSufficientPermissions();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title {
            get { return Language.GetLang("LANG_CONNECT_TO_SYSTEM"); }
        }

        /// <summary>
        /// Re-checks both conditions, because they may have changed since CanExecute ran.
        /// </summary>
        protected override void ExecuteCore(object parameter) {
            if (!HasValidSelection() || !HasSufficientPermissions())
                return;

            var window = new AddToSystemView(getMainWindow());
            AddToSystemViewModel dialog = getDialog();

            // Two exits: the modal not returning true, or the view model's DialogResult being
            // false, both leave everything unchanged.
            if (!dialogHelper.ShowModal(window, dialog))
                return;

            if (!dialog.DialogResult)
                return;

            CreateSystemMembership(SaveAndReturnNewSystem(dialog));
        }

        /// <summary>
        /// The dialog's selected occurrence is saved first, before the system is chosen. A new
        /// system gets that occurrence as its component and the current project id but is returned
        /// unsaved.
        /// </summary>
        private Domain.System SaveAndReturnNewSystem(AddToSystemViewModel dialog) {
            occurrencePersister.Value.Save(dialog.SelectedOccurrence);

            if (!dialog.SystemSelector.CreateNewSystem)
                return dialog.SystemSelector.SelectedSystem;
            return new Domain.System {
                SystemComponent = dialog.SelectedOccurrence,
                Name = dialog.SystemSelector.NewSystemName,
                ProjectId = project.Id
            };
        }

        /// <summary>
        /// Requires SystemRights to equal Write exactly. Then every selected occurrence must have
        /// writable related data; an empty selection passes here but fails HasValidSelection.
        /// </summary>
        private bool HasSufficientPermissions() {
            if (currentUser.SystemRights != PermissionLevel.Write)
                return false;

            return Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsRelatedDataReadOnly);
        }

        /// <summary>
        /// Needs at least one selected occurrence and focus on the occurrence list; unlike
        /// AddMemberCommand, several occurrences are allowed.
        /// </summary>
        private bool HasValidSelection() {
            return Scope.For<Occurrence>().Selection.Get().Any()
                   && Scope.Focus.GetFocusedEntityType() == typeof (Occurrence);
        }

        private void CreateSystemMembership(Domain.System system) {
            // The occurrences linked are the current selection, not the dialog's single
            // SelectedOccurrence.
            ReadOnlyCollection<Occurrence> occurrences = Scope.For<Occurrence>().Selection.Get();
            bool newSystem = false;
            if (system.IsNew) {
                // A new system that fails to save stops the whole operation, so occurrences are
                // never linked to an unsaved system.
                if (!systemPersister.Value.Save(system))
                    return;
                newSystem = true;
            }

            addOccurrencesToSystemService.Value.AddOccurrencesToSystem(system, occurrences);

            // The newSystem flag picks the notification: Add for a system saved just now, Edit for
            // an existing one.
            if (newSystem)
                Scope.For<Domain.System>().Add.FireAfter(system);
            else
                Scope.For<Domain.System>().Edit.FireAfter(system);

            Scope.For<Occurrence>().Edit.FireAfter(occurrences);

            // Published globally after the links exist, so listeners see the new structure.
            Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(system, occurrences));

            Scope.For<Occurrence>().Selection.Set(occurrences);
        }
    }
}
