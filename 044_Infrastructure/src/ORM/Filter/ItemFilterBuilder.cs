/*
 * Builds a filter that matches given items by their key attributes, as the mapper defines them. It
 * passes the filter back to the owning DbFilterBuilder through the callback and then returns that
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Filter
{
    public class ItemFilterBuilder<TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        protected DbFilterBuilder<TDbItem> Cond { get; }
        protected Action<DbFilter> AddFilterAction { get; }
        private readonly IDbItemMapper<TDbItem> mapper;

        public ItemFilterBuilder(DbFilterBuilder<TDbItem> cond, Action<DbFilter> addFilterAction, IDbItemMapper<TDbItem> mapper)
        {
            Cond = cond;
            AddFilterAction = addFilterAction;
            this.mapper = mapper;
        }

        public DbFilterBuilder<TDbItem> OneOf(IEnumerable<TDbItem> items)
        {
            var keys = mapper.GetKeys();
            DbFilter filter;
            // With a single key the filter is one IN over the items' key values, and a null item
            // contributes a null value; for example, items with ids 3 and 7 give an IN over 3 and
            // 7.
            if (keys.Count == 1)
            {
                var key = keys.First();
                var keyValues = items.Select(i => i?.GetValue(key));
                filter = DbFilter.In(key, keyValues);
            }
            else if (keys.Count > 1)
            {
                // With composite keys, each item gives an And of one equality per key, and that
                // group is passed to Or on the filter.
                filter = new DbFilter();
                foreach (TDbItem item in items)
                {
                    filter.Or(DbFilter.And(keys.Select(key => new DbFilterAttribute(key, item.GetValue(key)))));
                }
            }
            else
            {
                // A mapper with no keys cannot identify items, so this throws.
                throw new ArgumentException("Item did not have any key attributes");
            }
            AddFilterAction(filter);
            return Cond;
        }


    }
}
