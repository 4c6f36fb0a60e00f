/*
 * Deletes the systems selected in the scope once a task dialog confirms how to delete them.
 * ExecuteCore repeats the selection and permission checks and takes a snapshot of the selection.
 * It counts the selected systems' rows in system_occurrence_map to decide which command buttons to
 * offer, then hands the chosen service call to the scope's Delete.ExecuteMany. Both run-time
 * checks read the system selection, so the constructor subscribes to its changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Systems.Lists;
using Domain;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;
using TaskDialogInterop;

namespace Desktop.Systems.Commands
{
    /// <summary>
    /// Deletes the selected systems (the system toolbar's "delete system"), or on the user's choice
    /// the systems together with their primary members; that choice is offered only when a selected
    /// system has members.
    /// </summary>
    public class DeleteSystemCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IUserPermission currentUser;
        private readonly ISqlExecuter sqlExecuter;
        /// <summary>
        /// Performs the deletions; the dialog button decides which of its two methods runs.
        /// </summary>
        private readonly IDeleteSystemService deleteSystemService;

        public DeleteSystemCommand(Mediator scope, GetMainWindow getMainWindow, IUserPermission currentUser, ISqlExecuter sqlExecuter, IDeleteSystemService deleteSystemService)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.currentUser = currentUser;
            this.sqlExecuter = sqlExecuter;
            this.deleteSystemService = deleteSystemService;
            RefreshCanExecuteWhenSelectionChange<Domain.System>();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title => Language.GetLang("LANG_DELETE_SYSTEM");

        protected override bool CanExecuteCore(object parameter) => HasValidSelection() && HasSufficientPermissions();

        protected override void ExecuteCore(object parameter)
        {
            // Execution uses the same checks as CanExecuteCore and silently does nothing when
            // either fails.
            if (!HasValidSelection() || !HasSufficientPermissions()) return;
            // Copied to a list so that the message, the member count and the deletion all work on
            // one fixed set.
            var selectedSystems = Scope.For<Domain.System>().Selection.Get().ToList();

            // One system is named in the message; several are only counted.
            var title = selectedSystems.Count == 1
                ? string.Format(Language.GetLang("LANG_DELETE_SYSTEM_MESSAGE"), selectedSystems.First().NumberAndName)
                : string.Format(Language.GetLang("LANG_DELETE_SYSTEMS_MESSAGE"), selectedSystems.Count);

            // The ids go in as one array parameter, and ANY matches rows of any selected system;
            // for example, two systems with 3 and 0 members give a count of 3, so both buttons are
            // offered.
            var memberCount = sqlExecuter.ExecuteScalar("SELECT count(*) FROM system_occurrence_map WHERE system_id = ANY(:system_ids)",
                new Dictionary<string, object> { { "system_ids", selectedSystems.Select(s => s.Id).ToArray() } });
            // The scalar comes back as an object, so a null result counts as zero before the
            // conversion.
            var buttons = Convert.ToInt64(memberCount ?? 0) > 0
                ? new[] { Language.GetLang("LANG_DELETE_SYSTEMS_ONLY"), Language.GetLang("LANG_DELETE_SYSTEMS_AND_MEMBERS") }
                : new[] { Language.GetLang("LANG_DELETE_SYSTEMS_ONLY") };

            var result = TaskDialog.Show(new TaskDialogOptions
            {
                Owner = getMainWindow.Invoke(),
                Title = Language.GetLang("LANG_DELETE"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = title,
                CommandButtons = buttons,
                CommonButtons = TaskDialogCommonButtons.Close
            });

            // Button indexes follow the buttons array: 0 deletes systems only, 1 systems and members;
            // closing the dialog deletes nothing.
            bool deleted;
            switch (result.CommandButtonResult)
            {
                case 0:
                    // ExecuteMany receives the service call as a delegate, and its boolean result
                    // decides whether focus moves below.
                    deleted = Scope.For<Domain.System>().Delete.ExecuteMany(selectedSystems, systems => deleteSystemService.DeleteSystems(systems));
                    break;
                case 1:
                    deleted = Scope.For<Domain.System>().Delete.ExecuteMany(selectedSystems, systems => deleteSystemService.DeleteSystemsAndMembers(systems));
                    break;
                default:
                    return;
            }

            if (deleted)
            {
                // Focus moves to the system list only after a successful deletion; a failed one
                // leaves focus where it was.
                Scope.Focus.Set<SystemListViewModel, Occurrence>();
            }
        }

        private bool HasValidSelection() => Scope.For<Domain.System>().Selection.Get().Any();

        // All selected systems must be writable; an empty selection fails HasValidSelection.
        private bool HasSufficientPermissions() => Scope.For<Domain.System>().Selection.Get().All(system => !system.IsReadOnly(currentUser));
    }
}
