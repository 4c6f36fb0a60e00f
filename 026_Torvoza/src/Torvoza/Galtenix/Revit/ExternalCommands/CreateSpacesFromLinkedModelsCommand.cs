/*
 * Runs the shared space-creation routine with rooms from linked models as the source. A
 * SpaceSourcesProvider for Room is keyed through the RoomKeys unique-dictionary method and wraps
 * each room in a RoomProxy. It is paired with the rooms-to-spaces dialog provider and passed to
 * CreateSpacesCommon. The result of CreateSpaces becomes the command result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Languages;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateSpacesFromLinkedModelsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var roomKeys = new RoomKeys();
            // The same RoomKeys instance supplies the provider's key method and is also passed to
            // CreateSpacesCommon.
            var spaceSourcesProvider = new SpaceSourcesProvider<Autodesk.Revit.DB.Architecture.Room>(
                roomKeys.GetUniqueDictionary<Autodesk.Revit.DB.Architecture.Room>,
                (x) => new RoomProxy(x));
            var dialogProvider = new RoomsToSpacesLinkedModelsDialogProvider();

            // The localized lower-case label for rooms is handed to CreateSpacesCommon alongside
            // the providers.
            var createRoomsCommand = new CreateSpacesCommon(spaceSourcesProvider, roomKeys, dialogProvider, Language.GetLang("LANG_ROOM_LOW_CASE"));
            return createRoomsCommand.CreateSpaces(data);
        }
    }
}
