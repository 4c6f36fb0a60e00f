/*
 * Abstract base for the fluent mapping setup of one item type. It exposes that type as TargetType
 * and leaves derived classes to create the select and value attribute builders.
 */
using System;
using Infrastructure.ORM.Attribute;
using System.ComponentModel;

namespace Infrastructure.ORM.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class MapperFluentBase<TDbItem> : IMapperFluent
        where TDbItem : IParametricItem
    {
        public Type TargetType => typeof(TDbItem);

        protected abstract DbContextSelectAttributeDefinitionBuilder<TDbItem> NewSelectAttribute(
            string stringId,
            Func<string, string> selectQueryFunc);

        protected abstract DbValueAttributeDefinitionBuilder<TDbItem> NewValueAttribute(string columnName);
    }
}
