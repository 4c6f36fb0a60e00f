/*
 * Abstract element subtype with no members; behavior is inherited from IfcElement.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcElementComponent : IfcElement
    {
    }
}
