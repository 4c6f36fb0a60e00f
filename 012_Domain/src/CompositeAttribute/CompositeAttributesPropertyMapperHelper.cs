/*
 * Turns each stored composite attribute into a CompositeAttributeDefinition over the given item
 * mapper and hands it to the caller's callback, in input order. No columns are resolved here,
 * since each definition looks them up lazily, and records are not filtered by TargetType.
 */
using System;
using System.Collections.Generic;
namespace Domain.CompositeAttributes
{

    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;

    public static class CompositeAttributesPropertyMapperHelper<TItem>
        where TItem : DbParametricItem, new()
    {
        public static void GetCompositeAttributesToPropertyMapper(IEnumerable<CompositeAttribute> compositeAttributes, IItemPropertyMapper<TItem> itemPropertyMapper, Action<AttributeDefinition> addPropertyAction)
        {
            foreach (CompositeAttribute compositeAttribute in compositeAttributes)
            {
                var compositeAttributeDefinition = new CompositeAttributeDefinition<TItem>(itemPropertyMapper, compositeAttribute);
                addPropertyAction(compositeAttributeDefinition);
            }
        }
    }
}
