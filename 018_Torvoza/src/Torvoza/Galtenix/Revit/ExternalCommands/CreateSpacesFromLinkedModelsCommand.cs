/*
 * Revit command that creates spaces from rooms in linked models by configuring the shared
 * CreateSpacesCommon workflow with room-specific pieces.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction, so the workflow must manage its
    /// own.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateSpacesFromLinkedModelsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {   
            var roomKeys = new RoomKeys();
            // Rooms are read from linked models through RoomKeys' unique dictionary and each is
            // wrapped in a RoomProxy for the common code.
            var roomSourcesProvider = new SpaceSourcesProvider<Room>(
                new GetSourcesFromLinkedModel(roomKeys.GetUniqueDictionary<Room>),
                x => new RoomProxy(x));

            var common = new RoomsToSpacesLinkedModelsDialogProvider();
            // The same RoomKeys instance feeds both the source lookup and the workflow; the
            // localized lowercase room label is used in its messages.
            var createSpacesCommon = new CreateSpacesCommon(roomSourcesProvider, roomKeys, common, Language.Language.GetLang("LANG_ROOM_LOW_CASE"));
            return createSpacesCommon.CreateSpaces(data);
        }
    }
}
