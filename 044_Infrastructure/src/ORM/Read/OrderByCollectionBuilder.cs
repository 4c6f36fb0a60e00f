/*
 * Builds an OrderByCollection for an item type through a fluent chain. For creates a builder,
 * OrderBy or OrderByDescending starts the order, ThenBy variants add further keys, and Build
 * returns the collection. One private class implements all three fluent interfaces and returns
 * itself from every step, so the interfaces only narrow which methods come next. Keys are appended
 * in call order, each as an OrderByDescription of an attribute definition and a direction.
 * Expression overloads first map the property to a definition with the item type's mapper.
 */
using System;
using System.Linq.Expressions;

namespace Infrastructure.ORM.Read
{
    public static class OrderByCollectionBuilder
    {
        public static IOrderByCollectionBuilder<TDbItem> For<TDbItem>() where TDbItem : DbParametricItem
        {
            // Each call returns a fresh builder with its own empty collection.
            return new OrderByCollectionBuilderImpl<TDbItem>();
        }

        // We need "fluency" interfaces as we use the power of IDE (Visual studio) to see the available operations and their values.
        // An OrderByCollection contains a collection - that accepts a limited number of elements.
        // As we are talking about criteria for sorting - and not values - this would leave us with a strange implementation in the OrderByCollection.
        private sealed class OrderByCollectionBuilderImpl<TDbItem> : IOrderByCollectionBuilder<TDbItem>, IOrderByCollectionBuilderFluent<TDbItem>, IOrderByCollectionBuilderThenBy<TDbItem> where TDbItem : DbParametricItem
        {
            private readonly IDbItemMapper<TDbItem> mapper;
            private readonly OrderByCollection orderBy;

            public OrderByCollectionBuilderImpl()
            {
                // The mapper is fetched once per builder and is used only by the expression-based
                // AddOrder.
                this.mapper = DbItemMapperFactory.Instance.Get<TDbItem>();
                this.orderBy = new OrderByCollection();
            }

            public OrderByCollection Build()
            {
                // Returns the same collection instance the builder keeps filling, so ThenBy calls
                // made after Build still change it.
                return this.orderBy;
            }

            /// <summary>
            /// OrderBy does not clear earlier keys; it appends exactly as ThenBy does.
            /// </summary>
            public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            {
                return AddOrder(includeProperty, OrderByDirection.Ascending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            {
                return AddOrder(includeProperty, OrderByDirection.Descending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction)
            {
                return AddOrder(includeProperty, direction);
            }

            /// <summary>
            /// Takes an attribute definition directly, so no mapper lookup is needed.
            /// </summary>
            public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy(IAttributeDefinition definition)
            {
                return AddOrder(definition, OrderByDirection.Ascending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending(IAttributeDefinition definition)
            {
                return AddOrder(definition, OrderByDirection.Descending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> OrderBy(IAttributeDefinition definition, OrderByDirection direction)
            {
                return AddOrder(definition, direction);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            {
                return AddOrder(includeProperty, OrderByDirection.Ascending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty)
            {
                return AddOrder(includeProperty, OrderByDirection.Descending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction)
            {
                return AddOrder(includeProperty, direction);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy(IAttributeDefinition definition)
            {
                return AddOrder(definition, OrderByDirection.Ascending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending(IAttributeDefinition definition)
            {
                return AddOrder(definition, OrderByDirection.Descending);
            }

            public IOrderByCollectionBuilderThenBy<TDbItem> ThenBy(IAttributeDefinition definition, OrderByDirection direction)
            {
                return AddOrder(definition, direction);
            }

            /// <summary>
            /// Returns this so every step keeps chaining on the same instance and the same
            /// collection.
            /// </summary>
            private OrderByCollectionBuilderImpl<TDbItem> AddOrder(IAttributeDefinition definition, OrderByDirection direction)
            {
                this.orderBy.Add(new OrderByDescription(definition, direction));
                return this;
            }

            private OrderByCollectionBuilderImpl<TDbItem> AddOrder<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction)
            {
                // The mapper maps the property expression to TDbItem's attribute definition, which
                // becomes the sort key.
                var definition = this.mapper.GetProperty(includeProperty);
                this.orderBy.Add(new OrderByDescription(definition, direction));
                return this;
            }
        }
    }
}
