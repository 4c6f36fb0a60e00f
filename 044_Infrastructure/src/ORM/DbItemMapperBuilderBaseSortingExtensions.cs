using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Read;

namespace Infrastructure.ORM
{
    /// <summary>
    /// Sort extensions for item mapper builders. Every overload ends in either the
    /// OrderByCollection overload below or the builder's own SortBy, so sort rules are applied in
    /// one place.
    /// </summary>
    public static class DbItemMapperBuilderBaseSortingExtensions
    {
        /// <summary>
        /// Adds the sort rules in order to get back a sorted list of <typeparamref name="TDbItem"/>
        /// </summary>
        /// <typeparam name="TDbItem">The type of the database item to sort.</typeparam>
        /// <param name="builder"> The builder.</param>
        /// <param name="orderByCollection">The order by collection.</param>
        /// <returns>An item builder with no condition.</returns>
        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, OrderByCollection orderByCollection) where TDbItem : DbParametricItem, new()
        {
            var builderHelper = new BuilderHelper<TDbItem>(builder);

            // The sort is applied to the helper before the no-condition builder wraps it, so the
            // returned builder already carries the ordering.
            builderHelper.SortBy(orderByCollection);

            return new ItemBuilderIncludingNoCondition<TDbItem>(builderHelper);
        }

        /// <summary>
        /// Adds the sort rules in order to get back a sorted list of DbParametricItem
        /// </summary>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="action">The action that will add the required sorting</param>
        /// <returns>
        /// An item builder with no condition.
        /// </returns>
        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, Action<IOrderByCollectionBuilder<TDbItem>> action) where TDbItem : DbParametricItem, new()
        {
            var orderByCollectionBuilder = new OrderByCollectionBuilder<TDbItem>();

            // The action fills a new, empty collection builder, and rules keep the order in which
            // the action adds them.
            action.Invoke(orderByCollectionBuilder);

            return builder.SortBy(orderByCollectionBuilder.Build());
        }
         
        /// <summary>
        /// Adds the sort rule in order to get back a sorted list of DbParametricItem
        /// </summary>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <typeparam name="TProperty">The type of the property to sort by</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="includeProperty">The property to sort by</param>
        /// <returns>
        /// An item builder with no condition.
        /// </returns>
        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem, TProperty>(this IDbItemMapperBuilder<TDbItem> builder, Expression<Func<TDbItem, TProperty>> includeProperty) where TDbItem : DbParametricItem, new()
        {
            // A single-property sort with no direction is ascending.
            return builder.SortBy(includeProperty, OrderByDirection.Ascending);
        }

        /// <summary>
        /// Adds the sort rule in order to get back a sorted list of DbParametricItem
        /// </summary>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <typeparam name="TProperty">The type of the property to sort by</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="includeProperty">The property to sort by</param>
        /// <param name="direction">The sort direction.</param>
        /// <returns>
        /// An item builder with no condition.
        /// </returns>
        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem, TProperty>(this IDbItemMapperBuilder<TDbItem> builder, Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction) where TDbItem : DbParametricItem, new()
        {
            // Any direction other than Ascending falls through to a descending sort.
            if (direction == OrderByDirection.Ascending)
            {
                return builder.SortBy(b => b.OrderBy(includeProperty));
            }

            return builder.SortBy(b => b.OrderByDescending(includeProperty));
        }

        /// <summary>
        /// Adds the sort rules in order to get back a sorted list of specific DbParametricItem extensions
        /// </summary>
        /// <typeparam name="TBuilderResult">The type of the IItemBuilderFluent that is reference to the base type: <see cref="T:Infrastructure.ORM.Read.ItemBuilderFluent`2" /> </typeparam>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <param name="builder">The builder</param>
        /// <param name="action">The action that will add the required sorting</param>
        /// <returns>
        /// The specified type of IItemBuilderFluent
        /// </returns>
        public static TBuilderResult SortBy<TBuilderResult, TDbItem>(this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder, Action<IOrderByCollectionBuilder<TDbItem>> action) where TBuilderResult : IItemBuilderFluent<TDbItem> where TDbItem : DbParametricItem, new()
        {
            // This overload returns the builder's own result type, so a chain keeps the specific
            // builder type instead of dropping back to ItemBuilderIncludingNoCondition.
            var orderByCollectionBuilder = new OrderByCollectionBuilder<TDbItem>();

            action.Invoke(orderByCollectionBuilder);

            return builder.SortBy(orderByCollectionBuilder.Build());
        }

        /// <summary>
        /// Adds the sort rule in order to get back a sorted list of specific DbParametricItem extensions
        /// </summary>
        /// <typeparam name="TBuilderResult">The type of the IItemBuilderFluent that is reference to the base type: <see cref="T:Infrastructure.ORM.Read.ItemBuilderFluent`2" /> </typeparam>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <typeparam name="TProperty">The type of the property to sort by</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="includeProperty">The property to sort by</param>
        /// <returns>
        /// The specified type of IItemBuilderFluent
        /// </returns>
        /// <autogeneratecode>yes</autogeneratecode>
        public static TBuilderResult SortBy<TBuilderResult, TDbItem, TProperty>(this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder, Expression<Func<TDbItem, TProperty>> includeProperty) where TBuilderResult : IItemBuilderFluent<TDbItem> where TDbItem : DbParametricItem, new()
        {
            // A single-property sort with no direction is ascending, the same as the mapper
            // builder overload.
            return builder.SortBy(includeProperty, OrderByDirection.Ascending);
        }

        /// <summary>
        /// Adds the sort rule in order to get back a sorted list of specific DbParametricItem extensions
        /// </summary>
        /// <typeparam name="TBuilderResult">The type of the IItemBuilderFluent that is reference to the base type: <see cref="T:Infrastructure.ORM.Read.ItemBuilderFluent`2" /> </typeparam>
        /// <typeparam name="TDbItem">The type of the db item.</typeparam>
        /// <typeparam name="TProperty">The type of the property to sort by</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="includeProperty">The property to sort by</param>
        /// <param name="direction">The sort direction.</param>
        /// <returns>
        /// The specified type of IItemBuilderFluent
        /// </returns>
        /// <autogeneratecode>yes</autogeneratecode>
        public static TBuilderResult SortBy<TBuilderResult, TDbItem, TProperty>(this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder, Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction) where TBuilderResult : IItemBuilderFluent<TDbItem> where TDbItem : DbParametricItem, new()
        {
            // Any direction other than Ascending falls through to a descending sort.
            if (direction == OrderByDirection.Ascending)
            {
                return builder.SortBy(b => b.OrderBy(includeProperty));
            }

            return builder.SortBy(b => b.OrderByDescending(includeProperty));
        }
    }
}
