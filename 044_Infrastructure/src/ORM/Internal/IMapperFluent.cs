/*
 * Non-generic base of the fluent mapper, hidden from IntelliSense, that exposes the target Type.
 */
using System;
using System.ComponentModel;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IMapperFluent
    {
        Type TargetType { get; }
    }
}
