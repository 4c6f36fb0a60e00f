/*
 * Runs the shared space-creation routine with spaces from linked models as the source. A
 * SpaceSourcesProvider for Space is keyed through the RoomKeys unique-dictionary method and wraps
 * each space in a SpaceProxy. It is paired with the spaces-to-spaces dialog provider and passed to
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
    public class CreateSpacesFromSpacesFromLinkedModelsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var roomKeys = new RoomKeys();
            var dialogProvider = new SpacesToSpacesLinkedModelsDialogProvider();
            // The same RoomKeys instance supplies the provider's key method and is also passed to
            // CreateSpacesCommon.
            var spaceSourcesProvider = new SpaceSourcesProvider<Autodesk.Revit.DB.Mechanical.Space>(
                roomKeys.GetUniqueDictionary<Autodesk.Revit.DB.Mechanical.Space>,
                (x) => new SpaceProxy(x));

            // The localized lower-case label for spaces is handed to CreateSpacesCommon alongside
            // the providers.
            var createRoomsCommand = new CreateSpacesCommon(spaceSourcesProvider, roomKeys, dialogProvider, Language.GetLang("LANG_SPACE_LOW_CASE"));
            return createRoomsCommand.CreateSpaces(data);
        }
    }
}
