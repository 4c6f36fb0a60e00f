/*
 * External reference usable as a fill style; adds no members.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcExternallyDefinedHatchStyle : IfcExternalReference, IfcFillStyleSelect
    {
    }
}
