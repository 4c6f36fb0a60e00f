/*
 * Collects the state of one fluent read query and hands it to an IDbItemBuilder when Get,
 * GetPaged, GetCount, GetItem or Reload runs. That state is an AND-combined filter, extra
 * attributes to include, an optional restricted attribute set and an ordering. The ItemBuilder
 * wrapper classes share one instance and mutate it, so conditions and includes added through any
 * of them pile up on the same query. The attribute set for a read is worked out anew at each call
 * by BuildAttributesToGet.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    internal class BuilderHelper<TDbItem> : IItemBuilderFluent<TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Unioned with the builder's default attributes for reads and passed as-is to Reload.
        /// Duplicates are ignored.
        /// </summary>
        private readonly HashSet<IAttributeDefinition> attributesToInclude;

        private readonly IDbItemBuilder<TDbItem> builder;

        /// <summary>
        /// When non-empty, this set replaces the default-plus-included set entirely and switches
        /// the builder to partial entities.
        /// </summary>
        private readonly HashSet<IAttributeDefinition> onlyLoadAttribs;

        /// <summary>
        /// Null until the first AddAndCondition. Later conditions are ANDed onto it.
        /// </summary>
        private DbFilter filter;

        /// <summary>
        /// Null until SortBy is called. It is passed through unchanged, and each SortBy replaces
        /// the previous value.
        /// </summary>
        private OrderByCollection orderByCollection;

        internal BuilderHelper(IDbItemBuilder<TDbItem> builder)
        {
            builder.ThrowIfNull(nameof(builder));

            this.builder = builder;
            this.attributesToInclude = new HashSet<IAttributeDefinition>();
            this.onlyLoadAttribs = new HashSet<IAttributeDefinition>();
        }

        public IEnumerable<TDbItem> Get()
        {
            // Zero limit and offset are forwarded as they are; their meaning is left to the
            // IDbItemBuilder.
            return this.Get(0, 0);
        }

        public IEnumerable<TDbItem> Get(int limit)
        {
            return this.Get(limit, 0);
        }

        public IEnumerable<TDbItem> Get(int limit, int offset)
        {
            var builtAttributesToGet = BuildAttributesToGet();

            return this.builder.GetItems(builtAttributesToGet, this.filter, limit, offset, this.orderByCollection);
        }

        public int GetCount()
        {
            // Counting uses only the filter. Includes, attribute restrictions and ordering do not
            // affect it.
            return this.builder.GetCount(this.filter);
        }

        public IEnumerable<TDbItem> GetPaged(int offset, int pageSize)
        {
            var builtAttributesToGet = BuildAttributesToGet();
            return this.builder.GetPaged(builtAttributesToGet, this.filter, offset, pageSize, this.orderByCollection);
        }

        public TDbItem GetItem(object keyValue)
        {
            // Requires exactly one key attribute. Mappings with zero or several keys throw
            // OrmException.
            var keyDefinitions = DbItemMapperManager.GetInstance<TDbItem>().GetKeys();

            if (keyDefinitions.Count != 1)
            {
                throw new OrmException($"Can not perform GetItem on a mapper where there are {keyDefinitions.Count} id attributes defined");
            }

            // The key condition is ANDed onto this helper's own filter. It combines with earlier
            // conditions and stays in place for any later read on the same helper.
            AddAndCondition(
                                      new DbFilter(new DbFilterAttribute(keyDefinitions.First(), keyValue)));

            // More than one match throws. No match returns null, since TDbItem is a class.
            var result = this.Get().AsList();
            if (result.Count > 1)
            {
                throw new OrmException($"Wrong count returned. {result.Count} items returned for key attribute!");
            }

            return result.FirstOrDefault();
        }

        public void Reload(IList<TDbItem> toReload)
        {
            // Only the extra included attributes are passed. The filter and onlyLoadAttribs play
            // no part in a reload.
            this.builder.Reload(toReload, this.attributesToInclude);
        }

        public void Reload(TDbItem toReload)
        {
            this.builder.Reload(toReload, this.attributesToInclude);
        }

        public void SortBy(OrderByCollection orderByCollection)
        {
            this.orderByCollection = orderByCollection;
        }

        internal void AddAndCondition(DbFilter filter)
        {
            // The first condition becomes the filter, and each later one is ANDed onto it.
            // Example: adding A then B gives A.And(B).
            this.filter = this.filter == null ? filter : this.filter.And(filter);
        }

        internal void IncludeAttribs(IEnumerable<IAttributeDefinition> toInclude)
        {
            if (toInclude != null)
            {
                // A null sequence is ignored, leaving the set unchanged.
                this.attributesToInclude.AddRangeUnique(toInclude);
            }
        }

        internal void LimitToOnlyLoadAttribs(IEnumerable<AttributeDefinition> attributesToLoad)
        {
            if (attributesToLoad != null)
            {
                this.onlyLoadAttribs.AddRangeUnique(attributesToLoad);
            }
        }

        /// <summary>
        /// Uses either the restricted set alone or the defaults plus the includes, never both, so
        /// includes are dropped while a restriction exists. Example: defaults {A,B} and includes
        /// {B,R} give {A,B,R}. The restricted branch also calls AllowPartialEntities on the builder
        /// each time it runs.
        /// </summary>
        private HashSet<IAttributeDefinition> BuildAttributesToGet()
        {
            HashSet<IAttributeDefinition> builtAttributesToGet;
            if (this.onlyLoadAttribs.Any())
            {
                builtAttributesToGet = EnumerableExtensions.ToHashSet(this.onlyLoadAttribs);
                this.builder.AllowPartialEntities();
            }
            else
            {
                builtAttributesToGet = EnumerableExtensions.ToHashSet(this.builder
                                           .GetDefaultAttributeDefinitions()
                                           .Cast<IAttributeDefinition>()
                                           .Union(this.attributesToInclude));
            }

            return builtAttributesToGet;
        }
    }
}
