/*
 * Toggles isolation in the IFC viewer's navigation handler. The command is offered only while the
 * current project is connected to IFC and the IFC viewer is visible.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.ExternalSystems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.ExternalSystems.Commands
{
	public class IsolateCommand : MidafenCommand
	{
		public IsolateCommand(Mediator scope) : base(scope)
		{
		}

		public override string Title => Language.GetLang("LANG_ISOLATE");

		public override bool CanExecute(object parameter)
		{
			return ProjectBase.CurrentInstance.ConnectedToIfc &&
					 Scope.Views.IsVisible<IfcViewerViewModel>();
		}

		public override void Execute(object parameter)
		{
			var viewer = Scope.Views.GetIfShown<IfcViewerViewModel>();
			// The null-conditional call leaves the toggle undone when no shown viewer is returned,
			// even if CanExecute passed earlier.
			viewer?.NavigationHandler.ToggleIsolate();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// Returns an empty permission list, so this command adds no static permission checks.
			return new List<IStaticPermissionCheck>();
		}
	}
}
