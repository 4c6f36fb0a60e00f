/*
 * Abstract element type subtype; adds no members to IfcElementType.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcElementComponentType : IfcElementType
    {
    }
}
