/*
 * Loads items of one type from a database by building SQL from attribute definitions, running it
 * through the executer and filling items from the result rows. The GetItems, Get, GetItem and
 * Reload overloads prepare their inputs and then end in GetItemsHelper. That preparation expands
 * definitions with their dependents, turns attribute lists into an AND filter and falls back to
 * the default-included attributes. GetItemsHelper builds SELECT, FROM and WHERE through
 * QueryBuilder, adds ORDER BY and LIMIT, and walks the rows, while GetCount runs its own count
 * query. Subclasses supply the definitions through BuildAttributes, which is called lazily, and
 * the shared FromPart, WherePart, WhereParams and OrderByAttributeIds used by every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.ORM
{
	public abstract class DbItemBuilderCommonOld<TDbItem>
		where TDbItem : DbParametricItem, new()
	{
		private readonly object lockObject;
		private List<DbAttributeDefinition> attributeDefinitions;

		protected abstract List<DbAttributeDefinition> BuildAttributes();

		protected DbItemBuilderCommonOld(ISqlExecuter executer)
		{
			// Default factory for rows loaded fresh; subclasses may replace it, but rows matched
			// during Reload reuse existing instances instead.
			InitItem = () => new TDbItem();
			// Starts empty; every entry is copied into the parameters of every query, so names
			// must not clash with parameters the QueryBuilder adds.
			WhereParams = new Dictionary<string, object>();
			Executer = executer;
			this.lockObject = new object();
		}

		protected Func<TDbItem> InitItem { get; set; }

		protected Action<TDbItem> AfterLoadAction { get; set; }

		protected string FromPart { get; set; }

		protected string WherePart { get; set; }

		protected List<string> OrderByAttributeIds { get; set; }

		protected Dictionary<string, object> WhereParams { get; private set; }

		protected bool IsAttributeDefinitionsLoaded { get; set; }

		protected List<DbAttributeDefinition> AttributeDefinitions
		{
			get
			{
				// The definitions are built on first access only; setting the flag back to false
				// makes the next access call BuildAttributes again.
				if (!IsAttributeDefinitionsLoaded)
				{
					LoadAttributes();
				}

				return attributeDefinitions;
			}
		}

		protected ISqlExecuter Executer { get; set; }

		public IList<DbAttributeDefinition> GetDefaultAttributeDefinitions()
		{
			return AttributeDefinitions.Where(attribute => attribute.IsDefaultIncludedInLoad).ToList();
		}

		public IList<TDbItem> GetItemsDefaultAttributes(List<DbFilterAttribute> filter)
		{
			var attributesToLoad = GetDefaultAttributeDefinitions();
			return GetItems(attributesToLoad, filter);
		}

		public IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter)
		{
			IList<DbAttributeDefinition> attributesToLoad = GetDefaultAttributeDefinitions();
			return GetItems(attributesToLoad, filter);
		}

		public IList<TDbItem> GetItems(DbFilter filter)
		{
			return GetItemsDefaultAttributes(filter);
		}

		public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter)
		{
			// An empty filter list goes to the unfiltered overload, which passes a null filter,
			// rather than building an empty AND.
			if (!filter.Any())
			{
				return GetItems(attributesToLoad);
			}

			return GetItems(attributesToLoad, DbFilter.And(filter));
		}

		public IList<TDbItem> GetItems(IEnumerable<AttributeDefinition> attributesToLoad, DbFilter filter)
		{
			// Union keeps the plain database definitions and adds each composite definition's
			// dependents, dropping duplicates, so only column-backed definitions reach the query.
			var dependentDefs = attributesToLoad.OfType<DbAttributeDefinition>()
				.Union(attributesToLoad.OfType<IHasDependentDbAttributeDefinitions>().SelectMany(def => def.DependentDefinitions)).ToList();

			return GetItems(dependentDefs, filter);
		}

		public IList<TDbItem> GetItems(
			IEnumerable<AttributeDefinition> attributesToLoad,
			DbFilter filter,
			int limit = 0,
			int offset = 0,
			OrderByCollection sortDescriptions = null)
		{
			var dependentDefs = attributesToLoad.OfType<DbAttributeDefinition>()
				.Union(attributesToLoad.OfType<IHasDependentDbAttributeDefinitions>().SelectMany(def => def.DependentDefinitions)).ToList();

			return GetItems(dependentDefs, filter, limit, offset, sortDescriptions);
		}

		public IList<TDbItem> GetItems(
			IEnumerable<DbAttributeDefinition> attributesToLoad,
			DbFilter filter,
			int limit = 0,
			int offset = 0,
			OrderByCollection sortDescriptions = null)
		{
			// A fresh list each call; GetItemsHelper leaves it empty if the query fails.
			IList<TDbItem> listToPopulate = CreateItemList();
			this.GetItemsHelper(listToPopulate, attributesToLoad, filter, limit, offset, sortDescriptions);
			return listToPopulate;
		}

		public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad)
		{
			IList<TDbItem> listToPopulate = CreateItemList();
			this.GetItemsHelper(listToPopulate, attributesToLoad, null);
			return listToPopulate;
		}

		public IList<TDbItem> GetAllItems()
		{
			return GetItemsDefaultAttributes(new List<DbFilterAttribute>());
		}

		public IEnumerable<TDbItem> Get()
		{
			return Get(0, 0);
		}

		public IEnumerable<TDbItem> Get(int limit)
		{
			return Get(limit, 0);
		}

		public IEnumerable<TDbItem> Get(int limit, int offset)
		{
			var attributesToLoad = GetDefaultAttributeDefinitions();
			// A limit of 0 means no LIMIT clause, and the offset is then ignored too, so Get()
			// returns every row.
			return GetItems(attributesToLoad, (DbFilter)null, limit, offset);
		}

		public TDbItem GetItem(object keyValue, IEnumerable<AttributeDefinition> attributesToLoad)
		{
			var dependentDefs = attributesToLoad.OfType<DbAttributeDefinition>()
				.Union(attributesToLoad.OfType<IHasDependentDbAttributeDefinitions>().SelectMany(def => def.DependentDefinitions)).ToList();

			// Exactly one Int value attribute must exist to act as the key; zero or several throws
			// before any query runs.
			var keyAttribs = AttributeDefinitions.Where(def => def is DbValueAttributeDefinition && def.AttributeType.DataType == AttributeDataType.Int).ToList();
			if (keyAttribs.Count != 1)
			{
				throw new ApplicationException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", keyAttribs.Count)); 
			}

			// No row gives null (the default for a reference type); more than one row for a single
			// key throws.
			var items = GetItems(dependentDefs, new DbFilter(new DbFilterAttribute(keyAttribs.First(), keyValue))).ToList();
			if (items.Count > 1)
			{
				throw new ApplicationException(string.Format("Wrong count returned. {0} items returned for key attribute!", items.Count));
			}

			return items.FirstOrDefault();
		}

		public TDbItem GetItem(object keyValue)
		{
			return GetItem(keyValue, GetDefaultAttributeDefinitions());
		}

		public virtual int GetCount(DbFilter filter = null)
		{
			if (!IsAttributeDefinitionsLoaded)
			{
				LoadAttributes();
			}

			string finalQuery;
			var dictionaryParams = new Dictionary<string, object>();
			// An empty attribute array is passed because only the builder's FROM and WHERE parts
			// are used here.
			var builder = new QueryBuilder(new DbAttributeDefinition[] { }, filter, FromPart, WherePart, dictionaryParams);

			foreach (var whereParam in WhereParams)
			{
				dictionaryParams.Add(whereParam.Key, whereParam.Value);
			}

			finalQuery = "SELECT count(*) AS count " + builder.FromPart + builder.WherePart;
			var result = Executer.ExecuteQuery(finalQuery, dictionaryParams);
			if (result.Success)
			{
				// A failed query returns 0, so failure cannot be told apart from an empty result.
				return result.FieldGetIntByName("count");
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
			IList<TDbItem> listToPopulate = CreateItemList();
			// The single item is reloaded in place, which is why the list returned by the list
			// overload can be ignored.
			listToPopulate.Add(item);
			Reload(listToPopulate, attributesToReload);
		}

		public void Reload(IList<TDbItem> items)
		{
			Reload(items, GetDefaultAttributeDefinitions(), null);
		}

		public IList<TDbItem> Reload(IList<TDbItem> items, IEnumerable<IAttributeDefinition> attributesToReload, DbFilter extraFilter = null)
		{
			if (items == null || items.Count == 0)
			{
				return CreateItemList();
			}

			// Nulls are dropped first; a list holding only nulls returns an empty list like an
			// empty input.
			items = items.Where(i => i != null).ToList();
			if (items.Count == 0)
			{
				return CreateItemList();
			}

			var keyAttributes = GetKeyAttributesForReload().ToList();

			if (!keyAttributes.Any())
			{
				throw new ApplicationException("Can not perform Reload on a builder where there are no id attributes defined!");
			}

			var dependentDefs = attributesToReload.OfType<DbAttributeDefinition>()
				.Union(attributesToReload.OfType<IHasDependentDbAttributeDefinitions>().SelectMany(def => def.DependentDefinitions)).ToList();

			var dictionaryItems = new Dictionary<string, TDbItem>();
			var idSum = new List<object>();
			var filters = new List<DbFilter>();
			foreach (var item in items)
			{
				// Only items that are not new and have at least one non-null key value are
				// reloaded; the rest are left untouched and absent from the result.
				if (!item.IsNew && !keyAttributes.All(keyDef => item.GetValue(keyDef) == null))
				{
					var attribFilters = new List<DbFilterAttribute>();
					string attribKey = string.Empty;
					lock (this.lockObject)
					{
						foreach (var keyDef in keyAttributes)
						{
							object value;
							if (keyDef is DbValueAttributeDefinition valueDef)
							{
								// For value attributes the last persisted key is used, so an item
								// whose key was edited but not yet saved is still found by its
								// stored row.
								value = valueDef.GetLastPersistedValue(item);
							}
							else
							{
								value = item.GetValue(keyDef);
							}

							idSum.Add(value);
							attribFilters.Add(new DbFilterAttribute(keyDef, value));
							// Key values are joined with "$", e.g. keys 12 and 7 give "12$7";
							// GetItemsHelper builds the same string from the row to find the item
							// again.
							attribKey += "{0}{1}".FormatWith(string.IsNullOrEmpty(attribKey) ? string.Empty : "$", value);
						}

						filters.Add(DbFilter.And(attribFilters));
						// Dictionary.Add throws if two items share the same key values.
						dictionaryItems.Add(attribKey, item);
					}
				}
			}

			DbFilter filterTopLevelFilter = null;
			if (keyAttributes.Count == 1)
			{
				// One key gives a single IN list, e.g. id IN (3, 5); several keys give an OR of
				// AND groups, e.g. (a=1 AND b=2) OR (a=3 AND b=4).
				filterTopLevelFilter = DbFilter.In(keyAttributes.First(), idSum);
			}
			else
			{
				filterTopLevelFilter = DbFilter.Or(filters.ToArray());
			}

			if (extraFilter != null)
			{
				filterTopLevelFilter.And(extraFilter);
			}

			IList<TDbItem> listToRepopulate = CreateItemList();
			// The dictionary makes GetItemsHelper fill the existing instances instead of creating
			// new ones; the returned list holds only items whose rows came back.
			this.GetItemsHelper(listToRepopulate, dependentDefs, filterTopLevelFilter, 0, 0, null, dictionaryItems);
			return listToRepopulate;
		}

		protected virtual IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
		{
			// Every Int attribute counts as a key here, not only value attributes as GetItem
			// requires; subclasses override this to choose other keys.
			return AttributeDefinitions.Where(def => def.AttributeType.DataType == AttributeDataType.Int).ToList();
		}

		protected virtual void GetItemsHelper(
			IList<TDbItem> listToPopulate,
			IEnumerable<DbAttributeDefinition> attributesToGet,
			DbFilter filter,
			int limit = 0,
			int offset = 0,
			OrderByCollection sortdescriptions = null,
			Dictionary<string, TDbItem> itemsToReload = null,
			Action<string> queryOnlyCallback = null)
		{
			if (listToPopulate == null && itemsToReload == null)
			{
				throw new ApplicationException("Unable to get items - IListToPopulate and items to reload is null!");
			}

			if (attributesToGet == null)
			{
				throw new ApplicationException("Unable to get items - No attributes to load!");
			}

			var attributesToLoad = attributesToGet.ToList();

			var paramDic = new Dictionary<string, object>();
			var keyAttributesForReload = GetKeyAttributesForReload();
			// Key attributes are always selected, even if not requested, because Reload needs them
			// to match rows to items.
			var builder = new QueryBuilder(attributesToGet.Union(keyAttributesForReload), filter, FromPart, WherePart, paramDic);

			string queryToExecute = builder.SelectPart + builder.FromPart + builder.WherePart;

			if (WhereParams != null)
			{
				foreach (var queryParam in WhereParams)
				{
					paramDic.Add(queryParam.Key, queryParam.Value);
				}
			}

			// BuildOrderBy throws when there are no sort descriptions and OrderByAttributeIds is
			// empty, so subclasses must set default ordering.
			queryToExecute += BuildOrderBy(attributesToGet, sortdescriptions);

			if (limit > 0)
			{
				queryToExecute += " LIMIT {0} OFFSET {1}".FormatWith(limit, offset);
			}

			if (queryOnlyCallback != null)
			{
				// With a callback the SQL text is handed over and nothing is executed or filled.
				queryOnlyCallback(queryToExecute);
				return;
			}

			var result = Executer.ExecuteQuery(queryToExecute, paramDic);
			if (!result.Success)
			{
				return;
			}

			while (result.Success && !result.EOF)
			{
				TDbItem itemToFill;
				if (itemsToReload != null)
				{
					var attribKey = string.Empty;

					foreach (var keyAttribute in keyAttributesForReload)
					{
						try
						{
							// Keys are read as strings so the joined key matches the one Reload
							// built; matching depends on both producing the same text for a value.
							var value = result.FieldGetStringByName(builder.AttributeAliases[keyAttribute.SelectAs]);
							attribKey += "{0}{1}".FormatWith(string.IsNullOrEmpty(attribKey) ? string.Empty : "$", value);
						}
						catch (IndexOutOfRangeException ie)
						{
							throw new Exception("Field not found: " + builder.AttributeAliases[keyAttribute.SelectAs], ie);
						}
					}

					if (!itemsToReload.TryGetValue(attribKey, out itemToFill))
					{
						// Rows that match no item being reloaded are skipped, not added.
						result.Skip(1);
						continue;
					}
				}
				else
				{
					itemToFill = this.InitItem();
				}

				foreach (var attribute in attributesToLoad)
				{
					try
					{
						object resultvalue = result.FieldGetObjectByName(builder.AttributeAliases[attribute.SelectAs]);
						// Database nulls become plain null before reaching the attribute.
						if (resultvalue == DBNull.Value)
						{
							resultvalue = null;
						}

						attribute.LoadPersistedValue(resultvalue, itemToFill);
					}
					catch (IndexOutOfRangeException ie)
					{
						// A missing column surfaces as IndexOutOfRangeException and is rethrown
						// naming the alias that was looked up.
						throw new Exception("Field not found: " + builder.AttributeAliases[attribute.SelectAs], ie);
					}
				}

				// Runs once per item after all its attributes are loaded and before it is added to
				// the list.
				this.AfterLoadAction?.Invoke(itemToFill);
				if (listToPopulate != null)
				{
					listToPopulate.Add(itemToFill);
				}

				result.Skip(1);
			}
		}

		protected DbAttributeDefinition GetAttributeDefinitionById(string nameId)
		{
			// Throws if no definition has that id, so each entry in OrderByAttributeIds must name
			// a defined attribute.
			return AttributeDefinitions.First(attribDef => attribDef.StringId == nameId);
		}

		private string BuildOrderBy(IEnumerable<DbAttributeDefinition> attributesToGet, OrderByCollection sortdescriptions)
		{
			if (sortdescriptions == null || !sortdescriptions.Any())
			{
				var defsForOrderBy = OrderByAttributeIds
					.Select(GetAttributeDefinitionById).ToArray();

				if (!defsForOrderBy.Any())
				{
					throw new ApplicationException("Order by attribute is empty!");
				}

				return " ORDER BY " + string.Join(", ", defsForOrderBy.Select(a => a.SelectAttrib));
			}

			var orderBy = string.Empty;
			var sortingParams = new List<string>();
			foreach (var sortdescription in sortdescriptions)
			{
				// Sort descriptions for attributes that are not being loaded are silently ignored.
				var attrib = attributesToGet.FirstOrDefault(attribDef => attribDef.StringId == sortdescription.StringId);
				if (attrib != null)
				{
					// NULLIF turns the type's empty value into NULL so empty and null sort
					// together; e.g. an ascending string sort puts '' and NULL rows first, then
					// "a", "b".
					sortingParams.Add("NULLIF({0},{2}) {1}".FormatWith(
						attrib.SelectAttrib,
						sortdescription.Direction == OrderByDirection.Asc ? "ASC NULLS FIRST" : "DESC NULLS LAST",
						this.EmptyValueFor(attrib)));
				}
			}

			if (sortingParams.Any())
			{
				orderBy = orderBy + " ORDER BY " + string.Join(",", sortingParams);
			}

			// Key attributes are appended after any requested sort as a final tie-breaker, so at
			// least one Int value attribute must exist.
			var keyAttribs = AttributeDefinitions.Where(def => def is DbValueAttributeDefinition && def.AttributeType.DataType == AttributeDataType.Int).ToList();
			if (keyAttribs.Count < 1)
			{
				throw new ApplicationException(string.Format("Can not perform GetItem on a builder where there are {0} id attributes defined", keyAttribs.Count));
			}

			if (sortingParams.Any())
			{
				orderBy += ", ";
			}
			else
			{
				orderBy += " ORDER BY ";
			}

			// Multiple keys are joined with commas, e.g. " ORDER BY NULLIF(name,'') ASC NULLS
			// FIRST, id" for one sort and one key.
			orderBy += keyAttribs
				.Select(def => def.SelectAttrib)
				.Aggregate((a, b) => a + ", " + b);

			return orderBy;
		}

		private string EmptyValueFor(DbAttributeDefinition attribute)
		{
			// This is the SQL literal treated as empty for sorting. For Decimal (which holds the
			// doubles too) and DateTime it is NULL, so NULLIF leaves those values unchanged. Any other storage type
			// throws.
			switch (attribute.AttributeType.StorageType)
			{
				case AttributeStorageType.String:
					return "''";
				case AttributeStorageType.Int:
					return "0";
				case AttributeStorageType.Bool:
					return "FALSE";
				case AttributeStorageType.Decimal:
				case AttributeStorageType.DateTime:
					return "NULL";
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void LoadAttributes()
		{
			// The flag is set only after BuildAttributes returns, so an exception there leaves the
			// definitions to be built again on the next access.
			this.attributeDefinitions = BuildAttributes();
			IsAttributeDefinitionsLoaded = true;
		}

		private IList<TDbItem> CreateItemList()
		{
			return new List<TDbItem>();
		}
	}
}
