/*
 * Classifies system components. Values start at 1, so a default 0 matches none of them.
 */
namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    public enum ComponentClassification
    {
        BaseEquipment = 1,
        Terminal = 2,
        Equipment = 3,
        Connector = 4
    }
}
