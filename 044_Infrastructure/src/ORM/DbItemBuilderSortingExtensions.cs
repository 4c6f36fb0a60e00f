/*
 * Sort extensions for two kinds of builder. On a plain IDbItemBuilder every overload ends in the
 * OrderByCollection version, which wraps the builder in a BuilderHelper, records the sort on it
 * and starts an include stage. On an IItemBuilderFluentWithSort the overloads pass the built
 * collection to SortBy(OrderByCollection) on that builder and return its TBuilderResult. In both
 * groups, property overloads turn into callback overloads, and callback overloads build the
 * collection with OrderByCollectionBuilder.For.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Read;

namespace Infrastructure.ORM
{
    public static class DbItemBuilderSortingExtensions
    {
        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem>(
            this IDbItemBuilder<TDbItem> builder,
            OrderByCollection orderByCollection
        )
            where TDbItem : DbParametricItem, new()
        {
            var builderHelper = new BuilderHelper<TDbItem>(builder);
            builderHelper.SortBy(orderByCollection);
            return new ItemBuilderIncludingNoCondition<TDbItem>(builderHelper);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem>(
            this IDbItemBuilder<TDbItem> builder,
            Action<IOrderByCollectionBuilder<TDbItem>> action
        )
            where TDbItem : DbParametricItem, new()
        {
            // The callback adds orderings to a fresh collection builder; whatever it has added by
            // the time it returns is built and applied.
            var orderByCollectionBuilder = OrderByCollectionBuilder.For<TDbItem>();
            action(orderByCollectionBuilder);
            return builder.SortBy(orderByCollectionBuilder.Build());
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem, TProperty>(
            this IDbItemBuilder<TDbItem> builder,
            Expression<Func<TDbItem, TProperty>> includeProperty
        )
            where TDbItem : DbParametricItem, new()
        {
            // Without a direction the sort is ascending.
            return builder.SortBy(includeProperty, OrderByDirection.Ascending);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> SortBy<TDbItem, TProperty>(
            this IDbItemBuilder<TDbItem> builder,
            Expression<Func<TDbItem, TProperty>> includeProperty,
            OrderByDirection direction
        )
            where TDbItem : DbParametricItem, new()
        {
            // Only Ascending selects OrderBy; every other direction value falls through to
            // OrderByDescending.
            return 
                direction == OrderByDirection.Ascending
                ?
                builder.SortBy(b => b.OrderBy(includeProperty))
                :
                builder.SortBy(b => b.OrderByDescending(includeProperty));
        }

        public static TBuilderResult SortBy<TBuilderResult, TDbItem>(
            this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder,
            Action<IOrderByCollectionBuilder<TDbItem>> action
        )
            where TBuilderResult : IItemBuilderFluent<TDbItem>
            where TDbItem : DbParametricItem, new()
        {
            // Unlike the IDbItemBuilder overload, the result type comes from the builder, so the
            // call returns the same stage type the chain was already at.
            var orderByCollectionBuilder = OrderByCollectionBuilder.For<TDbItem>();
            action(orderByCollectionBuilder);
            return builder.SortBy(orderByCollectionBuilder.Build());
        }

        public static TBuilderResult SortBy<TBuilderResult, TDbItem, TProperty>(
            this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder,
            Expression<Func<TDbItem, TProperty>> includeProperty
        )
            where TBuilderResult : IItemBuilderFluent<TDbItem>
            where TDbItem : DbParametricItem, new()
        {
            // Defaults to ascending, as the IDbItemBuilder overload does.
            return builder.SortBy(includeProperty, OrderByDirection.Ascending);
        }

        public static TBuilderResult SortBy<TBuilderResult, TDbItem, TProperty>(
            this IItemBuilderFluentWithSort<TBuilderResult, TDbItem> builder,
            Expression<Func<TDbItem, TProperty>> includeProperty,
            OrderByDirection direction
        )
            where TBuilderResult : IItemBuilderFluent<TDbItem>
            where TDbItem : DbParametricItem, new()
        {
            // Same rule as the IDbItemBuilder overload: any value other than Ascending sorts
            // descending.
            return
                direction == OrderByDirection.Ascending
                ?
                builder.SortBy(b => b.OrderBy(includeProperty))
                :
                builder.SortBy(b => b.OrderByDescending(includeProperty));
        }
    }
}
