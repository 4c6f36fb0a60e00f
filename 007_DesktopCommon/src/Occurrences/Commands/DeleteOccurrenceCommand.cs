/*
 * Deletes the occurrences selected in the current scope once the user confirms, using one of two
 * flows. If any selected occurrence is root in a system, a task dialog lets the user delete only
 * the occurrences, or the occurrences together with the systems they are root in. Otherwise a
 * plain confirmation leads to deleting the selection, plus its sub-occurrences when the selection
 * is small. The enable state and the execution both go through the same selection and permission
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using System.Linq;
using Languages;
using TaskDialogInterop;

namespace Desktop.Common.Occurrences.Commands
{
    public sealed class DeleteOccurrenceCommand : DesktopCommand
    {
        private readonly IUserPermission currentUser;
        private readonly IDeleteComponentService deleteComponentService;
        private readonly IDeleteSystemService deleteSystemService;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;
        private readonly OccurrenceLabel labeler;
        /// <summary>
        /// Used only in the simple flow, to load the sub-occurrences of the selected items.
        /// </summary>
        private readonly IDbItemBuilder<Occurrence> builder;
        private readonly GetMainWindow getMainWindow;
        /// <summary>
        /// Passed to ErrorHandledDelete in the simple flow. The two complex-flow paths use the
        /// delete services instead.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        public DeleteOccurrenceCommand(
            Mediator scope,
            GetMainWindow getMainWindow,
            IUserPermission currentUser,
            IDeleteComponentService deleteComponentService,
            IDeleteSystemService deleteSystemService,
            HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission, 
            OccurrenceLabel labeler,
            IDbItemBuilder<Occurrence> builder,
            ISqlExecuter sqlExecuter) : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.sqlExecuter = sqlExecuter;
            // Holds a language key, not display text. Title resolves it on every read, so setting
            // another key changes the caption.
            TitleConstant = "LANG_DELETE";
            ContextMenuGestureText = "DELETE";
            this.currentUser = currentUser;
            this.deleteComponentService = deleteComponentService;
            this.deleteSystemService = deleteSystemService;
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            this.labeler = labeler;
            this.builder = builder;
            // Both the occurrence selection and the focused entity type feed HasValidSelection, so
            // a change to either must refresh the enable state.
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public string TitleConstant { get; set; }

        public override string Title => Language.GetLang(TitleConstant);

        protected override bool CanExecuteCore(object parameter) => HasValidSelection() && HasSufficientPermissions();

        protected override void ExecuteCore(object parameter)
        {
            // The checks run again here, so a stale enable state can't let a delete through after
            // the selection or focus has changed.
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();

            var message = Language.GetLang("LANG_CONFIRM_DELETE") + "\n" + this.labeler.GetLabel(selectedOccurrences);
            // A single occurrence that is root in a system is enough to switch the whole selection
            // to the three-button dialog.
            if (selectedOccurrences.Any(occurrence => occurrence.IsRootInSystems))
            {
                ComplexDelete(message, selectedOccurrences);
            }
            else
            {
                SimpleDelete(message, selectedOccurrences);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { this.atLeastLimitedEquipmentPermission };
        }

        private void ComplexDelete(string message, ReadOnlyCollection<Occurrence> selectedOccurrences)
        {
            var windowOnlyOccurrences = Language.GetLang("LANG_DELETE_OCCURRENCSE_ONLY");
            var equipmentOccurrences = Language.GetLang("LANG_DELETE_OCCURRENCES_AND_SYSTEMS");
            var cancel = Language.GetLang("LANG_CANCEL");
            var commandButtons = new List<string> { windowOnlyOccurrences, equipmentOccurrences, cancel };
            // Cancel is last in the list, so its index is Count - 1, which is 2 for three buttons.
            // It is also the default button.
            var cancelIndex = commandButtons.Count - 1;
            TaskDialogResult firstDialog = TaskDialog.Show(new TaskDialogOptions
            {
                Owner = getMainWindow.Invoke(),
                Title = Language.GetLang("LANG_DELETE"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = message,
                CommandButtons = commandButtons.ToArray(),
                DefaultButtonIndex = cancelIndex,
            });
            // A null result means no command button was chosen. It is handled the same way as an
            // explicit cancel.
            if (firstDialog.CommandButtonResult == null || firstDialog.CommandButtonResult == cancelIndex)
            {
                return;
            }

            var occurrences = selectedOccurrences.ToList();

            switch (firstDialog.CommandButtonResult)
            {
                // The case values follow the order of commandButtons: 0 deletes occurrences only
                // and 1 also deletes systems. Reordering the list means updating these cases.
                case 0:
                    OnlyDeleteOccurrences(occurrences);
                    return;
                case 1:
                    DeleteOccurrencesAndSystems(occurrences);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        private void DeleteOccurrencesAndSystems(List<Occurrence> occurrences)
        {
            // Systems are deleted first, taken from the RootInSystems of every selected
            // occurrence, and then the occurrences. The selection is cleared at the end.
            this.Scope.For<Domain.System>().Delete.ExecuteMany(
                occurrences.SelectMany(occ => occ.RootInSystems),
                occurrenceList => this.deleteSystemService.DeleteSystemsAndMembers(occurrenceList));

            Scope.For<Occurrence>()
                .Delete.ExecuteMany(
                    occurrences,
                    (occurrenceList) =>
                        this.deleteComponentService.DeleteComponents(occurrenceList));
            Scope.For<Occurrence>().Selection.Clear();
        }

        private void OnlyDeleteOccurrences(IEnumerable<Occurrence> occurrences)
        {
            Scope.For<Occurrence>()
                .Delete.ExecuteMany(
                    occurrences,
                    (occurrenceList) =>
                        this.deleteComponentService.DeleteComponents(occurrenceList));
            Scope.For<Occurrence>().Selection.Clear();
        }

        private void SimpleDelete(string message, IEnumerable<Occurrence> selectedOccurrences)
        {
            if (!new WpfUtilWrapper().ConfirmDelete(message))
            {
                return;
            }

            var selection = selectedOccurrences.AsList();
            var subOccurrences = new List<Occurrence>();
            // Sub-occurrences are looked up only for selections of fewer than 20 items. With 19
            // selected, their sub-occurrences are loaded and deleted too. With 20, only the
            // selected items are deleted.
            if (selection.Count < 20)
            {
                // AddRangeUnique keeps an occurrence returned more than once by the query from
                // being added twice.
                subOccurrences.AddRangeUnique(this.builder.GetItems(OccurrenceFilters.GetSubOccurrences(selection)));
            }

            // Union drops sub-occurrences that are already part of the selection, so nothing is
            // passed to the delete twice.
            var occurrences = selection.Union(subOccurrences);

            Scope.For<Occurrence>().Delete.ExecuteMany(occurrences,
                (occurrenceList) => this.ErrorHandledDelete(this.sqlExecuter, occurrenceList));
        }

        private bool HasValidSelection()
        {
            // Occurrences must be the focused entity type. A selection left over from another view
            // doesn't enable the command.
            if (this.Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            // Requires a non-empty selection with no null entries and no unsaved (IsNew)
            // occurrences.
            return selectedOccurrences.Any() 
                && selectedOccurrences.All(occurrence => occurrence != null && !occurrence.IsNew);
        }

        private bool HasSufficientPermissions()
        {
            var selectedOccurrences = this.Scope.For<Occurrence>().Selection.Get();
            // Every selected occurrence must be writable for the current user. All returns true on
            // an empty selection, but HasValidSelection rejects that case.
            var hasRightToDeleteOccurrences = selectedOccurrences.All(occurrence => !occurrence.IsReadOnly(this.currentUser));
            // System components may be deleted only by users whose system rights are full (Write); other
            // occurrences need only not be read-only for the user.
            var hasSystemRightsOrNotSystemComponents = !selectedOccurrences.Any(occurrence => occurrence.IsSystemComponent) || this.currentUser.SystemRights == PermissionLevel.Write;

            return hasRightToDeleteOccurrences && hasSystemRightsOrNotSystemComponents;
        }
    }
}
