/*
 * External reference usable as a surface style element; adds no members.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcExternallyDefinedSurfaceStyle : IfcExternalReference, IfcSurfaceStyleElementSelect
    {
    }
}
