/*
 * Abstract layer under IfcBuildingElement that adds no members or behaviour.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public abstract class IfcBuildingElementComponent : IfcBuildingElement
    {
    }
}
