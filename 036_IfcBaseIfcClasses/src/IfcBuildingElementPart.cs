/*
 * Concrete component class that adds nothing to IfcBuildingElementComponent.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcBuildingElementPart : IfcBuildingElementComponent
    {
    }
}
