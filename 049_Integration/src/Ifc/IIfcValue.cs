/*
 * Untyped access to a value read from an IFC model.
 */
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{   
    public interface IIfcValue
    {
        object Value { get; }
    }
}
