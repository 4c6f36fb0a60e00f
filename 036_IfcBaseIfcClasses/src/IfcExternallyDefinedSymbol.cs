/*
 * External reference usable as a defined symbol; adds no own members.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcExternallyDefinedSymbol : IfcExternalReference, IfcDefinedSymbolSelect
    {
    }
}
