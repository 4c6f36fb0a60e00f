/*
 * Concrete building element that adds no members.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcColumn : IfcBuildingElement
    {
    }
}
