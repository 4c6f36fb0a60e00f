/*
 * Fluent builder for an unfiltered query once includes have started. Each method records its
 * choice on the shared BuilderHelper and returns this same object, so calls chain before a final
 * Get, GetItem or Reload. Unlike the filtered variant, it offers GetItem and Reload. It has no
 * OnlyLoadKeysAndAttributes and no overload for picking related-entity attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    public class ItemBuilderIncludingNoCondition<TDbItem> : ItemBuilderIncluding<TDbItem>,
        IItemBuilderFluentWithSort<ItemBuilderIncludingNoCondition<TDbItem>, TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Only code in this assembly can create this builder.
        /// </summary>
        internal ItemBuilderIncludingNoCondition(BuilderHelper<TDbItem> builder) : base(builder)
        {
        }

        /// <summary>
        /// Eager Loading a related entity
        /// </summary>
        /// <param name="includeProperty">the property to load first-level</param>
        /// <typeparam name="TProperty">The type of the property to for eager loading</typeparam>
        /// <returns></returns>
        public ItemBuilderIncludingNoCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            where TProperty : DbParametricItem, new()
        {
            AddIncluding(includeProperty);
            return this;
        }

        public ItemBuilderIncludingNoCondition<TDbItem> Including<TProperty>(Expression<Func<TDbItem, Lazy<TProperty>>> includeProperty)
            where TProperty : DbParametricItem, new()
        {
            AddIncluding(includeProperty);
            return this;
        }

        /// <summary>
        /// The cast makes the call bind to the IEnumerable overload. Otherwise the array would bind
        /// back to this params method.
        /// </summary>
        public ItemBuilderIncludingNoCondition<TDbItem> WithAttributes(params IAttributeDefinition[] attributesToLoad) =>
            WithAttributes((IEnumerable<IAttributeDefinition>)attributesToLoad);

        public ItemBuilderIncludingNoCondition<TDbItem> WithAttributes(IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            this.Builder.IncludeAttribs(attributesToLoad);
            return this;
        }

        public ItemBuilderIncludingNoCondition<TDbItem> SortBy(OrderByCollection orderByCollection)
        {
            this.Builder.SortBy(orderByCollection);
            return this;
        }

        /// <summary>
        /// GetItem ANDs the key condition onto the shared helper, so the helper stays filtered for
        /// any later read.
        /// </summary>
        public TDbItem GetItem(object keyValue)
        {
            return this.Builder.GetItem(keyValue);
        }

        /// <summary>
        /// Reload uses only the attributes added through Including or WithAttributes.
        /// </summary>
        public void Reload(IList<TDbItem> toReload)
        {
            this.Builder.Reload(toReload);
        }

        public void Reload(TDbItem toReload)
        {
            this.Builder.Reload(toReload);
        }
    }
}
