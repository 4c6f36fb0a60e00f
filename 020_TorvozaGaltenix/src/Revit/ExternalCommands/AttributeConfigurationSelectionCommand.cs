/*
 * Opens the attribute configuration dialog, resolving its service from the shared container and
 * asking it to list every available configuration rather than only the current one. The command
 * always reports success, whatever the user does in the dialog.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Domain.Services;
using Infrastructure.DI;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	internal class AttributeConfigurationSelectionCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var service = Container.Instance.Get<AttributeConfigurationDialogService>();
			service.Show(new RevitExternalCommandData(commandData), ShowConfigOptions.ShowAllAvailableConfigs);
			return Result.Succeeded;
		}
	}
}
