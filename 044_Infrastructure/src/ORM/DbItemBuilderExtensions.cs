/*
 * Extension methods that start a fluent read on an IDbItemBuilder. Each Filter, Including,
 * WithAttributes and Get overload wraps the builder in a new BuilderHelper, then either hands it
 * to a condition or include stage or reads items through it directly. GetPaged works differently:
 * it calls the builder's GetItems in chunks, reading the first chunk at once and the rest lazily
 * through ReadRemaining as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Extensions;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;

namespace Infrastructure.ORM
{
    public static class DbItemBuilderExtensions
    {
        public static ItemBuilderWithCondition<TDbItem> Filter<TDbItem>(
            this IDbItemBuilder<TDbItem> builder,
            DbFilter filter) where TDbItem : DbParametricItem, new()

        {
            return new ItemBuilderWithCondition<TDbItem>(new BuilderHelper<TDbItem>(builder), filter);
        }

        /// <summary>
        /// The callback receives a fresh DbFilterBuilder and must return a builder whose GetFilter
        /// result becomes the condition; from there it follows the same path as the DbFilter
        /// overload.
        /// </summary>
        public static ItemBuilderWithCondition<TDbItem> Filter<TDbItem>(
            this IDbItemBuilder<TDbItem> builder,
            Func<DbFilterBuilder<TDbItem>, DbFilterBuilder<TDbItem>> setFilterFunc) where TDbItem : DbParametricItem, new()

        {
            var filter = setFilterFunc.Invoke(new DbFilterBuilder<TDbItem>()).GetFilter();
            return new ItemBuilderWithCondition<TDbItem>(new BuilderHelper<TDbItem>(builder), filter);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> Including<TDbItem, TProperty>(
            this IDbItemBuilder<TDbItem> builder,
            Expression<Func<TDbItem, TProperty>> expression)
            where TDbItem : DbParametricItem, new()
            where TProperty : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .Including(expression);
        }

        /// <summary>
        /// Same as the plain-property overload, but for navigation properties typed as
        /// Lazy&lt;TProperty&gt;.
        /// </summary>
        public static ItemBuilderIncludingNoCondition<TDbItem> Including<TDbItem, TProperty>(
            this IDbItemBuilder<TDbItem> builder,
            Expression<Func<TDbItem, Lazy<TProperty>>> expression)
            where TDbItem : DbParametricItem, new()
            where TProperty : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .Including(expression);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> WithAttributes<TDbItem>(this IDbItemBuilder<TDbItem> builder,
            IEnumerable<IAttributeDefinition> attributesToLoad)
            where TDbItem : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .WithAttributes(attributesToLoad);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> WithAttributes<TDbItem>(this IDbItemBuilder<TDbItem> builder,
            params IAttributeDefinition[] attributesToLoad)
            where TDbItem : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .WithAttributes(attributesToLoad);
        }

        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemBuilder<TDbItem> builder)
            where TDbItem : DbParametricItem, new()
        {
            return new BuilderHelper<TDbItem>(builder).Get();
        }

        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemBuilder<TDbItem> builder, int limit)
            where TDbItem : DbParametricItem, new()
        {
            // A limit given without an offset reads from the start, at offset 0.
            return new BuilderHelper<TDbItem>(builder).Get(limit, 0);
        }

        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemBuilder<TDbItem> builder, int limit, int offset)
            where TDbItem : DbParametricItem, new()
        {             
            return new BuilderHelper<TDbItem>(builder).Get(limit, offset);
        }       

        /// <summary>
        /// Sets the flag on the builder itself and returns that same instance, so the setting stays
        /// on the builder for later reads and the call can be chained.
        /// </summary>
        public static IDbItemBuilder<TDbItem> UseMapperDefaultFilter<TDbItem>(this IDbItemBuilder<TDbItem> builder, bool useMapperDefaultFilter)
            where TDbItem : DbParametricItem, new()
        {
            builder.UseMapperDefaultFilter = useMapperDefaultFilter;
            return builder;
        }
        [Obsolete("Use Get() instead")]
        public static IList<TDbItem> GetAllItems<TDbItem>(this IDbItemBuilder<TDbItem> builder)
           where TDbItem : DbParametricItem, new()
        {
            // Materialises the sequence from Get() into a list.
            return builder.Get().AsList();
        }

        /// <summary>
        /// Despite its name, returns every item from offset to the end; pageSize only sets how many
        /// rows each GetItems call fetches. For example, offset 0 and pageSize 100 with 250
        /// matching rows reads 100 at offset 0, then 100 at 100, then 50 at 200, and stops because
        /// 50 is less than 100.
        /// </summary>
        public static IEnumerable<TDbItem> GetPaged<TDbItem>(this IDbItemBuilder<TDbItem> builder,
            IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter, int offset, int pageSize, OrderByCollection sortDescriptions)
            where TDbItem : DbParametricItem, new()
        {
            attributesToLoad.ThrowIfNull(nameof(attributesToLoad));
            pageSize.ThrowIfGreaterThan(20000, "pageSize");

            var firstResult = builder.GetItems(attributesToLoad, filter, pageSize, offset, sortDescriptions);

            // A short first chunk means no more rows exist, so no further query is issued and the
            // first result is returned as it is.
            if (firstResult.Count < pageSize)
            {
                return firstResult;
            }

            // ReadRemaining is an iterator, so its queries run only when the concatenated sequence
            // is enumerated past the first chunk, and they run again on every new enumeration.
            var remainingResults = ReadRemaining(builder, attributesToLoad, filter, offset + pageSize, pageSize, sortDescriptions);

            return firstResult.Concat(remainingResults);
        }

        private static IEnumerable<TDbItem> ReadRemaining<TDbItem>(IDbItemBuilder<TDbItem> builder,
            IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter, int offset, int pageSize, OrderByCollection sortDescriptions)
            where TDbItem : DbParametricItem, new()
        {
            var nextOffset = offset;
            bool reachedEnd;
            do
            {
                var result = builder.GetItems(attributesToLoad, filter, pageSize, nextOffset, sortDescriptions);

                var itemCounter = 0;
                foreach (var item in result)
                {
                    itemCounter++;
                    yield return item;
                }
                // The offset advances by the number of items actually received rather than by
                // pageSize, and a chunk shorter than pageSize, including an empty one, ends the
                // loop.
                nextOffset += itemCounter;
                reachedEnd = itemCounter < pageSize;
            } while (!reachedEnd);
        }
    }
}
