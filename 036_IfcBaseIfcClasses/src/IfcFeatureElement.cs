/*
 * Abstract element subtype adding no members beyond those of IfcElement.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcFeatureElement : IfcElement
    {
    }
}
