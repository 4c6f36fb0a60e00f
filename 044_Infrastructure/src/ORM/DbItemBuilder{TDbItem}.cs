/*
 * Builds and runs SELECT queries for one mapped item type, and turns each result row into a new
 * item or into an existing item that is being reloaded. The public Get, GetItems, GetItem and
 * Reload overloads all lead into GetItemsHelper. GetItemsHelper widens the requested attribute
 * set, hands some attributes to custom handlers, and passes the rest to DoGetItemsHelper, which
 * builds SQL through QueryBuilder and reads rows through the executer. Attribute definitions come
 * from the mapper on first use and carry the current relation alias; changing RelationAlias forces
 * them to be rebuilt. Every query filter is combined with the mapper default filter and the
 * builder filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using Infrastructure.ORM.Read;

namespace Infrastructure.ORM
{
    /// <summary>
    /// The new() constraint lets the default InitItem create a fresh TDbItem for each row that is
    /// not a reload.
    /// </summary>
    public class DbItemBuilder<TDbItem> : DbItemBuilder, IDbItemBuilder<TDbItem>, IItemBuilderFluent<TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        #region Fields

        /// <summary>
        /// Extra select attributes added through WithRuntimeAttribute. They are merged into every
        /// later load on this instance, and nothing in this class removes them.
        /// </summary>
        private readonly List<DbSelectAttributeDefinition> runtimeAttributes;

        /// <summary>
        /// Cached result of BuildAttributes, read only through AttributeDefinitions, which rebuilds
        /// it whenever IsAttributeDefinitionsLoaded is false.
        /// </summary>
        private IList<DbAttributeDefinition> attributeDefinitions;

        /// <summary>
        /// Written by ReloadItemsCore before each reload and read by
        /// InvalidateRelatedObjectsBeforeReload for every matched item, so it always reflects the
        /// most recent reload call.
        /// </summary>
        private IEnumerable<IClearValueOnReload> attributesToClearBeforeLoad;

        private string relationAlias;

        /// <summary>
        /// Filled from the mapper on first access to RelatedItemDefinitions.
        /// </summary>
        private IEnumerable<IRelatedItemDefinition> relationDefinitions;

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters here: Mapper must be set before FromPart and RelationAlias are derived
        /// from it, and RelationAlias must be set before GetDefaultAttributeDefinitions loads and
        /// alias-stamps the attributes.
        /// </summary>
        public DbItemBuilder(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer)
            : base(executer)
        {
            InitItem = () => new TDbItem();
            Mapper = mapper;
            // With made-up names, ReadRelationName "v_order" and RelationName "o" give " FROM
            // v_order o", so the read relation is queried under the relation name as its alias.
            FromPart = " FROM " + Mapper.ReadRelationName + " " + Mapper.RelationName;
            RelationAlias = Mapper.RelationName;

            InverseRelatedItemDefinitions = Mapper.InverseRelatedItemDefinitions;

            // Id-typed default attributes become the fallback ordering that GetOrderByAttributes
            // uses when a caller gives no sort.
            var idAttr = GetDefaultAttributeDefinitions()
                .Where(def => def.AttributeType.DataType == AttributeDataType.Id);

            OrderByAttributeIds = (from s in idAttr select s.StringId).ToList();
            // A mapper with no Id-typed column is keyed, and so ordered, by its first column.
            if (!OrderByAttributeIds.Any())
            {
                OrderByAttributeIds = GetDefaultAttributeDefinitions().Take(1).Select(s => s.StringId).ToList();
            }

            // Reached only when the mapper has no default-loaded attribute at all, because any
            // first column would have satisfied the fallback above.
            if (!OrderByAttributeIds.Any())
            {
                throw new OrmException("Order by attribute is empty! Unable to get any attribute of type ID");
            }

            this.runtimeAttributes = new List<DbSelectAttributeDefinition>();
            // On by default. Setting it to false makes GetFilter leave out the mapper's default
            // filter for every later query.
            this.UseMapperDefaultFilter = true;
        }

        #endregion

        #region Properties

        public IDbItemMapper<TDbItem> Mapper { get; private set; }

        public bool UseMapperDefaultFilter { get; set; }

        /// <summary>
        /// Assigning a different alias marks the attribute definitions as unloaded, so the next
        /// AttributeDefinitions access re-stamps TableRelationAlias. Assigning the same value
        /// returns early and avoids a rebuild.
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
        /// Reassigned to SetRelationInfoAndLazyRelations by GetItemsHelper before each query, and
        /// invoked by LoadItem once per loaded row.
        /// </summary>
        protected Action<TDbItem> AfterLoadAction { get; set; }

        protected string FromPart { get; set; }

        /// <summary>
        /// Passed unchanged to QueryBuilder in both the count query and the item query, together
        /// with the combined filter.
        /// </summary>
        protected string WherePart { get; set; }

        /// <summary>
        /// Holds StringIds rather than definitions; GetOrderByAttributes resolves them through
        /// GetAttributeDefinitionById at query time, so they follow a changed alias.
        /// </summary>
        protected IList<string> OrderByAttributeIds { get; set; }

        protected bool IsAttributeDefinitionsLoaded { get; set; }

        /// <summary>
        /// Reading this property may trigger BuildAttributes, which writes the current alias onto
        /// the mapper's value attribute definitions.
        /// </summary>
        protected IList<DbAttributeDefinition> AttributeDefinitions
        {
            get
            {
                this.EnsureAttributesLoaded();
                return this.attributeDefinitions;
            }
        }

        /// <summary>
        /// Factory used by DoGetItemsHelper for each row outside reload mode; the constructor sets
        /// it to new TDbItem().
        /// </summary>
        protected Func<TDbItem> InitItem { get; set; }

        /// <summary>
        /// When true, GetItemsHelper skips the bound, key, foreign-key and always-include
        /// attributes, so only the requested and runtime attributes are selected.
        /// </summary>
        private bool DoNotIncludeBoundAttributesUnlessExplicitGiven { get; set; }

        /// <summary>
        /// Taken from the mapper in the constructor and may be null, which InvalidateLazyRelations
        /// checks.
        /// </summary>
        private IEnumerable<IInverseRelatedlItemDefinition> InverseRelatedItemDefinitions { get; set; }

        private IEnumerable<IRelatedItemDefinition> RelatedItemDefinitions
        {
            get
            {
                // The ?? caches the mapper's list; if the mapper returns null, the mapper is asked
                // again on the next access.
                return this.relationDefinitions ?? (this.relationDefinitions = this.Mapper.RelatedItemDefinitions);
            }
        }

        #endregion

        #region Public Methods and Operators

        public static DbItemBuilder<TDbItem> CreateInternal(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer)
        {
            return new DbItemBuilder<TDbItem>(mapper, executer);
        }

        /// <summary>
        /// Allows to retrieve objects without having to specify every attribute
        /// For internal, performance critical use!
        /// </summary>
        public void AllowPartialEntities()
        {
            // Once set, no method here clears the flag, so every later load on this builder
            // instance is partial.
            this.DoNotIncludeBoundAttributesUnlessExplicitGiven = true;
        }

        /// <summary>
        /// Returns the same builder for chaining; duplicates are harmless because GetItemsHelper
        /// merges runtime attributes with AddRangeUnique.
        /// </summary>
        public IDbItemBuilder<TDbItem> WithRuntimeAttribute(DbSelectAttributeDefinition definition)
        {
            this.runtimeAttributes.Add(definition);
            return this;
        }

        /// <summary>
        /// Asks each inverse definition to create a lazy list on the item and each related
        /// definition to create a lazy item, both bound to this executer, so related data is
        /// fetched through those definitions on access. Called after every row load through
        /// SetRelationInfoAndLazyRelations.
        /// </summary>
        public void InvalidateLazyRelations(TDbItem item)
        {
            if (this.InverseRelatedItemDefinitions != null)
            {
                foreach (var inverseRelatedDef in this.InverseRelatedItemDefinitions)
                {                       
                    inverseRelatedDef.CreateRelatedLazyList(item, this.Executer);
                }
            }

            foreach (var definition in this.RelatedItemDefinitions)
            {                
                definition.CreateRelatedLazyItem(item, this.Executer);
            }
        }

        public IList<DbAttributeDefinition> GetDefaultAttributeDefinitions()
        {
            // Returns a new list on each call, filtered to the definitions flagged
            // IsDefaultIncludedInLoad.
            return AttributeDefinitions.Where(attribute => attribute.IsDefaultIncludedInLoad).ToList();
        }

        public IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter)
        {
            var attrToGet = GetDefaultAttributeDefinitions();
            return GetItems(attrToGet, filter);
        }

        public IList<TDbItem> GetItems(DbFilter filter)
        {
            return GetItemsDefaultAttributes(filter);
        }

        /// <summary>
        /// The filter attributes are joined with AND; a missing or empty list loads without a
        /// caller filter.
        /// </summary>
        public IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter)
        {
            if (!filter.IsNullOrEmpty())
            {
                return GetItems(attributesToLoad, DbFilter.And(filter));
            }

            return GetItems(attributesToLoad);
        }

        public IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            return this.GetItems(attributesToLoad, filter, 0, 0);
        }

        /// <summary>
        /// A positive limit doubles as the list's initial capacity, and TrimExcess releases unused
        /// slots after loading. The limit, offset and sort are passed through to the query builder.
        /// </summary>
        public IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad, DbFilter filter, int limit = 0, int offset = 0, OrderByCollection sortDescriptions = null)
        {
            var items = this.CreateEmptyItemList(limit);

            this.GetItemsHelper(items, attributesToLoad, filter, limit, offset, sortDescriptions);
            items.TrimExcess();

            return items;
        }

        public IList<TDbItem> GetItems(IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            var items = this.CreateEmptyItemList(0);

            this.GetItemsHelper(items, attributesToLoad, null);
            return items;          
        }

        public IEnumerable<TDbItem> Get()
        {
            return this.Get(0, 0);
        }

        public IEnumerable<TDbItem> Get(int limit)
        {
            return this.Get(limit, 0);
        }

        public IEnumerable<TDbItem> Get(int limit, int offset)
        {
            var attrToGet = GetDefaultAttributeDefinitions();
            return this.GetItems(attrToGet, null, limit, offset);
        }

        /// <summary>
        /// The arguments are passed in offset, pageSize order, with default attributes, no filter
        /// and no sort.
        /// </summary>
        public IEnumerable<TDbItem> GetPaged(int offset, int pageSize)
        {
            var attrToGet = GetDefaultAttributeDefinitions();
            return this.GetPaged(attrToGet, null, offset, pageSize, null);
        }

        /// <summary>
        /// Works only for a single value-typed Id attribute; a table with no Id column or with a
        /// composite key throws before any query runs.
        /// </summary>
        public TDbItem GetItem(object keyValue, IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            var keyAttrs = this.AttributeDefinitions
                .Where(def => def is DbValueAttributeDefinition && def.AttributeType.DataType == AttributeDataType.Id)
                .ToList();

            if (keyAttrs.Count != 1)
            {
                throw new OrmException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", keyAttrs.Count));
            }

            var filter = new DbFilter(new DbFilterAttribute(keyAttrs.First(), keyValue));

            var itemsFound = this.GetItems(attributesToLoad, filter).ToList();

            // A missing row yields null (the default of the reference type), while more than one
            // matching row throws.
            if (itemsFound.Count > 1)
            {
                throw new OrmException(string.Format("Wrong count returned. {0} items returned for key attribute!", itemsFound.Count));
            }

            return itemsFound.FirstOrDefault();
        }

        public TDbItem GetItem(object keyValue)
        {
            return GetItem(keyValue, GetDefaultAttributeDefinitions());
        }

        public int GetCount()
        {
            return this.GetCount(null);
        }

        public int GetCount(DbFilter filterIn)
        {
            // Loads and alias-stamps the attribute definitions before the filter and FROM part are
            // handed to QueryBuilder.
            this.EnsureAttributesLoaded();

            var filter = this.GetFilter(filterIn);
            var qparams = new ParamDictionary();
            // An empty attribute list is passed because only the FROM and WHERE parts of the
            // builder are used.
            var sql = new QueryBuilder(Enumerable.Empty<DbAttributeDefinition>(),
                filter, this.FromPart, this.WherePart, qparams);
            var queryText = "SELECT count(*) AS count " + sql.FromPart + sql.WherePart;

            var sqlResult = this.Executer.ExecuteQuery(queryText, qparams);
            var success = sqlResult.Success;
            // When the executer reports failure, 0 is returned, the same value as an empty result.
            return success ? sqlResult.FieldGetIntByName("count") : 0;
        }

        /// <summary>
        /// The item is updated in place and the same instance is returned.
        /// </summary>
        public TDbItem Reload(TDbItem item)
        {
            Reload(item, GetDefaultAttributeDefinitions());
            return item;
        }

        public void Reload(TDbItem item, params IAttributeDefinition[] attributesToReload) =>
            Reload(item, (IEnumerable<IAttributeDefinition>)attributesToReload);

        public void Reload(TDbItem item, IEnumerable<IAttributeDefinition> attributesToReload)
        {
            var itemList = CreateEmptyItemList(0);
            itemList.Add(item);

            this.ReloadItemsCore(itemList, attributesToReload, null);
        }

        public void Reload(IList<TDbItem> items)
        {
            this.Reload(items, this.GetDefaultAttributeDefinitions(), null);
        }

        /// <summary>
        /// Returns a new list of the items that matched a row. Items that are new, items without
        /// key values, and items whose row no longer exists are left out.
        /// </summary>
        public IList<TDbItem> Reload(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter = null)
        {
            return this.ReloadItemsCore(items, attributesToReload, extraFilter);
        }
        
        #endregion

        #region Protected Methods and Operators

        /// <summary>
        /// Override hook for a fixed restriction that GetFilter ANDs with the mapper default and
        /// the caller filter; null adds nothing.
        /// </summary>
        protected virtual DbFilter GetBuilderFilter()
        {
            return null;
        }

        #endregion

        #region methods

        /// <summary>
        /// Collects the key values of the items, builds one filter that selects all their rows, and
        /// runs GetItemsHelper in reload mode so that rows are written into the existing objects
        /// instead of new ones.
        /// </summary>
        private IList<TDbItem> ReloadItemsCore(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter)
        {
            // Null entries are dropped first; an empty or null input returns an empty list without
            // querying.
            items = items?.IgnoreNulls().AsList();
            if (items == null || !items.Any())
            {
                return this.CreateEmptyItemList(0);
            }

            var idAttrDefs = this.GetKeyAttributesForReload().ToList();

            if (!idAttrDefs.Any())
            {
                throw new OrmException("Can not perform Reload on a builder where there are no id attributes defined!");
            }

            // Remembers which of the requested attributes must be cleared on each item before its
            // row is written.
            this.attributesToClearBeforeLoad = this.ExtractAttributesToClearBeforeReload(attributesToReload);

            // Maps the joined key text to items. Several in-memory copies with the same key share
            // one entry, and all of them are updated from the one row.
            var itemsToReload = new Dictionary<string, IList<TDbItem>>(StringComparer.Ordinal);
            var idValues = new List<object>();
            var filterList = new List<DbFilter>();

            foreach (var item in items)
            {
                // New items have no persisted row, and items whose key attributes are all null
                // cannot be located, so both are skipped.
                if (item.IsNew || idAttrDefs.All(keyDef => item.GetValue(keyDef) == null))
                {
                    continue; // cannot reload
                }

                var andFilter = new List<DbFilterAttribute>();
                string strKey = string.Empty;

                foreach (var btAttrDef in idAttrDefs)
                {
                    object val;
                    var valueAttributeDef = btAttrDef as DbValueAttributeDefinition;
                    if (valueAttributeDef != null)
                    {
                        // The last persisted key value is used so that an item whose key was
                        // edited in memory still matches its stored row.
                        val = valueAttributeDef.GetLastPersistedValue(item);
                    }
                    else
                    {
                        val = item.GetValue(btAttrDef);
                    }

                    idValues.Add(val);

                    andFilter.Add(new DbFilterAttribute(btAttrDef, val));

                    // Key parts are joined with "$". For example, values 12 and "A" give "12$A".
                    // This must match the text that GetItemsToReload builds from the reader.
                    strKey += string.Format("{0}{1}", string.IsNullOrEmpty(strKey) ? string.Empty : "$", val);
                }

                filterList.Add(DbFilter.And(andFilter));

                if (!itemsToReload.ContainsKey(strKey))
                {
                    itemsToReload.Add(strKey, new List<TDbItem>());
                }

                itemsToReload[strKey].Add(item);
            }

            DbFilter filter;
            // A single key column uses one IN list over all collected values. A composite key uses
            // an OR of per-item ANDs, for example (a=1 AND b=2) OR (a=3 AND b=4).
            if (idAttrDefs.Count == 1)
            {
                filter = DbFilter.In(idAttrDefs.First(), idValues);
            }
            else
            {
                filter = DbFilter.Or(filterList.ToArray());
            }

            if (extraFilter != null)
            {
                filter.And(extraFilter);
            }

            // Capacity is the input count, and the itemsToReload map switches DoGetItemsHelper
            // into update-existing mode.
            var listToPopulate = this.CreateEmptyItemList(items.Count);
            this.GetItemsHelper(listToPopulate, attributesToReload, filter, 0, 0, null, itemsToReload);
            listToPopulate.TrimExcess();

            return listToPopulate;
        }

        private void EnsureAttributesLoaded()
        {
            if (this.IsAttributeDefinitionsLoaded)
            {
                return;
            }

            this.LoadAttributes();
        }

        /// <summary>
        /// The alias is written onto the definitions obtained from the mapper before CopyList is
        /// applied, so the returned list and the mapper's definitions carry the same alias.
        /// </summary>
        private IList<DbAttributeDefinition> BuildAttributes()
        {
            var valueAttributeDefinitions = this.Mapper.ValueAttributes;

            foreach (var valueAttributeDefinition in valueAttributeDefinitions.OfType<DbValueAttributeDefinition>())
            {
                valueAttributeDefinition.TableRelationAlias = this.RelationAlias;
            }

            var result = valueAttributeDefinitions.CopyList();
            return result;
        }

        /// <summary>
        /// Applies the same alias stamping as BuildAttributes, but to the mapper's key attributes
        /// used for matching reload rows.
        /// </summary>
        private IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
        {
            var keyAttrs = Mapper.GetKeyAttributesForReload().ToList();

            foreach (var valueAttributeDefinition in keyAttrs.OfType<DbValueAttributeDefinition>())
            {
                valueAttributeDefinition.TableRelationAlias = this.RelationAlias;
            }

            var result = keyAttrs.Cast<DbAttributeDefinition>().ToList();
            return result;
        }

        /// <summary>
        /// Turns requested attributes into the final SQL column set, runs the query, and then lets
        /// custom handlers fill the attributes they took over.
        /// </summary>
        private void GetItemsHelper(IList<TDbItem> listToPopulate, IEnumerable<IAttributeDefinition> attributesToGet, DbFilter filter,
            int limit = 0, int offset = 0, OrderByCollection sortdescriptions = null, IDictionary<string, IList<TDbItem>> itemsToReload = null,
            Action<string> queryOnlyCallback = null)
        {
            // Copied into a new list so that the additions below never change the caller's
            // sequence.
            var attributesToLoad = attributesToGet.ToList();
            var finalFilter = this.GetFilter(filter);

            // Unless partial loading is on, adds key and bound value attributes, the foreign-key
            // columns of relations exposed as properties, and the sibling attributes of
            // always-included relations.
            if (!this.DoNotIncludeBoundAttributesUnlessExplicitGiven)
            {
                attributesToLoad.AddRangeUnique(this.Mapper.ValueAttributes.Where(def => def.IsBound() && !DoNotIncludeBoundAttributesUnlessExplicitGiven || def.IsKey()));
                attributesToLoad.AddRangeUnique(this.RelatedItemDefinitions.Where(def => def.PropertyInfo != null).SelectMany(def => def.ForeignKeyDefinitions));
                attributesToLoad.AddRangeUnique(this.RelatedItemDefinitions.Where(def => def.AlwaysInclude).SelectMany(def => def.PropertyBoundSiblingAttributes));
            }

            attributesToLoad.AddRangeUnique(this.runtimeAttributes);

            var customDbAttributesInstances = new List<(IDbItemBuilderCustomAttributeHandler<TDbItem> Handler, List<IAttributeDefinition> Attributes)>();

            // Each handler claims the attributes it loads itself. Those attributes are removed
            // from the SQL column set and filled after the query by LoadAttributeValues.
            foreach (var mapperCustomDbAttributeInstance in this.Mapper.GetCustomAttributeHandlers(DbItemBuilder.ContainerFactory).AsList())
            {
                var attributesRelevantToHandler = mapperCustomDbAttributeInstance.GetAttributesToHandle(attributesToLoad).AsList();

                if (attributesRelevantToHandler.Any())
                {
                    attributesToLoad = attributesToLoad.Except(attributesRelevantToHandler).ToList();

                    customDbAttributesInstances.Add((mapperCustomDbAttributeInstance, attributesRelevantToHandler));

                    // A claimed attribute that is also a sort key would no longer be found among
                    // the selected attributes, so descriptions carrying its definition are built
                    // for GetOrderByAttributes to use directly.
                    var excludedUsedInSorting = sortdescriptions != null ? 
                        attributesRelevantToHandler.Where(a => sortdescriptions.Any(sd => sd.StringId == a.StringId)).ToList() : 
                        new List<IAttributeDefinition>();

                    if (excludedUsedInSorting.Any())
                    {
                        var replacement = sortdescriptions?.Select(desc =>
                        {
                            var attribute = excludedUsedInSorting.FirstOrDefault(x => x.StringId == desc.StringId);
                            if (attribute == null)
                            {
                                return desc;
                            }

                            return new OrderByDescription(attribute, desc.Direction);

                        });

                        replacement?.ToList().ForEach(result => sortdescriptions.Add(result));
                    }
                }
            }

            // Only DbAttributeDefinition instances and the dependents of
            // IHasDependentDbAttributeDefinitions reach SQL; other kinds are dropped here.
            var attributeDefinitionsList = this.ExtractDbAttributes(attributesToLoad);
            attributeDefinitionsList = attributeDefinitionsList.GetAttributeDefinitionsIncludingDependentAttributes();

            var properties = attributeDefinitionsList
                .OfType<WrappedDbAttributeDefinitionProxy>()
                .SelectMany(wrapper => wrapper.PropertyBoundSiblingAttributes)
                .ToList();

            attributeDefinitionsList.AddRangeUnique(properties);

            // More than 1600 columns throws before any SQL is built or run.
            if (attributeDefinitionsList.Count > 1600)
            {
                throw new TooManyAttributesException($"Trying to load to many attributes for {typeof(TDbItem)}, {attributeDefinitionsList.Count} in total.");
            }

            this.AfterLoadAction = this.SetRelationInfoAndLazyRelations;

            this.DoGetItemsHelper(listToPopulate, attributeDefinitionsList, finalFilter, limit, offset, sortdescriptions, itemsToReload, queryOnlyCallback);

            // Handlers run after all rows are loaded, so each receives the fully populated list in
            // one call.
            foreach (var customDbAttributeInstance in customDbAttributesInstances)
            {
                customDbAttributeInstance.Handler.LoadAttributeValues(listToPopulate, customDbAttributeInstance.Attributes);
            }
        }

        /// <summary>
        /// Builds the SELECT from the final column set and reads it row by row, either creating
        /// items or updating the reload targets.
        /// </summary>
        private void DoGetItemsHelper(IList<TDbItem> listToPopulate, IEnumerable<DbAttributeDefinition> attributesToGet, DbFilter filter,
            int limit = 0, int offset = 0, OrderByCollection sortdescriptions = null, 
            IDictionary<string, IList<TDbItem>> itemsToReload = null,
            Action<string> queryOnlyCallback = null)
        {
            // Both lists are needed in reload mode too, because updated items are also added to
            // listToPopulate.
            if (listToPopulate == null && itemsToReload == null)
            {
                throw new ArgumentException("Unable to get items - IListToPopulate and items to reload is null!");
            }

            if (attributesToGet == null)
            {
                throw new ArgumentException("Unable to get items - No attributes to load!");
            }

            var attributesToLoad = attributesToGet.ToList();
            var sqlParams = new ParamDictionary();
            // Ordering is resolved first because it may add query parameters to sqlParams before
            // the query text is built.
            var orderByAttributes = this.GetOrderByAttributes(attributesToGet, sortdescriptions, sqlParams);

            var keyAttrs = this.GetKeyAttributesForReload().ToList();

            var idAttributes = keyAttrs;
            // Key columns are always selected, even when not requested, so reload rows can be
            // matched by GetItemsToReload.
            var requeriedAttributes = attributesToGet.Union(idAttributes);

            // The server version is passed so QueryBuilder can shape limit and offset syntax;
            // aliases maps each SelectAs to its result column name.
            var queryBuilder = new QueryBuilder(Executer.ServerInfo.ServerVersion, requeriedAttributes,
                filter, this.FromPart, this.WherePart, orderByAttributes, idAttributes, limit, offset, sqlParams);
            string query = queryBuilder.Query;
            Dictionary<string, string> aliases = queryBuilder.AttributeAliases;

            // With a callback, the SQL text is handed over and nothing is executed or loaded.
            if (queryOnlyCallback != null)
            {
                queryOnlyCallback(query);
                return;
            }

            Executer.ExecuteToReader(query, reader =>
            {
                // Ordinals are resolved once per reader instead of by name for every row.
                var ordinalCache = this.GetOrdinalLookupOfAttributes(reader, attributesToLoad, aliases);

                while (reader.Read())
                {
                    // create and initialize business item
                    List<TDbItem> itemsToUpdate = null;

                    // In reload mode, a row whose key matches no item updates nothing, and a row
                    // matching several in-memory copies updates each of them.
                    if (itemsToReload != null && itemsToReload.Any())
                    {
                        itemsToUpdate = this.GetItemsToReload(itemsToReload, idAttributes, ordinalCache, reader).ToList();
                    }

                    if (itemsToReload == null || !itemsToReload.Any())
                    {
                        TDbItem item = this.InitItem();
                        listToPopulate.Add(this.LoadItem(reader, attributesToLoad, ordinalCache, item, this.AfterLoadAction));
                    }
                    else
                    {
                        foreach (TDbItem item in itemsToUpdate)
                        {
                            // Clearable attributes are reset before the row is written, so values
                            // not present in the row do not survive from the old state.
                            this.InvalidateRelatedObjectsBeforeReload(item);
                            listToPopulate.Add(this.LoadItem(reader, attributesToLoad, ordinalCache, item, this.AfterLoadAction));
                        }
                    }
                }
            }, sqlParams);
        }

        /// <summary>
        /// Rebuilds the "$"-joined key text from the current row. Each part comes from ToString,
        /// and DBNull gives an empty string, just as a null value gives in ReloadItemsCore.
        /// </summary>
        private IEnumerable<TDbItem> GetItemsToReload(
          IDictionary<string, IList<TDbItem>> itemsToReload,
          List<DbAttributeDefinition> idAttributes, Dictionary<string, int> ordinalCache,
          DbDataReader reader)
        {
            IList<TDbItem> items;
            string itemKey = string.Empty;
            foreach (var idAttributeDefinition in idAttributes)
            {
                int ordinal = ordinalCache[idAttributeDefinition.SelectAs];
                string val = reader[ordinal]?.ToString();
                itemKey += string.Format("{0}{1}", string.IsNullOrEmpty(itemKey) ? string.Empty : "$", val);
            }

            if (!itemsToReload.TryGetValue(itemKey, out items))
            {
                return Enumerable.Empty<TDbItem>();
            }

            return items;
        }

        /// <summary>
        /// Maps each SelectAs to its column ordinal through the QueryBuilder aliases. A missing
        /// column becomes an OrmException naming the alias, and two attributes with the same
        /// SelectAs make Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, int> GetOrdinalLookupOfAttributes(
          DbDataReader reader, List<DbAttributeDefinition> attributesToLoad,
          Dictionary<string, string> aliases)
        {
            var stringToIntDictionary = new Dictionary<string, int>(StringComparer.Ordinal);
            foreach (DbAttributeDefinition attributeDefinition in attributesToLoad)
            {
                try
                {
                    stringToIntDictionary.Add(attributeDefinition.SelectAs, reader.GetOrdinal(aliases[attributeDefinition.SelectAs]));
                }
                catch (IndexOutOfRangeException e)
                {
                    throw new OrmException("Field not found: " + aliases[attributeDefinition.SelectAs], e);
                }
            }

            return stringToIntDictionary;
        }

        /// <summary>
        /// Writes each column into the item through LoadPersistedValue, using the cached ordinals,
        /// and then runs the after-load action.
        /// </summary>
        private TDbItem LoadItem(DbDataReader reader, List<DbAttributeDefinition> attributesToLoad,
            Dictionary<string, int> ordinalCache, TDbItem item, Action<TDbItem> afterLoadAction)
        {
            foreach (DbAttributeDefinition attributeDefinition in attributesToLoad)
            {
                try
                {
                    int ordinal = ordinalCache[attributeDefinition.SelectAs];
                    // Changed because .Net 2.0 has problems with GetValue and Nullable<double> fields for sqlite
                    object val = reader[ordinal];
                    // DBNull is turned into null before it reaches the attribute definition.
                    if (val == DBNull.Value)
                    {
                        val = null;
                    }
                    attributeDefinition.LoadPersistedValue(val, item);
                }
                catch (IndexOutOfRangeException e)
                {
                    throw new OrmException("Field not found for: " + attributeDefinition.SelectAs, e);
                }
            }

            if (afterLoadAction != null)
            {
                afterLoadAction(item);
            }

            return item;
        }

        private DbAttributeDefinition GetAttributeDefinitionById(string nameId)
        {
            // First throws when no definition has this StringId, for instance when an order-by id
            // was removed from the mapper.
            return this.AttributeDefinitions.First(attribDef => attribDef.StringId == nameId);
        }

        private DbFilter GetFilter(DbFilter filter = null)
        {
            // With mapper default filter D, no builder filter and caller filter F, this is
            // And(And(D, null), F); null parts are left to DbFilter.And.
            return DbFilter.And(DbFilter.And(this.UseMapperDefaultFilter ? this.Mapper.GetDefaultFilter() : null, this.GetBuilderFilter()), filter);
        }

        private IEnumerable<IClearValueOnReload> ExtractAttributesToClearBeforeReload(
          IEnumerable<IAttributeDefinition> fromAttributes)
        {
            // Materialized so that the set stays fixed for the whole reload.
            return fromAttributes.OfType<IClearValueOnReload>().ToList<IClearValueOnReload>();
        }

        private void InvalidateRelatedObjectsBeforeReload(TDbItem item)
        {
            foreach (var clearValueOnReload in attributesToClearBeforeLoad)
            {
                clearValueOnReload.ClearValue(item);
            }
        }

        /// <summary>
        /// Gets order by attributes: if none is provided, then the ID attributes of the builder are used.
        /// </summary>
        /// <param name="attributesToGet">The attributes to get.</param>
        /// <param name="sortdescriptions">sortdescriptions.</param>
        /// <param name="sqlParams">Parameter dictionary to be filled with query parameters required by attributes used for sorting.</param>
        /// <returns>
        /// Order by attributes
        /// </returns>
        /// <exception cref="OrmException">Order by attribute is empty!</exception>
        private List<OrderByAttribute> GetOrderByAttributes(IEnumerable<DbAttributeDefinition> attributesToGet, OrderByCollection sortdescriptions, IDictionary<string, object> sqlParams)
        {
            // Without a caller sort, the constructor's order-by ids are used, resolved against the
            // current alias-stamped definitions.
            if (sortdescriptions == null || !sortdescriptions.Any())
            {
                DbAttributeDefinition[] defaultOrderByDefinitions = OrderByAttributeIds.Select(this.GetAttributeDefinitionById).ToArray();

                if (!defaultOrderByDefinitions.Any())
                {
                    throw new OrmException("Order by attribute is empty!");
                }

                return defaultOrderByDefinitions
                    .Select(a => new OrderByAttribute(a))
                    .ToList();
            }

            var result = new List<OrderByAttribute>();

            foreach (var sortdescription in sortdescriptions)
            {
                // An explicit definition on the description wins; otherwise the description is
                // matched by StringId among the selected attributes, and unmatched descriptions
                // are silently dropped.
                var dbAttributeDefinition = sortdescription.AttributeDefinition ??
                    attributesToGet.FirstOrDefault(attribDef => attribDef.StringId == sortdescription.StringId);

                if (dbAttributeDefinition != null)
                {
                    var hasParams = dbAttributeDefinition as IAttributeWithQueryParams;
                    if (hasParams != null
                        && attributesToGet.All(toGet => toGet.StringId != sortdescription.StringId)) // if attribute to sort by isn't in the collection of attributes to return,
                                                                                                     // then add parameters here, otherwise the attribute results will handle this,
                                                                                                     // because they are in a specific order
                    {
                        sqlParams.AddRangeUnique(hasParams.QueryParams);
                    }

                    result.Add(new OrderByAttribute(dbAttributeDefinition, sortdescription.Direction));
                }
            }

            // ensure when getting items that order by is deterministic and unique (important when using limits and offsets)
            // appending the ids of BaseTable to an ordering of a JOIN'd table. See: http://explainextended.com/2009/10/23/mysql-order-by-limit-performance-late-row-lookups/
            // as this only orders by the Main Table's ID, and SQL Server doesn't allow for ordering by multiple non-Unique columns.
            var allIdAttributes = AttributeDefinitions.Where(def => def is DbValueAttributeDefinition && def.AttributeType.DataType == AttributeDataType.Id).ToList();
            // The Id tie-breaker needs at least one value-typed Id attribute, so a builder without
            // one cannot run sorted queries.
            if (allIdAttributes.Count < 1)
            {
                throw new OrmException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", allIdAttributes.Count));
            }

            // The Id orderings go after the caller's keys, so they only break ties.
            result = result.Union(allIdAttributes.Select(def => new OrderByAttribute(def))).ToList();

            return result;
        }

        /// <summary>
        /// Loads the attributes and adds alias names to the ones that are DbValueAttributeDefinition-s.
        /// </summary>
        private void LoadAttributes()
        {
            // Marking the definitions as loaded after the build lets the RelationAlias setter
            // force a rebuild by clearing the flag.
            this.attributeDefinitions = this.BuildAttributes();
            this.IsAttributeDefinitionsLoaded = true;
        }

        private List<TDbItem> CreateEmptyItemList(int initialSize)
        {
            // Zero or negative sizes fall back to the default capacity.
            return new List<TDbItem>(initialSize > 0 ? initialSize : 0);
        }

        /// <summary>
        /// For example, a plain definition A and a wrapper W with dependents B and C yield A, B and
        /// C; W itself stays only if it is also a DbAttributeDefinition. Union removes repeats.
        /// </summary>
        private List<DbAttributeDefinition> ExtractDbAttributes(IEnumerable<IAttributeDefinition> attributesToLoad)
        {
            var initialDbAttributes = attributesToLoad.OfType<DbAttributeDefinition>();
            var additionalAttributes = attributesToLoad
                .OfType<IHasDependentDbAttributeDefinitions>()
                .SelectMany(x => x.DependentDefinitions, (x, dependentDef) => dependentDef);

            return initialDbAttributes.Union(additionalAttributes).ToList();
        }

        /// <summary>
        /// Marking the item as not new makes it eligible for ReloadItemsCore later; the lazy
        /// relations and relation definitions are then attached.
        /// </summary>
        private void SetRelationInfoAndLazyRelations(TDbItem item)
        {
            item.IsNew = false;

            this.InvalidateLazyRelations(item);

            item.SetRelatedItemDefinitions(this.RelatedItemDefinitions);
        }

        [Conditional("DEBUG")]
        private void WarnIfUsingIncorrectSubClasses()
        {
            bool damMod = Debugger.IsAttached;
        }

        [Conditional("DEBUG")]
        private void AssertMapperBuilderType(string typeName)
        {
            if (typeof(TDbItem).Name.Equals(typeName))
            {
                this.GetType().Name.StartsWith(typeName, StringComparison.Ordinal);
            }
        }

        [Conditional("DEBUG")]
        private void FailAssertMapperBuilderType(string typeName)
        {
            if (Debugger.IsAttached)
            {
                string message = "Bad use of MapperBuilder for " + typeName +
                    ". A specialization " + typeName + "MapperBuilder exists, but DbItemBuilder<" + typeName + "> was created instead";
            }
        }

        #endregion
    }
}
