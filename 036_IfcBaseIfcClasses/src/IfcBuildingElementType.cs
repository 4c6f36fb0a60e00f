/*
 * Abstract element-type layer that extends IfcElementType and adds no members.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public abstract class IfcBuildingElementType : IfcElementType
    {
    }
}
