/*
 * Revit command that creates spaces from spaces found in linked models, reusing the
 * CreateSpacesCommon workflow with space-specific pieces.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateSpacesFromSpacesFromLinkedModelsCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var roomKeys = new RoomKeys();
            var common = new SpacesToSpacesLinkedModelsDialogProvider();
            // Spaces are read from linked models through RoomKeys' unique dictionary typed to
            // Space, and each is wrapped in a SpaceProxy.
            var spaceSourcesProvider = new SpaceSourcesProvider<Space>(
                new GetSourcesFromLinkedModel(roomKeys.GetUniqueDictionary<Space>),
                x => new SpaceProxy(x));
            // The shared RoomKeys instance and a localized lowercase space label configure the
            // workflow, whose result goes straight back to Revit.
            var createSpacesCommon = new CreateSpacesCommon(spaceSourcesProvider, roomKeys, common, Language.Language.GetLang("LANG_SPACE_LOW_CASE"));
            return createSpacesCommon.CreateSpaces(data);
            }
    }
}
