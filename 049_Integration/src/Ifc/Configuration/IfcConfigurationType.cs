/*
 * Kinds of IFC configuration: article, room, system and occurrence.
 */
namespace Integration.Ifc.Configuration
{
    public enum IfcConfigurationType
    {
        Article, Room, System, Occurrence
    }
}
