/*
 * Loads typed items from the database by building a SELECT from the subclass's FROM and WHERE
 * parts plus the requested attribute definitions, and filling each row into a new or existing
 * item. The many GetItems, Get and GetItem overloads all reduce to GetItemsHelper, which runs the
 * query and maps columns back through each definition's select alias. Reload goes through
 * ReloadItemsCore, which groups existing items by their persisted key, builds a key filter, and
 * lets GetItemsHelper refill those same instances in place. Attribute definitions are built lazily
 * by the subclass on first use and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
	public abstract class DbItemBuilderCommon<TDbItem> : DbItemBuilderCommon, IDbItemBuilderCommon<TDbItem>, Infrastructure.ORM.Read.IItemBuilderFluent<TDbItem>
		where TDbItem : DbParametricItem
	{
		// The most columns a PostgreSQL select list takes here, as in DbItemBuilder.
		private const int PostgresMaxColumnsCnt = 1600;

		/// <summary>
		/// Supplies the full set of definitions for this item type; it is called once, on first
		/// access to AttributeDefinitions.
		/// </summary>
		protected abstract IList<DbAttributeDefinition> BuildAttributes();
		/// <summary>
		/// Key definitions used both to filter reloads and to match result rows back to existing
		/// items; they are always added to the select list.
		/// </summary>
		protected abstract IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload();
		protected DbItemBuilderCommon(Infrastructure.Data.ISqlExecuter executer)
			: base(executer)
		{
		}

		protected Action<TDbItem> AfterLoadAction { get; set; }
		protected string FromPart { get; set; }
		protected string WherePart { get; set; }
		protected IList<string> OrderByAttributeIds { get; set; }

		/// <summary>
		/// Set by LoadAttributes, so BuildAttributes runs only once per builder.
		/// </summary>
		protected bool IsAttributeDefinitionsLoaded { get; set; }
		private IList<DbAttributeDefinition> attributeDefinitions;
		protected IList<DbAttributeDefinition> AttributeDefinitions
		{
			get
			{
				if (!IsAttributeDefinitionsLoaded)
				{
					LoadAttributes();
				}

				return attributeDefinitions;
			}
		}

		/// <summary>
		/// Factory for a fresh item, used for each row when nothing is being reloaded.
		/// </summary>
		protected Func<TDbItem> InitItem { get; set; }

		public IList<DbAttributeDefinition> GetDefaultAttributeDefinitions()
		{
			return AttributeDefinitions.Where(attribute => attribute.IsDefaultIncludedInLoad).ToList();
		}

		public IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter)
		{
			var attrs = GetDefaultAttributeDefinitions();
			return GetItems(attrs, filter);
		}

		public IList<TDbItem> GetItems(DbFilter filter)
		{
			return GetItemsDefaultAttributes(filter);
		}

		/// <summary>
		/// A null or empty filter list means no filter at all; otherwise every filter attribute is
		/// combined with AND.
		/// </summary>
		public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter)
		{
			if (filter.IsNullOrEmpty())
			{
				return GetItems(attributesToLoad);
			}
			return GetItems(attributesToLoad, DbFilter.And(filter));
		}

		public IList<TDbItem> GetItems(IEnumerable<AttributeDefinition> attributesToLoad, DbFilter filter)
		{
			var dbAttrs = ExtractDbAttributes(attributesToLoad);
			return GetItems(dbAttrs, filter);
		}

		public IList<TDbItem> GetItems(IEnumerable<AttributeDefinition> attributesToLoad)
		{
			var dbAttrs = ExtractDbAttributes(attributesToLoad);
			return GetItems(dbAttrs, null);
		}

		public IList<TDbItem> GetItems(IEnumerable<AttributeDefinition> attributesToLoad, DbFilter filter, int limit = 0, int offset = 0, OrderByCollection sortDescriptions = null)
		{
			var dbAttrs = ExtractDbAttributes(attributesToLoad);
			return GetItems(dbAttrs, filter, limit, offset, sortDescriptions);
		}

		/// <summary>
		/// Each overload ends here or in the one below; the result list is filled by
		/// GetItemsHelper.
		/// </summary>
		public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, DbFilter filter, int limit = 0, int offset = 0, OrderByCollection sortDescriptions = null)
		{
			IList<TDbItem> result = CreateEmptyItemList();
			GetItemsHelper(result, attributesToLoad, filter, limit: limit, offset: offset, sortdescriptions: sortDescriptions);
			return result;
		}

		public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad)
		{
			IList<TDbItem> result = CreateEmptyItemList();
			GetItemsHelper(result, attributesToLoad, null);
			return result;
		}

		/// <summary>
		/// The empty list takes the no-filter branch, so every row is loaded with the default
		/// attributes.
		/// </summary>
		public IList<TDbItem> GetAllItems()
		{
			return GetItemsDefaultAttributes(new List<DbFilterAttribute>());
		}

		public IEnumerable<TDbItem> Get()
		{
			// Get() passes 0 for both limit and offset, the same defaults the GetItems overloads
			// use.
			return Get(0, 0);
		}

		public IEnumerable<TDbItem> Get(int limit)
		{
			return Get(limit, 0);
		}

		public IEnumerable<TDbItem> Get(int limit, int offset)
		{
			var attrs = GetDefaultAttributeDefinitions();
			return GetItems(attrs, filter: null, limit: limit, offset: offset);
		}

		public TDbItem GetItem(object keyValue, IEnumerable<AttributeDefinition> attributesToLoad)
		{
			var dbAttrs = ExtractDbAttributes(attributesToLoad);
			if (dbAttrs.Count > PostgresMaxColumnsCnt)
			{
				// Refuses before querying, because the select list would exceed the column cap.
				throw new OrmException(string.Format(@"Trying to load to many attributes for {0}, {1} in total.", typeof(TDbItem), dbAttrs.Count));
			}

			// A single-key lookup needs exactly one Id-typed value attribute; builders with
			// composite keys must use other methods.
			var idAttrs = AttributeDefinitions.Where(def => def is DbValueAttributeDefinition &&
															def.AttributeType.DataType == AttributeDataType.Id).ToList();
			if (idAttrs.Count != 1)
			{
				throw new OrmException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", idAttrs.Count));
			}

			var buffer = GetItems(dbAttrs, new DbFilter(
			new DbFilterAttribute(idAttrs.First(), keyValue)
			)).ToList();

			// Returns null when no row matches, and throws when the key matches more than one row.
			if (buffer.Count > 1)
			{
				throw new OrmException(string.Format("Wrong count returned. {0} items returned for key attribute!", buffer.Count));
			}

			return buffer.FirstOrDefault();
		}

		public TDbItem GetItem(object keyValue)
		{
			var attrs = GetDefaultAttributeDefinitions();
			return GetItem(keyValue, attrs);
		}

		public virtual int GetCount(DbFilter filter = null)
		{
			if (!IsAttributeDefinitionsLoaded)
			{
				LoadAttributes();
			}

			var parameters = new Infrastructure.Data.ParamDictionary();
			// No attributes are selected; the builder is used only to produce FROM and WHERE text
			// with the filter's parameters.
			var queryBuilder = new QueryBuilder(new DbAttributeDefinition[0], filter, FromPart, WherePart, parameters);
			var query = "SELECT count(*) AS count " + queryBuilder.FromPart + queryBuilder.WherePart;

			var sqlResult = Executer.ExecuteQuery(query, parameters);
			if (sqlResult.Success)
			{
				// A failed query yields 0 rather than an exception.
				return sqlResult.FieldGetIntByName("count");
			}
			return 0;
		}

		public TDbItem Reload(TDbItem item)
		{
			Reload(item, GetDefaultAttributeDefinitions());
			return item;
		}

		public void Reload(TDbItem item, IEnumerable<IAttributeDefinition> attributesToReload)
		{
			IList<TDbItem> buffer = CreateEmptyItemList();
			buffer.Add(item);
			ReloadItemsCore(buffer, attributesToReload, null);
		}

		public void Reload(IList<TDbItem> items)
		{
			Reload(items, GetDefaultAttributeDefinitions());
		}

		public IList<TDbItem> Reload(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter = null)
		{
			return ReloadItemsCore(items, attributesToReload, extraFilter);
		}

		/// <summary>
		/// Refills the given items in place from the database and returns those refilled ones;
		/// items that no longer match a row are left unchanged and do not appear in the result.
		/// </summary>
		protected virtual IList<TDbItem> ReloadItemsCore(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter)
		{
			// Null entries are dropped; a null or empty list returns a new empty list without any
			// query.
			items = items?.IgnoreNulls().AsList();
			if (items == null || !items.Any())
			{
				return CreateEmptyItemList();
			}
			var keyToFilterBy = GetKeyAttributesForReload().ToList();
			if (!keyToFilterBy.Any())
			{
				throw new OrmException("Can not perform Reload on a builder where there are no id attributes defined!");
			}

			// Stored in a field because InvalidateRelatedObjectsBeforeReload reads it later inside
			// GetItemsHelper, so it must be set before that call.
			attributesToClearBeforeLoad = ExtractAttributesToClearBeforeReload(attributesToReload);

			var dbAttrs = ExtractDbAttributes(attributesToReload);
			if (dbAttrs.Count > PostgresMaxColumnsCnt)
			{
				throw new OrmException(string.Format(@"Trying to load to many attributes for {0}, {1} in total.", typeof(TDbItem), dbAttrs.Count));
			}
			var itemsToReloadDict = new Dictionary<string, IList<TDbItem>>(StringComparer.Ordinal);
			var keyValues = new List<Object>();
			var ORFilters = new List<DbFilter>(); // composite (multi-attributes) key filters will be appended by 'OR' operator;
			foreach (var item in items)
			{
				// New items and items whose every key value is null have no stored row to match,
				// so they are not reloaded.
				if (item.IsNew || keyToFilterBy.All(keyDef => item.GetValue(keyDef) == null))
				{
					continue;
				}

				var sqlFilters = new List<DbFilterAttribute>();
				var compoundKeyValue = string.Empty;
				foreach (var keyDef in keyToFilterBy)
				{
					Object keyValue;
					var valueAttrDef = keyDef as DbValueAttributeDefinition;
					if (valueAttrDef != null)
					{
						// The last persisted value is used, so an item whose key was changed in
						// memory but not saved is still found by the key stored in the database.
						keyValue = valueAttrDef.GetLastPersistedValue(item);
					}
					else
					{
						keyValue = item.GetValue(keyDef);
					}
					keyValues.Add(keyValue);
					//Register used attribute filter
					sqlFilters.Add(new DbFilterAttribute(keyDef, keyValue));
					// Key parts are joined with "$", e.g. keys 12 and "A" give "12$A";
					// GetItemsHelper rebuilds the same string from each row to find the items.
					compoundKeyValue += string.Format("{0}{1}", string.IsNullOrEmpty(compoundKeyValue) ? string.Empty : "$", keyValue);
				}

				ORFilters.Add(DbFilter.And(sqlFilters));

				// Several items with the same key share one entry, so one row refills all of them.
				if (!itemsToReloadDict.ContainsKey(compoundKeyValue))
				{
					itemsToReloadDict.Add(compoundKeyValue, new List<TDbItem>());
				}

				itemsToReloadDict[compoundKeyValue].Add(item);
			}

			DbFilter filter;
			// A single key becomes one IN list; a composite key becomes an OR of per-item ANDs,
			// e.g. (a=1 AND b=2) OR (a=3 AND b=4).
			if (keyToFilterBy.Count == 1)
			{
				filter = DbFilter.In(keyToFilterBy.First(), keyValues);
			}
			else
			{
				filter = DbFilter.Or(ORFilters.ToArray());
			}

			if (extraFilter != null)
			{
				filter.And(extraFilter);
			}
			var result = CreateEmptyItemList();
			GetItemsHelper(result, dbAttrs, filter, 0, 0, null, itemsToReloadDict);
			return result;
		}

		/// <summary>
		/// Either listToPopulate or itemsToReload must be given; with itemsToReload, existing items
		/// are refilled instead of new ones being created.
		/// </summary>
		protected virtual void GetItemsHelper(IList<TDbItem> listToPopulate, IEnumerable<DbAttributeDefinition> attributesToGet, DbFilter filter,
											  int limit = 0, int offset = 0, OrderByCollection sortdescriptions = null,
											  IDictionary<string, IList<TDbItem>> itemsToReload = null, Action<string> queryOnlyCallback = null)
		{
			if (listToPopulate == null && itemsToReload == null)
			{
				throw new System.ArgumentException("Unable to get items - IListToPopulate and items to reload is null!");
			}

			if (attributesToGet == null)
			{
				throw new System.ArgumentException("Unable to get items - No attributes to load!");
			}

			var attributesDbAll = attributesToGet.ToList();

			var parameters = new Infrastructure.Data.ParamDictionary();
			var orderby = GetOrderByAttributes(attributesToGet: attributesToGet, sortdescriptions: sortdescriptions, sqlParams: parameters);
			var keyDefs = GetKeyAttributesForReload().ToList();
			// Key definitions are unioned into the select list so every row carries the key
			// columns needed to match it to items being reloaded.
			var queryBuilder = new QueryBuilder(
				Executer.ServerInfo.ServerVersion,
				attributesToGet.Union(keyDefs),
				filter,
				FromPart,
				WherePart,
				orderby,
				keyDefs,
				limit,
				offset,
				parameters
				);

			string query = queryBuilder.Query;
			// When a callback is given, the built SQL is handed to it and nothing is executed.
			if (queryOnlyCallback != null)
			{
				queryOnlyCallback(query);
				return;
			}

			var sqlResult = Executer.ExecuteQuery(query, parameters);
			while (sqlResult.Success && !sqlResult.EOF)
			{
				IList<TDbItem> buffer;
				// An empty reload dictionary is treated like a plain load, so a new item is
				// created per row.
				if (itemsToReload != null && itemsToReload.Any())
				{
					var itemId = string.Empty;
					foreach (var keyDef in keyDefs)
					{
						try
						{
							// Rebuilds the "$"-joined key string in the same order as
							// ReloadItemsCore, reading values as strings so they must format the
							// same way.
							var keyValue = sqlResult.FieldGetStringByName(queryBuilder.AttributeAliases[keyDef.SelectAs]);
							itemId += string.Format("{0}{1}", string.IsNullOrEmpty(itemId) ? string.Empty : "$", keyValue);
						}
						catch (IndexOutOfRangeException ableToBeSuppressed)
						{
							throw new OrmException("Field not found: " + queryBuilder.AttributeAliases[keyDef.SelectAs], ableToBeSuppressed);
						}
					}

					if (!itemsToReload.TryGetValue(itemId, out buffer))
					{
						//query contains item that are not expected - most likely new item (since key is null) or item that was updated with different key value!
						sqlResult.Skip(1);
						continue;
					}
					foreach (var item in buffer)
					{
						// Clears values flagged as clear-on-reload before the row's columns are
						// loaded into the item.
						InvalidateRelatedObjectsBeforeReload(item);
					}
				}
				else
				{
					buffer = new List<TDbItem> { InitItem() };
				}

				foreach (var item in buffer)
				{
					foreach (var attribute in attributesDbAll)
					{
						try
						{
							// Columns are read by the alias QueryBuilder gave each definition;
							// database nulls are turned into null before loading.
							Object keyValue = sqlResult.FieldGetObjectByName(queryBuilder.AttributeAliases[attribute.SelectAs]);
							if (keyValue == DBNull.Value)
							{
								keyValue = null;
							}

							attribute.LoadPersistedValue(keyValue, item);
						}
						catch (IndexOutOfRangeException ableToBeSuppressed)
						{
							throw new OrmException("Field not found: " + queryBuilder.AttributeAliases[attribute.SelectAs], ableToBeSuppressed);
						}
					}

					if (AfterLoadAction != null)
					{
						// Runs once per item, after all of its attributes have been loaded.
						AfterLoadAction.Invoke(item);
					}
					if (listToPopulate != null)
					{
						listToPopulate.Add(item);
					}
				}

				// Advances to the next row; the loop ends when the result is at EOF or the query
				// failed.
				sqlResult.Skip(1);
			}
		}

		private IEnumerable<IClearValueOnReload> attributesToClearBeforeLoad;
		private IEnumerable<IClearValueOnReload> ExtractAttributesToClearBeforeReload(IEnumerable<IAttributeDefinition> fromAttributes)
		{
			return fromAttributes.OfType<IClearValueOnReload>().ToList();
		}

		private void InvalidateRelatedObjectsBeforeReload(TDbItem item)
		{
			foreach (var attribute in attributesToClearBeforeLoad)
			{
				attribute.ClearValue(item);
			}
		}

		protected DbAttributeDefinition GetAttributeDefinitionById(string nameId)
		{
			// Throws when no definition has the given id, because First is used.
			return AttributeDefinitions.First(attribDef => attribDef.StringId == nameId);
		}

		private IList<TDbItem> GetItemsDefaultAttributes(IEnumerable<DbFilterAttribute> filter)
		{
			var attrs = GetDefaultAttributeDefinitions();
			return GetItems(attrs, filter);
		}

		/// <summary>
		/// Resolves the ORDER BY list; it may add query parameters to sqlParams for sort attributes
		/// that are not already loaded.
		/// </summary>
		private List<OrderByAttribute> GetOrderByAttributes(IEnumerable<DbAttributeDefinition> attributesToGet, OrderByCollection sortdescriptions, IDictionary<string, object> sqlParams)
		{
			if (sortdescriptions == null || !sortdescriptions.Any())
			{
				// Without explicit sort descriptions, the subclass's configured
				// OrderByAttributeIds are used, and an empty configuration is an error.
				var attribBuffer = OrderByAttributeIds.Select(GetAttributeDefinitionById).ToArray();
				if (!attribBuffer.Any())
				{
					throw new OrmException("Order by attribute is empty!");
				}
				return attribBuffer.Select(a => new OrderByAttribute(a)).ToList();
			}
			var result = new List<OrderByAttribute>();
			foreach (var sortdescription in sortdescriptions)
			{
				// A description is matched by its own definition or by StringId among the
				// attributes being loaded; descriptions that resolve to neither are skipped.
				var attributeDef = sortdescription.AttributeDefinition ?? attributesToGet.FirstOrDefault(attribDef => attribDef.StringId == sortdescription.StringId);
				if (attributeDef != null)
				{
					var attributeWithQueryParams = sortdescription.AttributeDefinition as IAttributeWithQueryParams;
					if (attributeWithQueryParams != null)
					{
						//The parameters of attreibutes used for filtering those are already passed
						var addQueryParams = attributesToGet.All(toGet => toGet.StringId != sortdescription.StringId);
						if (addQueryParams)
						{
							sqlParams.AddRangeUnique(attributeWithQueryParams.QueryParams);
						}
					}
					result.Add(new OrderByAttribute(attributeDef, sortdescription.Direction));
				}
			}

			// The Id attributes are always appended after the requested sort, as a final ordering
			// key.
			var idAttrs = AttributeDefinitions.Where(def => def is DbValueAttributeDefinition && def.AttributeType.DataType == AttributeDataType.Id).ToList();

			if (idAttrs.Count < 1)
			{
				throw new OrmException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", idAttrs.Count));
			}
			result = result.Union(idAttrs.Select(def => new OrderByAttribute(def))).ToList();
			return result;
		}

		private void LoadAttributes()
		{
			this.attributeDefinitions = BuildAttributes();
			IsAttributeDefinitionsLoaded = true;
		}

		private IList<TDbItem> CreateEmptyItemList()
		{
			return new List<TDbItem>();
		}

		/// <summary>
		/// Returns the database definitions plus the definitions that other attributes depend on;
		/// Union removes duplicates, so an attribute that is both requested and depended on is
		/// selected only once.
		/// </summary>
		private List<DbAttributeDefinition> ExtractDbAttributes(IEnumerable<IAttributeDefinition> attributesToLoad)
		{
			var dbAttrs = attributesToLoad.OfType<DbAttributeDefinition>();

			var dependentDbAttrs = attributesToLoad.OfType<IHasDependentDbAttributeDefinitions>().SelectMany(x => x.DependentDefinitions, (x, dependentDef) => dependentDef);

			return dbAttrs.Union(dependentDbAttrs).ToList();
		}
	}
}
