/*
 * Typed fluent mapper, hidden from IntelliSense. It resolves a property picked by a lambda, such
 * as x => x.Name, to that property's AttributeDefinition.
 */
using Infrastructure.ORM.Attribute;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IMapperFluent<TDbItem> : IMapperFluent where TDbItem : IParametricItem
    {
        AttributeDefinition GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda);
    }
}
