/*
 * An IFC value that also carries its named unit.
 */
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{
    public interface IIfcValueWithUnit : IIfcValue
    {        
        IfcNamedUnit Unit { get; }
    }   
}
