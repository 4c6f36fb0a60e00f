/*
 * Lists the dialog contexts, with None last. The default value 0 is ItemsToFamilySync, not None.
 */
namespace Torvoza.Galtenix.Revit
{
    public enum DialogContexts
    {
        ItemsToFamilySync,
        OccurrenceAny,
        ItemsInRoom,
        ItemsInLevelModel,
        ItemsInLevelModelSpaces,
        ImportSystems,
        ComponentLinking,
        None
    }
}
