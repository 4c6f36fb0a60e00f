/*
 * Copies the single selected, already saved system a user-chosen number of times. Execute asks for
 * the count in a number dialog that starts at 1 and refuses less, shows the system browser and
 * then calls CopySystem, which makes one copy per iteration and announces each result. CanExecute
 * allows it only for one selected system that is not new and not read-only for the user.
 */
using System.Linq;

using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Notification;

using Domain;
using Domain.Services.Systems;

using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;

using Infrastructure.Data;
using Infrastructure.ORM.Persistence;

using Torvoza.Galtenix.Language;

namespace SYVARO.Systems.Commands
{
    public class CopySystemCommand : MidafenCommand
    {
        private readonly IUserPermission currentUser;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public CopySystemCommand(Mediator scope, IUserPermission currentUser, ISqlExecuter executer, IProject project) 
            : base(scope)
        {
            this.currentUser = currentUser;
            this.executer = executer;
            this.project = project;
        }
        
        // Its checks are in CanExecute; no static ones decide whether its button is shown.
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

        public override string Title { get { return Language.GetLang("LANG_COPY_SYSTEM"); } }
        
        public override bool CanExecute(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        public override void Execute(object parameter)
        {
            var systems = Scope.For<Domain.System>().Selection.Get();
            // Exactly one saved system is required, matching HasValidSelection; a new system is
            // never copied.
            if (systems.Count != 1 || systems.First().IsNew) return;

            var system = systems.First();
            var inputDialog = new Systems.NumberInputDialog.NumberInputViewModel(Scope.Views.DialogOwner, 
                string.Format("{0}: {1}", Language.GetLang("LANG_COPY"), system.NumberAndName),
                Language.GetLang("LANG_SELECT_NUMBER_OF_COPIES"),
                initialInputValue: 1,
                minimumInputValue: 1);
            new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(inputDialog.View, inputDialog, true);
            // Cancelling leaves everything unchanged and the browser is not shown.
            if (!inputDialog.DialogResult) return;

            Scope.Views.Show(typeof(SystemBrowser.SystemBrowserViewModel));
            CopySystem(system, inputDialog.InputValue);
        }

        /// <summary>
        /// Each iteration copies the same source system, so a count of 3 gives three copies and
        /// three Add.After events if all succeed; a null result is skipped without an event, and a
        /// count of zero or less does nothing.
        /// </summary>
        protected void CopySystem(Domain.System system, int count)
        {
            var systemCopier = new CopySystemService(executer, project);

            for (int i = 0; i < count; i++)
            {
                var copiedSystem = systemCopier.CopySystem(system);
                if (copiedSystem != null)
                {
                    Scope.For<Domain.System>().Add.After.Fire(copiedSystem);
                }
            }
        }

        private bool HasSufficientPermissions()
        {
            // All() is true for an empty selection; HasValidSelection is what requires one system.
            return Scope.For<Domain.System>().Selection.Get().All(system => !system.IsReadOnly(currentUser));
        }
        
        private bool HasValidSelection()
        {
            var systems = Scope.For<Domain.System>().Selection.Get();

            return systems.Count == 1 && !systems.First().IsNew;
        }
    }
}
