/*
 * Builds a sort specification fluently by appending one entry per call to a single
 * OrderByCollection, in call order. OrderBy and ThenBy append the same way, and the ThenBy
 * interface only shapes the fluent chain. Expression overloads resolve the property through the
 * item's mapper to an attribute, and definition overloads use the given attribute; both store its
 * StringId with a direction.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{

    public class OrderByCollectionBuilder<TDbItem> : IOrderByCollectionBuilder<TDbItem>, IOrderByCollectionBuilderThenBy<TDbItem> where TDbItem : DbParametricItem
	{
		/// <summary>
		/// This collection is shared by every call on this builder instance.
		/// </summary>
		private readonly OrderByCollection orderBy;

		public OrderByCollectionBuilder()
		{
			orderBy = new OrderByCollection();
		}

		/// <summary>
		/// Returns the live collection, not a copy, so any order added after Build still changes
		/// it.
		/// </summary>
		public OrderByCollection Build()
		{
			return orderBy;
		}

		/// <summary>
		/// Returns this same builder, typed as the ThenBy interface, so further sort keys can be
		/// chained.
		/// </summary>
		public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
		{
			return this.AddOrder(includeProperty, OrderByDirection.Ascending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
		{
			return this.AddOrder(includeProperty, OrderByDirection.Descending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy(IAttributeDefinition definition)
		{
			return AddOrder(definition, OrderByDirection.Ascending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending(IAttributeDefinition definition)
		{
			return AddOrder(definition, OrderByDirection.Descending);
		}

		/// <summary>
		/// Behaves exactly like OrderBy: entries are ranked only by the order of the calls.
		/// </summary>
		public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
		{
			return this.AddOrder(includeProperty, OrderByDirection.Ascending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
		{
			return this.AddOrder(includeProperty, OrderByDirection.Descending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy(IAttributeDefinition definition)
		{
			return AddOrder(definition, OrderByDirection.Ascending);
		}

		public IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending(IAttributeDefinition definition)
		{
			return AddOrder(definition, OrderByDirection.Descending);
		}

		private OrderByCollectionBuilder<TDbItem> AddOrder(IAttributeDefinition definition, OrderByDirection direction)
		{
			// Only the attribute's StringId is stored, not the definition itself.
			orderBy.Add(new OrderByDescription(definition.StringId, direction));
			return this;
		}

		private OrderByCollectionBuilder<TDbItem> AddOrder<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction)
		{
			// The lambda is resolved to an attribute through the mapper registered for TDbItem,
			// and its StringId is what gets stored.
			var attribute = DbItemMapperManager.GetInstance<TDbItem>().GetProperty(includeProperty);
			orderBy.Add(new OrderByDescription(attribute.StringId, direction));
			return this;
		}
    }
}
