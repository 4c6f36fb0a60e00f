/*
 * Makes the single selected occurrence a member of a system chosen in a dialog, either an existing
 * system or a new one whose component is another occurrence picked there. Execute opens the dialog
 * and, on confirmation, passes the occurrence and system to CreateSystemMembership, which saves a
 * new system first, then the occurrence, and only then fires the scope events and the global
 * structure change. The current view and focus stay as they are.
 */
using System.Linq;

using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Notification;

using Domain;
using Domain.Services;

using Domain.Services.Systems;

using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;

using Infrastructure.Data;
using Infrastructure.ORM.Persistence;


using SYVARO.Systems.SelectComponent;
using Messenger = Frontend.Infrastructure.Notification.Messenger;

namespace SYVARO.Systems.Commands
{
	public class ConnectToSystemCommand : MidafenCommand
	{
        private readonly IUser currentUser;
        private readonly IProject project;
        private readonly ISqlExecuter executer;

	    public ConnectToSystemCommand(Mediator scope, IUser currentUser, IProject project, ISqlExecuter executer) : base(scope)
	    {
	        this.currentUser = currentUser;
	        this.project = project;
	        this.executer = executer;
	    }

		// Its checks are in CanExecute; no static ones decide whether its button is shown.
		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

		public override string Title { get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECT_TO_SYSTEM"); } }

		public override bool CanExecute ( object parameter )
		{
			return HasValidSelection () && HasSufficientPermissions();
		}

		public override void Execute(object parameter)
		{
			// Both checks are repeated so a stale CanExecute can't let it run; together they
			// guarantee exactly one selected occurrence for First().
			if (!HasValidSelection() || !HasSufficientPermissions()) return;

		    Occurrence occurrence = Scope.For<Occurrence>().Selection.Get().First();
	        var selectSystemComponentMembershipViewModel = new SelectSystemComponentMembershipViewModel(Scope.Views.DialogOwner, occurrence, executer, project);
	        new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(selectSystemComponentMembershipViewModel.View, selectSystemComponentMembershipViewModel);

	        // A cancelled dialog changes nothing.
	        if (!selectSystemComponentMembershipViewModel.DialogResult) return;

	        // In the new-system case the dialog's SelectedOccurrence becomes the component, while
	        // the selected occurrence joins as member.
	        if (selectSystemComponentMembershipViewModel.CreateNewSystem)
	        {
	            var system = new Domain.System
	            {
	                SystemComponent = selectSystemComponentMembershipViewModel.SelectedOccurrence,
                    Name = selectSystemComponentMembershipViewModel.NewSystemName,
                    ProjectId = project.Id
	            };

	            CreateSystemMembership(occurrence, system);
	        }
	        else
	        {
	            CreateSystemMembership(occurrence, selectSystemComponentMembershipViewModel.SelectedSystem);
	        }
		}

	    /// <summary>
	    /// Requires write system rights and writable related data on every selected occurrence;
	    /// All() passes an empty selection, which HasValidSelection rejects instead.
	    /// </summary>
	    private bool HasSufficientPermissions()
	    {
	        if (currentUser.SystemRights == PermissionLevel.Write)
	        {
	            return Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsRelatedDataReadOnly);
	        }

	        return false;
	    }

		private bool HasValidSelection()
		{
            return Scope.For<Occurrence>().Selection.Get().ToList().Count == 1;
		}

        /// <summary>
        /// A new system is saved first and a failed save returns before the membership is added; a
        /// failed occurrence save returns before any event fires or the selection changes.
        /// </summary>
        private void CreateSystemMembership(Occurrence occurrence, Domain.System system)
        {
            bool isSystemNew = false;
            if (system.IsNew)
            {
                var systemPersister = new DbItemPersister<Domain.System>();
                if (systemPersister.Save(system))
                {
                    isSystemNew = true;
                }
                else
                {
                    return;
                }
            }
            
            occurrence.MemberOfSystems.Add(system);
            
            if (!new DbItemPersister<Occurrence>().Save(occurrence))
            {
                return;
            }

            // Only a system created by this call is announced with Add, so lists don't insert an
            // existing one twice.
            if (isSystemNew)
            {
                Scope.For<Domain.System>().Add.Fire(system);
            }

            Scope.For<Occurrence>().Edit.Fire(occurrence);
            Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(SystemStructureChangeTypes.NewSystemMember, system, occurrence));
            Scope.For<Occurrence>().Selection.Set(occurrence);
        }
    }
}
