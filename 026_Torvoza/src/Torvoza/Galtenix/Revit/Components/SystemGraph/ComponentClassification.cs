/*
 * Role of a component in a system graph, numbered from 1.
 */
namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    public enum ComponentClassification
    {
        BaseEquipment = 1,
        Terminal = 2, 
        Equipment = 3,
        Connector = 4,
    }
}
