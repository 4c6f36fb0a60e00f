/*
 * Fluent builder for a filtered query that already has includes or attribute choices.
 * ItemBuilderWithCondition returns this type as soon as one of those is chosen. Every method
 * records its choice on the shared BuilderHelper and returns this same object. Besides relation
 * includes, it can pick attributes of a related entity and can restrict the load to a fixed
 * attribute set.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    public class ItemBuilderIncludingWithCondition<TDbItem> : ItemBuilderIncluding<TDbItem>, IItemBuilderFluentWithSort<ItemBuilderIncludingWithCondition<TDbItem>, TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        internal ItemBuilderIncludingWithCondition(BuilderHelper<TDbItem> builder) : base(builder)
        {
        }

        /// <summary>
        /// Eager Loading a related entity
        /// </summary>
        /// <param name="includeProperty">the property to load first-level</param>
        /// <typeparam name="TProperty">The type of the property to for eager loading</typeparam>
        /// <returns></returns>
        public ItemBuilderIncludingWithCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            where TProperty : DbParametricItem, new()
        {
            AddIncluding(includeProperty);
            return this;
        }

        public ItemBuilderIncludingWithCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, Lazy<TProperty>>> includeProperty)
            where TProperty : DbParametricItem, new()
        {
            AddIncluding(includeProperty);
            return this;
        }

        /// <summary>
        /// Adds the relation and the listed attributes of the related entity, each wrapped through
        /// the relation definition.
        /// </summary>
        public ItemBuilderIncludingWithCondition<TDbItem> Including<TRelatedEntity>(
                Expression<Func<TDbItem, TRelatedEntity>> expression,
                IEnumerable<IAttributeDefinition> attributesToLoadOnTRelatedEntity)
            where TRelatedEntity : DbParametricItem, new()
        {
            AddIncluding(expression, attributesToLoadOnTRelatedEntity);
            return this;
        }

        /// <summary>
        /// Includes the attributes provided.
        /// If not set, the mapper will include all attributes defined by it.
        /// </summary>
        /// <param name="attributesToLoad">the list of attributes to load</param>
        /// <returns></returns>
        public ItemBuilderIncludingWithCondition<TDbItem> WithAttributes(params IAttributeDefinition[] attributesToLoad) =>
            WithAttributes((IEnumerable<IAttributeDefinition>)attributesToLoad);

        /// <summary>
        /// Adds to the defaults rather than replacing them. To load only a fixed set, use
        /// OnlyLoadKeysAndAttributes.
        /// </summary>
        public ItemBuilderIncludingWithCondition<TDbItem> WithAttributes(IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            this.Builder.IncludeAttribs(attributesToLoad);
            return this;
        }

        /// <summary>
        /// Once a non-empty set is given, the attribute set handed to the builder consists of these
        /// alone. Defaults, WithAttributes and Including entries are then ignored, and the read
        /// yields partial entities. An empty or null sequence changes nothing.
        /// </summary>
        public ItemBuilderIncludingWithCondition<TDbItem> OnlyLoadKeysAndAttributes(IEnumerable<AttributeDefinition> attributesToLoad)
        {
            this.Builder.LimitToOnlyLoadAttribs(attributesToLoad);
            return this;
        }

        /// <summary>
        /// Replaces any earlier ordering; the last SortBy call wins.
        /// </summary>
        public ItemBuilderIncludingWithCondition<TDbItem> SortBy(OrderByCollection orderByCollection)
        {
            this.Builder.SortBy(orderByCollection);
            return this;
        }
    }
}
