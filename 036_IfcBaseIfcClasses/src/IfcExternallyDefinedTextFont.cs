/*
 * External reference usable as a text font; adds no own members.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcExternallyDefinedTextFont : IfcExternalReference, IfcTextFontSelect
    {
    }
}
