/*
 * Typed, covariant view of an IFC value, limited to IConvertible types.
 */
using System;

namespace Integration.Ifc
{   
    public interface IIfcValue<out T> : IIfcValue where T : IConvertible
    {
        T Value { get; }
    }
}
