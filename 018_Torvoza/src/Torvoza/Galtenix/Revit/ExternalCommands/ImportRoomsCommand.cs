/*
 * Opens the room import dialog modally, using the plugin's current room attribute configuration
 * and the current project and user. The view model also gets the external room attribute manager
 * and mappers for room levels and function-structure names. It receives a delegate that collects
 * the Room elements of a given document through the AllInSchedule filter.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Desktop.Rooms.ImportRooms.View;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.ImportRooms;
using Torvoza.Galtenix.Revit.RevitServices;
using Frontend.WPF.Dialogs;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ImportRoomsCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);

			// Without a configuration, the command ends as Failed before any window is created.
			if (attributeConfiguration == null)
			{
				return Result.Failed;
			}

			var window = new ImportRoomsWindow();

			// The configuration is captured once here, so the lambda returns this same instance
			// for as long as the dialog uses it.
			var vm = new RevitImportRoomsViewModel(data, () => attributeConfiguration, ProjectBase.CurrentInstance,
				RevitExternalRoomAttributeManager.Create(data),
				d => RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, d, null),
				TargetSpatialElement.Room, new DbItemMapperBuilder<Domain.RoomLevel>(), new DbItemMapperBuilder<Domain.RoomFunctionStructureName>(),
				ProjectBase.CurrentInstance.CurrentUser);

			DialogHelper.ShowModalDialog(window, vm);

			return Result.Succeeded;
		}
	}
}
