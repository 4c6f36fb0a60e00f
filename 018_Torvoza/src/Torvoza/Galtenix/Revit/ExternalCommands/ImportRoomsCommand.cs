using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.ImportRooms.ViewModel;
using Frontend.WPF.Dialogs;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ImportRoomsCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			// A null configuration fails the command before any window is created.
			IAttributeConfigurationPersisted attributeConfiguration =
				GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);

			if (attributeConfiguration == null)
			{
				return Result.Failed;
			}

			var window = new ImportRoomsWindow();

			var vm = new ImportRoomsViewModel(data, attributeConfiguration);

			// Modal, so the import finishes before the command returns.
			DialogHelper.ShowModalDialog(window, vm);

			return Result.Succeeded;
		}
	}
}
