/*
 * Deletes the systems selected in the shared system list after the user confirms in a task dialog.
 * The command is enabled when at least one system is selected and none of them is read-only for
 * the user. Execute counts the occurrences mapped to the selected systems to decide whether to
 * offer deleting the systems together with their members, then calls the matching
 * DeleteSystemService method. After a successful delete it passes the current selection to
 * ErrorHandledDelete and moves focus to the system browser.
 */
using Domain;
using Frontend.WPF.Dialogs;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Language;
using Infrastructure.ORM;
using TaskDialogInterop;
using System.Linq;
using Domain.Services.Systems;
using SYVARO.Commands;
using UserSystem = SYVARO.Systems.SystemBrowser;
using Torvoza.Galtenix.Library;
using Infrastructure.Data;

namespace SYVARO.Systems.Commands
{
    public class DeleteSystemCommand : MidafenCommand
    {
        readonly IUserPermission currentUser;
        readonly ISqlExecuter sqlExecuter;

        public DeleteSystemCommand(Mediator scope, IUserPermission currentUser, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.currentUser = currentUser;
        }

        // Its checks are in CanExecute; no static ones decide whether its button is shown.
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE_SYSTEM"); }
        }

        public override bool CanExecute(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        public override void Execute(object parameter)
        {
            if (!HasValidSelection() || !HasSufficientPermissions()) return;
            var selectedSystems = Scope.For<Domain.System>().Selection.Get().ToList();
            string title;
            // A single system is named in the message, while several are given as a count. For
            // example, three selected systems give the plural message with 3.
            if (selectedSystems.Count == 1)
            {
                title = string.Format(Language.GetLang("LANG_DELETE_SYSTEM_MESSAGE"), selectedSystems.First().NumberAndName);
            }
            else
            {
                title = string.Format(Language.GetLang("LANG_DELETE_SYSTEMS_MESSAGE"), selectedSystems.Count);
            }
            var sqlexecuter = new Torvoza.Galtenix.Library.SqlExecuter();
            string[] buttons;
            // Counts the rows in system_occurrence_map for the selected ids. For example, ids 4
            // and 9 produce IN (4, 9).
            var query = "SELECT count(*) AS count FROM system_occurrence_map WHERE system_id IN ("+string.Join(", ", selectedSystems.Select(s => s.Id))+");";

            // The delete-with-members option is offered only when at least one occurrence is
            // mapped, and it then sits at index 1.
            if (sqlexecuter.ExecuteQuery(query).FieldGetIntByName("count") > 0)
            {
                buttons = new[] { Language.GetLang("LANG_DELETE_SYSTEMS_ONLY"), Language.GetLang("LANG_DELETE_SYSTEMS_AND_MEMBERS") };
            }
            else
            {
                buttons = new[] { Language.GetLang("LANG_DELETE_SYSTEMS_ONLY") };
            }

            var taskDialogOptions = new TaskDialogOptions
            {
                Owner = Scope.Views.DialogOwner,
                Title = Language.GetLang("LANG_DELETE"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = title,
                CommandButtons = buttons,
                CommonButtons = TaskDialogCommonButtons.Close
            };

            var result = new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(taskDialogOptions);

            // No command button result, as when the dialog is closed, ends the command.
            if (!result.CommandButtonResult.HasValue) return;
            bool deletionSucceeded = false;

            // The result indexes follow the buttons array: 0 deletes only the systems, and 1 also
            // deletes their members.
            if (result.CommandButtonResult == 0)
            {
                deletionSucceeded = new DeleteSystemService(sqlexecuter).DeleteSystems(selectedSystems);
            }
            else if (result.CommandButtonResult == 1)
            {
                deletionSucceeded = new DeleteSystemService(sqlexecuter).DeleteSystemsAndMembers(selectedSystems);
            }
            // A failed delete, or a result matching neither button, stops before
            // ErrorHandledDelete and the focus change.
            if (!deletionSucceeded) return;

            this.ErrorHandledDelete(sqlExecuter, Scope.For<Domain.System>().Selection.Get().ToList());
            SetFocus();
        }

        void SetFocus()
        {
            // Moves focus to the system browser pane with Occurrence as the focused type.
            Scope.Focus.Set(typeof(UserSystem.SystemBrowserViewModel), typeof(Occurrence), this);
        }

        private bool HasValidSelection()
        {
            return Scope.For<Domain.System>().Selection.Get().Any();
        }

        private bool HasSufficientPermissions()
        {
            // All returns true on an empty selection, so this check alone does not require one;
            // HasValidSelection does.
            return Scope.For<Domain.System>().Selection.Get().All(system => !system.IsReadOnly(currentUser));
        }
    }
}
