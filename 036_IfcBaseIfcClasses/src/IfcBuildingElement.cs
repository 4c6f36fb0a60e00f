/*
 * Abstract class that extends IfcElement and adds no members of its own.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public abstract class IfcBuildingElement : IfcElement
    {
    }
}
