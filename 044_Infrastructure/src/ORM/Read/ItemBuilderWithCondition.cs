/*
 * Entry point of the fluent read chain once a filter is given. The constructor ANDs the filter
 * onto the shared BuilderHelper, and items can be read directly with Get, GetPaged or GetCount.
 * Including, WithAttributes and OnlyLoadKeysAndAttributes each wrap the same helper in a new
 * ItemBuilderIncludingWithCondition and return it. The chain therefore switches type while every
 * choice still lands on one helper, and SortBy keeps the current type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    public class ItemBuilderWithCondition<TDbItem> : IItemBuilderFluentWithSort<ItemBuilderWithCondition<TDbItem>, TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        private readonly BuilderHelper<TDbItem> builder;

        internal ItemBuilderWithCondition(BuilderHelper<TDbItem> builder, DbFilter filter)
        {
            this.builder = builder;
            // The filter is added during construction, so simply creating this builder changes the
            // helper. Two builders created on one helper have both filters ANDed.
            this.builder.AddAndCondition(filter);
        }

        /// <summary>
        /// Eager Loading a related entity
        /// </summary>
        /// <param name="expression">the property to load first-level</param>
        /// <typeparam name="TProperty">The type of the property to for eager loading</typeparam>
        /// <returns></returns>
        public ItemBuilderIncludingWithCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, TProperty>> expression)
            where TProperty : DbParametricItem, new()
        {
            // A new wrapper is made on each call, but it holds no state of its own; all state
            // lives in the shared helper.
            return new ItemBuilderIncludingWithCondition<TDbItem>(builder).Including(expression);
        }

        public ItemBuilderIncludingWithCondition<TDbItem> Including<TRelatedEntity>(
                Expression<Func<TDbItem, TRelatedEntity>> expression,
                IEnumerable<IAttributeDefinition> attributesToLoadOnTRelatedEntity)
            where TRelatedEntity : DbParametricItem, new()
        {
            return new ItemBuilderIncludingWithCondition<TDbItem>(builder).Including(expression, attributesToLoadOnTRelatedEntity);
        }

        public ItemBuilderIncludingWithCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, Lazy<TProperty>>> expression)
            where TProperty : DbParametricItem, new()
        {
            return new ItemBuilderIncludingWithCondition<TDbItem>(builder).Including(expression);
        }

        /// <summary>
        /// Includes the attributes provided.
        /// If not set, the mapper will include all attributes defined by it.
        /// </summary>
        /// <param name="attributesToLoad">the list of attributes to load</param>
        /// <returns></returns>
        public ItemBuilderIncludingWithCondition<TDbItem> WithAttributes(params IAttributeDefinition[] attributesToLoad) =>
            WithAttributes((IEnumerable<IAttributeDefinition>)attributesToLoad);

        public ItemBuilderIncludingWithCondition<TDbItem> WithAttributes(IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            return new ItemBuilderIncludingWithCondition<TDbItem>(builder).WithAttributes(attributesToLoad);
        }

        /// <summary>
        /// OnlyLoadKeysAndSpecifiedAttributes
        /// </summary>
        /// <param name="attributesToLoad">the list of attributes to load</param>
        /// <returns></returns>
        public ItemBuilderIncludingWithCondition<TDbItem> OnlyLoadKeysAndAttributes(IEnumerable<AttributeDefinition> attributesToLoad)
        {
            // A non-empty set here makes reads ignore defaults and any attributes added through
            // WithAttributes or Including on the same helper.
            return new ItemBuilderIncludingWithCondition<TDbItem>(builder).OnlyLoadKeysAndAttributes(attributesToLoad);
        }

        /// <summary>
        /// Adds one attribute to the defaults through the IEnumerable overload.
        /// </summary>
        public ItemBuilderIncludingWithCondition<TDbItem> WithAttribute(AttributeDefinition attributeToLoad)
        {
            return WithAttributes(new[] { attributeToLoad });
        }

        /// <summary>
        /// Returns this type rather than the including one, so includes can still follow a sort.
        /// </summary>
        public ItemBuilderWithCondition<TDbItem> SortBy(OrderByCollection orderByCollection)
        {
            this.builder.SortBy(orderByCollection);
            return this;
        }

        public IEnumerable<TDbItem> Get()
        {
            return this.builder.Get();
        }

        public IEnumerable<TDbItem> Get(int limit)
        {
            return this.builder.Get(limit, 0);
        }

        public IEnumerable<TDbItem> Get(int limit, int offset)
        {
            return this.builder.Get(limit, offset);
        }

        public IEnumerable<TDbItem> GetPaged(int offset, int pageSize)
        {
            return this.builder.GetPaged(offset, pageSize);
        }


        /// <summary>
        /// Counts with the filter only; includes and ordering play no part.
        /// </summary>
        public int GetCount()
        {
            return this.builder.GetCount();
        }
    }
}
