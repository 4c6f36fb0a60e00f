/*
 * Toggles change-list logging. When logging is off, the change-list dialog is shown; when it is
 * on, the change-list service stops it. Either way the plugin is then given the resulting logging
 * state.
 */
using Autodesk.Revit.UI;
using Desktop.Common.ChangeList;
using Domain.Services.ChangeList;
using Infrastructure.DI;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Autodesk.Revit.Attributes;
	using Frontend.WPF.Dialogs;

	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	class StartStopLogginToChangeList : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			if (!ChangeListState.Instance.IsLoggingStarted)
			{
				new ChangeListView(OwnerType.Revit).ShowDialog();
			}
			else
			{
				var provider = Container.Instance.Get<IChangeListService>();
				provider.Stop(ChangeListState.Instance);
			}

			// The state is read after the dialog or the stop call, so if the dialog closes without
			// logging starting, the plugin is still told false.
			GaltenixRevitPlugin.Plugin.StartStopChangeList(ChangeListState.Instance.IsLoggingStarted);
			return Result.Succeeded;
		}
	}
}
