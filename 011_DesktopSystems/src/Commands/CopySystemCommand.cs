/*
 * Copies one selected, already saved system a user-chosen number of times and announces each copy
 * as an added system. Enabling needs a single non-new selection whose systems are all writable for
 * the current user. ExecuteCore asks for the copy count, shows the system list view, and calls
 * CopySystem, which runs a CopySystemService over the same source system once per copy.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Desktop.Common.MainViews;
using Desktop.Systems.Lists;
using Domain;
using Domain.Services.Systems;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;

namespace Desktop.Systems.Commands {
    public class CopySystemCommand : DesktopCommand {
        public CopySystemCommand(
            Mediator scope,
            IUserPermission currentUser,
            ISqlExecuter executer,
            IProject project,
            ISimpleDialogService simpleDialogService,
            IPerspectiveModule module)
            : base(scope) {
            this.currentUser = currentUser;
            this.executer = executer;
            this.project = project;
            this.simpleDialogService = simpleDialogService;
            this.module = module;


            // Item changes are watched as well as selection changes, because IsNew can change on
            // the selected system without the selection changing.
            RefreshCanExecuteWhenSelectionChange<Domain.System>();
            RefreshCanExecuteWhenItemChange<Domain.System>();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title {
            get { return Language.GetLang("LANG_COPY_SYSTEM"); }
        }

        protected override bool CanExecuteCore(object parameter) {
            return HasValidSelection() && HasSufficientPermissions();
        }

        protected override void ExecuteCore(object parameter) {
            var selection = Scope.For<Domain.System>().Selection.Get();
            // Re-checks the single, saved selection at run time. Unlike CanExecuteCore,
            // permissions are not re-checked here.
            if (selection.Count != 1 || selection.First().IsNew)
                return;
            Domain.System item = selection.First();

            // The numeric arguments are 1, 1 and int.MaxValue. A null result means no number was
            // given, and nothing is copied.
            int? count = simpleDialogService.AskForNumber(Language.GetLang("LANG_COPY") + ": " + item.NumberAndName,
                Language.GetLang("LANG_SELECT_NUMBER_OF_COPIES"), 1, 1, int.MaxValue);
            if (!count.HasValue)
                return;

            // The system list is shown before copying, so it is open when the add notifications
            // for the copies fire.
            module.Views.Show(typeof (SystemListViewModel));
            CopySystem(item, count.Value);
        }

        /// <summary>
        /// One service instance makes all copies, each taken from the original system. Example:
        /// count 3 with the second copy returning null fires two Add notifications, and the loop
        /// still runs all three times.
        /// </summary>
        protected void CopySystem(Domain.System system, int count) {
            var systemCopyService = new CopySystemService(executer, project);
            for (int i = 0; i < count; i++) {
                Domain.System copiedSystem = systemCopyService.CopySystem(system);
                if (copiedSystem == null)
                    continue;

                Scope.For<Domain.System>().Add.After.Fire(new[] {copiedSystem});
            }
        }

        private bool HasSufficientPermissions() {
            // Every selected system must be writable. All on an empty selection is true, so
            // HasValidSelection supplies the one-item rule.
            return Scope.For<Domain.System>().Selection.Get().All(system => !system.IsReadOnly(currentUser));
        }

        private bool HasValidSelection() {
            var selection = Scope.For<Domain.System>().Selection.Get();
            return selection.Count == 1 && !selection.First().IsNew;
        }

        private readonly IUserPermission currentUser;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly ISimpleDialogService simpleDialogService;
        private readonly IPerspectiveModule module;
    }
}
