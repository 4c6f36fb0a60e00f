/*
 * Builds and runs reads of one item type from the relation its mapper describes, layering the
 * mapper's columns, default filter and relations onto the shared read machinery of
 * DbItemBuilderCommon. A read passes through GetItemsHelper, which widens the requested columns
 * with key, bound and foreign-key columns and lets custom attribute handlers claim some of them.
 * It then runs the base query under the combined filter, and afterwards the handlers fill their
 * claimed columns into the populated list. Each loaded item is marked not new and gets lazy
 * relation wrappers through the after-load action. The extension class starts fluent queries by
 * wrapping a builder in a BuilderHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
    /// <summary>
    /// Mapper-backed builder for one item type; subclasses can add a fixed condition by overriding
    /// GetBuilderFilter, and every read and count picks it up through GetFilter.
    /// </summary>
    public class DbItemMapperBuilderBase<TDbItem> : DbItemBuilderCommon<TDbItem>, IDbItemMapperBuilder<TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Columns added through WithRuntimeAttribute; GetItemsHelper appends them to every later
        /// read, even after AllowPartialEntities, and nothing here ever removes them.
        /// </summary>
        private readonly List<DbSelectAttributeDefinition> runtimeAttributes;

        private string relationAlias;
        /// <summary>
        /// Cache for RelatedItemDefinitions, filled from the mapper on first use.
        /// </summary>
        private IEnumerable<IRelatedItemDefinition> relationDefinitions;

        /// <summary>
        /// The constructor sets RelationAlias before it requests the default column definitions, so
        /// any definitions built through BuildAttributes carry that alias.
        /// </summary>
        public DbItemMapperBuilderBase(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer) : base(executer)
        {
            this.InitItem = () => new TDbItem();
            this.Mapper = mapper;
            // Reads from ReadRelationName under the alias RelationName, so generated column
            // references use the mapper's relation name, not the read source's name.
            this.FromPart = " FROM " + this.Mapper.ReadRelationName + " " + this.Mapper.RelationName;
            this.RelationAlias = this.Mapper.RelationName;

            this.InverseRelatedItemDefinitions = this.Mapper.InverseRelatedItemDefinitions;

            // Every Id-typed column becomes a default ordering key; for example, a mapper with two
            // Id columns yields two order entries, in column order.
            var attributeDefinitions = this.GetDefaultAttributeDefinitions().Where(def => def.AttributeType.DataType == AttributeDataType.Id).ToArray();
            this.OrderByAttributeIds = attributeDefinitions.Select(s => s.StringId).ToList();
            // A mapper with no Id-typed column is keyed, and so ordered, by its first column.
            if (!this.OrderByAttributeIds.Any())
            {
                this.OrderByAttributeIds = this.GetDefaultAttributeDefinitions().Take(1).Select(s => s.StringId).ToList();
            }
            // Reached only when the mapper exposes no columns at all, since otherwise the first
            // column was taken above.
            if (!this.OrderByAttributeIds.Any())
            {
                throw new OrmException("Order by attribute is empty! Unable to get any attribute of type ID");
            }

            this.runtimeAttributes = new List<DbSelectAttributeDefinition>();

            // Reads start with the mapper's default filter applied; callers turn it off through
            // UseMapperDefaultFilter.
            this.UseMapperDefaultFilter = true;
        }

        public IDbItemMapper<TDbItem> Mapper { get; private set; }

        /// <summary>
        /// When false, GetFilter leaves out the mapper's default filter, but GetBuilderFilter and
        /// the caller's filter still apply.
        /// </summary>
        public bool UseMapperDefaultFilter { get; set; }

        /// <summary>
        /// Alias used to qualify value columns; assigning the current value changes nothing, while
        /// a new value marks the cached column definitions as not loaded.
        /// </summary>
        protected string RelationAlias
        {
            get
            {
                return this.relationAlias;
            }

            set
            {
                if (value == this.relationAlias)
                {
                    return;
                }

                this.relationAlias = value;
                this.IsAttributeDefinitionsLoaded = false;
            }
        }

        /// <summary>
        /// Set only by AllowPartialEntities; when true, GetItemsHelper skips the key, bound,
        /// foreign-key and always-included columns and reads just what was asked plus runtime
        /// columns.
        /// </summary>
        private bool DoNotIncludeBoundAttributesUnlessExplicitGiven { get; set; }

        /// <summary>
        /// Taken from the mapper in the constructor; InvalidateLazyRelations skips it when null.
        /// </summary>
        private IEnumerable<IInverseRelatedlItemDefinition> InverseRelatedItemDefinitions { get; set; }

        /// <summary>
        /// The mapper is asked for these once, and later calls reuse the stored sequence.
        /// </summary>
        private IEnumerable<IRelatedItemDefinition> RelatedItemDefinitions => this.relationDefinitions ?? (this.relationDefinitions = this.Mapper.RelatedItemDefinitions);

        public static DbItemMapperBuilderBase<TDbItem> CreateInternal(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer)
        {
            return new DbItemMapperBuilderBase<TDbItem>(mapper, executer);
        }

        /// <summary>
        /// One-way switch: this class offers no call that turns partial entities off again.
        /// </summary>
        public void AllowPartialEntities()
        {
            this.DoNotIncludeBoundAttributesUnlessExplicitGiven = true;
        }

        public IDbItemMapperBuilder<TDbItem> WithRuntimeAttribute(DbSelectAttributeDefinition definition)
        {
            this.runtimeAttributes.Add(definition);
            return this;
        }

        // The fluent reads (BuilderHelper) call these through IDbItemBuilder with attribute interfaces.
        IDbItemBuilder<TDbItem> IDbItemBuilder<TDbItem>.WithRuntimeAttribute(DbSelectAttributeDefinition definition) => WithRuntimeAttribute(definition);
        /// <summary>
        /// Each element is cast to AttributeDefinition as the sequence is enumerated, so an element
        /// of another type raises InvalidCastException.
        /// </summary>
        IList<TDbItem> IDbItemBuilder<TDbItem>.GetItems(IEnumerable<IAttributeDefinition> attributesToLoad) => GetItems(attributesToLoad.Cast<AttributeDefinition>());
        /// <summary>
        /// A null or empty filter list uses the unfiltered overload; otherwise all the filters are
        /// combined with AND.
        /// </summary>
        IList<TDbItem> IDbItemBuilder<TDbItem>.GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter) =>
            filter.IsNullOrEmpty() ? GetItems(attributesToLoad.Cast<AttributeDefinition>()) : GetItems(attributesToLoad.Cast<AttributeDefinition>(), DbFilter.And(filter));
        IList<TDbItem> IDbItemBuilder<TDbItem>.GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter) => GetItems(attributesToLoad.Cast<AttributeDefinition>(), filter);
        IList<TDbItem> IDbItemBuilder<TDbItem>.GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter, int limit, int offset, OrderByCollection sortDescriptions) =>
            GetItems(attributesToLoad.Cast<AttributeDefinition>(), filter, limit, offset, sortDescriptions);
        TDbItem IDbItemBuilder<TDbItem>.GetItem(object keyValue, IEnumerable<IAttributeDefinition> attributesToLoad) => GetItem(keyValue, attributesToLoad.Cast<AttributeDefinition>());

        /// <summary>
        /// Gives the item lazy related lists for inverse relations and lazy related items for
        /// forward relations, both bound to this builder's executer.
        /// </summary>
        public void InvalidateLazyRelations(TDbItem item)
        {
            if (this.InverseRelatedItemDefinitions != null)
            {
                foreach (var invDef in this.InverseRelatedItemDefinitions)
                {
                    invDef.CreateRelatedLazyList(item, this.Executer);
                }
            }

            foreach (var def in this.RelatedItemDefinitions)
            {
                def.CreateRelatedLazyItem(item, this.Executer);
            }
        }

        /// <summary>
        /// Counts under the same combined filter as reads, so a count agrees with what Get would
        /// return.
        /// </summary>
        public override int GetCount(DbFilter filter = null)
        {
            return base.GetCount(this.GetFilter(filter));
        }

        /// <summary>
        /// Hook for subclasses; the base contributes no extra condition.
        /// </summary>
        protected virtual DbFilter GetBuilderFilter()
        {
            return null;
        }

        /// <summary>
        /// Sets this builder's alias on the mapper's key definitions themselves, not on copies, so
        /// the reload query qualifies key columns with RelationAlias.
        /// </summary>
        protected override IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
        {
            var result = this.Mapper.GetKeyAttributesForReload().ToList();
            foreach (var def in result.OfType<DbValueAttributeDefinition>())
            {
                def.TableRelationAlias = this.RelationAlias;
            }

            return result.Cast<DbAttributeDefinition>().ToList();
        }        

        /// <summary>
        /// Reloads the items with given attributes.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <param name="attributesToReload">
        /// The attributes to reload.
        /// </param>
        /// <param name="extraFilter"> 
        ///   Additional Filter 
        /// </param>
        /// <returns>
        /// The reloaded list.
        /// </returns>
        protected override IList<TDbItem> ReloadItemsCore(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter)
        {
            // Handlers claim attributes in turn; claimed ones are taken out of attributesToReload
            // before the next handler is asked, so no attribute goes to two handlers.
            var customAttributeHandlers = new List<(IDbItemBuilderCustomAttributeHandler<TDbItem> handler, List<IAttributeDefinition> attributesToHandle)>();
            foreach (IDbItemBuilderCustomAttributeHandler<TDbItem> handler in this.Mapper.GetCustomAttributeHandlers(DbItemBuilderCommon.ContainerFactory).AsList())
            {
                var attributesToHandle = handler.GetAttributesToHandle(attributesToReload.OfType<AttributeDefinition>()).AsList();
                if (attributesToHandle.Any())
                {
                    attributesToReload = attributesToReload.Except(attributesToHandle).ToList();
                    customAttributeHandlers.Add((handler, attributesToHandle));
                }
            }

            // The base reload runs only for attributes that no handler claimed.
            var itemsFromDb = base.ReloadItemsCore(items, attributesToReload, extraFilter);

            foreach (var t in customAttributeHandlers)
            {
                // Handlers fill the list the base reload returned, not the items passed in.
                t.handler.LoadAttributeValues(itemsFromDb, t.attributesToHandle);
            }

            return itemsFromDb;
        }

        protected override void GetItemsHelper(
            IList<TDbItem> listToPopulate, 
            IEnumerable<DbAttributeDefinition> attributesToGet, 
            DbFilter filter, 
            int limit = 0, 
            int offset = 0, 
            OrderByCollection sortdescriptions = null, 
            IDictionary<string, IList<TDbItem>> itemsToReload = null,
            Action<string> queryOnlyCallback = null)
        {
            // Working copy, so the caller's sequence is never changed by the additions and
            // removals below.
            var attributeDefinitions = attributesToGet.ToList();        
            var builderFilter = this.GetFilter(filter);

            if (!this.DoNotIncludeBoundAttributesUnlessExplicitGiven)
            {
                // Key columns keep items identifiable, and bound columns supply the values for
                // properties mapped directly onto the item.
                attributeDefinitions.AddRangeUnique(this.Mapper.ValueAttributes.Where(def => (def.IsBound() && !this.DoNotIncludeBoundAttributesUnlessExplicitGiven) || def.IsKey()));
                // Foreign keys of relations exposed as properties are read so that the lazy
                // related items created after load have their key values.
                attributeDefinitions.AddRangeUnique(
                    this.RelatedItemDefinitions.Where(def => def.PropertyInfo != null)
                        .SelectMany(def => def.ForeignKeyDefinitions));
                // Relations marked AlwaysInclude add their property-bound sibling columns even
                // when not requested.
                attributeDefinitions.AddRangeUnique(
                    this.RelatedItemDefinitions.Where(def => def.AlwaysInclude)
                        .SelectMany(def => def.PropertyBoundSiblingAttributes));
            }

            // Runtime columns are added whatever the partial-entity setting.
            attributeDefinitions.AddRangeUnique(this.runtimeAttributes);

            var customAttributeHandlers = new List<(DbItemBuilderCustomAttributeHandler<TDbItem> handler, List<DbAttributeDefinition> attributesToHandle)>();
            // Each handler takes the columns it can load itself; they are removed from the select
            // list so the query never reads them, and the handler fills them after the base read
            // has populated the list. Only handlers built on DbItemBuilderCustomAttributeHandler
            // load database columns.
            foreach (var handler in this.Mapper.GetCustomAttributeHandlers(DbItemBuilderCommon.ContainerFactory).OfType<DbItemBuilderCustomAttributeHandler<TDbItem>>().AsList())
            {
                // Each handler sees the list left by earlier handlers, so a column is claimed at
                // most once.
                var attributesToHandle = handler.GetDbAttributesToHandle(attributeDefinitions).AsList();
                if (attributesToHandle.Any())
                {
                    attributeDefinitions = attributeDefinitions.Except(attributesToHandle).ToList();
                    customAttributeHandlers.Add((handler, attributesToHandle));

                    // Sort entries that name a claimed column are found by StringId, because that
                    // column is no longer in the select list.
                    var excludedUsedInSorting = sortdescriptions != null
                        ? attributesToHandle.Where(a => sortdescriptions.Any(sd => sd.StringId == a.StringId)).ToList()
                        : new List<DbAttributeDefinition>();

                    if (excludedUsedInSorting.Any())
                    {
                        // Matching entries are rebuilt around the handler's definition with the
                        // same direction, and the rest stay as they are; for example, sorting by
                        // Name asc then Id desc, with Name claimed, gives the handler's Name asc
                        // then the original Id desc.
                        var sduplicates = sortdescriptions?.Select(
                            desc =>
                                {
                                    var dup = excludedUsedInSorting.FirstOrDefault(x => x.StringId == desc.StringId);
                                    if (dup == null)
                                    {
                                        return desc;
                                    }

                                    return new OrderByDescription(dup, desc.Direction);
                                });

                        // The rebuilt entries go into a new collection that replaces the
                        // caller's one for this read, so each sort appears once.
                        if (sduplicates != null)
                        {
                            var rebuiltSortDescriptions = new OrderByCollection();
                            rebuiltSortDescriptions.AddRange(sduplicates.ToList());
                            sortdescriptions = rebuiltSortDescriptions;
                        }
                    }
                }
            }

            // Dependent columns are expanded from the list after handler removal, so only columns
            // the query will actually read are expanded.
            attributeDefinitions = DbItemBuilderHelper.GetAttributeDefinitionsIncludingDependentAttributes(attributeDefinitions);

            // Wrapped proxy columns pull in their property-bound sibling columns, which are then
            // added to the select list.
            var sbounds = attributeDefinitions.OfType<WrappedDbAttributeDefinitionProxy>()
                .SelectMany(wrapper => wrapper.PropertyBoundSiblingAttributes).ToList();

            attributeDefinitions.AddRangeUnique(sbounds);

            // Registered before the base read on every call, so items loaded by this read go
            // through SetRelationInfoAndLazyRelations.
            this.AfterLoadAction = this.SetRelationInfoAndLazyRelations;
            base.GetItemsHelper(listToPopulate, attributeDefinitions, builderFilter, limit, offset, sortdescriptions, itemsToReload, queryOnlyCallback);
            foreach (var tuple in customAttributeHandlers)
            {
                // Handlers run only after the base read has populated the list, since they write
                // their values into those items.
                tuple.handler.LoadDbAttributeValues(listToPopulate, tuple.attributesToHandle);
            }
        }

        /// <summary>
        /// Sealed, so subclasses cannot change where the columns come from; it sets the current
        /// alias on the mapper's value definitions and then returns a copy of the list.
        /// </summary>
        protected sealed override IList<DbAttributeDefinition> BuildAttributes()
        {
            var result = this.Mapper.ValueAttributes;
            foreach (var def in result.OfType<DbValueAttributeDefinition>())
            {
                def.TableRelationAlias = this.RelationAlias;
            }

            return result.CopyList();
        }

        /// <summary>
        /// Combines (mapper default AND builder filter) AND caller filter; for example, a default
        /// of not deleted, no builder filter and a caller filter of id = 5 yields not deleted AND
        /// id = 5.
        /// </summary>
        protected virtual DbFilter GetFilter(DbFilter filter = null)
        {
            return DbFilter.And(
                DbFilter.And(this.UseMapperDefaultFilter ? this.Mapper.GetDefaultFilter() : null, this.GetBuilderFilter()),
                filter);
        }

        /// <summary>
        /// After-load step: a loaded item is no longer new, gets fresh lazy relations and learns
        /// its relation definitions.
        /// </summary>
        private void SetRelationInfoAndLazyRelations(TDbItem item)
        {
            item.IsNew = false;
            this.InvalidateLazyRelations(item);
            item.SetRelatedItemDefinitions(this.RelatedItemDefinitions);
        }

        #region Mechanisms to validate the code and ensure delegation to the correct copy of the class

        [System.Diagnostics.Conditional("DEBUG")]
        private void ThrowIfNotUsingCorrectSubClasses()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void AssertMapperBuilderType(string typeName)
        {
            if (typeof(TDbItem).Name == typeName)
            {
                if (this.GetType().Name.StartsWith(typeName, StringComparison.Ordinal))
                {
                    // For now we don't need to do anything here
                }
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void FailAssertMapperBuilderType(string typeName)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                var typenameMessage = "Bad use of MapperBuilder for " + typeName + ". A specialization "
                                      + typeName + "MapperBuilder exists, but DbItemMapperBuilderBase<" + typeName + "> was created instead";
            }
        }

        #endregion
    }

    /// <summary>
    /// Entry points for fluent reads; each wraps the builder in a new BuilderHelper, so no query
    /// state is kept on the builder itself.
    /// </summary>
    public static class DbItemMapperBuilderBaseExtensions
    {
        public static ItemBuilderWithCondition<TDbItem> Filter<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, DbFilter filter)
            where TDbItem : DbParametricItem, new()
        {
            return new ItemBuilderWithCondition<TDbItem>(new BuilderHelper<TDbItem>(builder), filter);
        }

        /// <summary>
        /// The callback receives a fresh DbFilterBuilder, and the filter it finally builds becomes
        /// the query condition.
        /// </summary>
        public static ItemBuilderWithCondition<TDbItem> Filter<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, Func<DbFilterBuilder<TDbItem>, DbFilterBuilder<TDbItem>> setFilterFunc)
            where TDbItem : DbParametricItem, new()
        {
            var filter = setFilterFunc(new DbFilterBuilder<TDbItem>()).GetFilter();
            return new ItemBuilderWithCondition<TDbItem>(new BuilderHelper<TDbItem>(builder), filter);
        }

        /// <summary>
        /// Includes a related item exposed as a plain property.
        /// </summary>
        public static ItemBuilderIncludingNoCondition<TDbItem> Including<TDbItem, TProperty>(
            this IDbItemMapperBuilder<TDbItem> builder,
            System.Linq.Expressions.Expression<Func<TDbItem, TProperty>> expression)
            where TDbItem : DbParametricItem, new() where TProperty : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .Including(expression);
        }

        /// <summary>
        /// Same as the overload above, for a related item exposed as Lazy&lt;TProperty&gt;.
        /// </summary>
        public static ItemBuilderIncludingNoCondition<TDbItem> Including<TDbItem, TProperty>(
            this IDbItemMapperBuilder<TDbItem> builder,
            System.Linq.Expressions.Expression<Func<TDbItem, Lazy<TProperty>>> expression)
            where TDbItem : DbParametricItem, new() where TProperty : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .Including(expression);
        }

        /// <summary>
        /// Restricts the read to the given attributes; the mapper builder may still add key and
        /// bound columns unless partial entities are allowed.
        /// </summary>
        public static ItemBuilderIncludingNoCondition<TDbItem> WithAttributes<TDbItem>(
            this IDbItemMapperBuilder<TDbItem> builder, IEnumerable<IAttributeDefinition> attributesToLoad)
            where TDbItem : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .WithAttributes(attributesToLoad);
        }

        public static ItemBuilderIncludingNoCondition<TDbItem> WithAttributes<TDbItem>(
            this IDbItemMapperBuilder<TDbItem> builder, params IAttributeDefinition[] attributesToLoad)
            where TDbItem : DbParametricItem, new()
        {
            return new ItemBuilderIncludingNoCondition<TDbItem>(new BuilderHelper<TDbItem>(builder))
                .WithAttributes(attributesToLoad);
        }

        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder)
            where TDbItem : DbParametricItem, new()
        {
            return new BuilderHelper<TDbItem>(builder).Get();
        }

        /// <summary>
        /// Reads at most limit items, starting from the first one (offset 0).
        /// </summary>
        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, int limit)
            where TDbItem : DbParametricItem, new()
        {
            return new BuilderHelper<TDbItem>(builder).Get(limit, 0);
        }

        public static IEnumerable<TDbItem> Get<TDbItem>(this IDbItemMapperBuilder<TDbItem> builder, int limit, int offset)
            where TDbItem : DbParametricItem, new()
        {
            return new BuilderHelper<TDbItem>(builder).Get(limit, offset);
        }        
    }
}
