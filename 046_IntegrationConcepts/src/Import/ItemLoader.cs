/*
 * Finds database items by one lookup attribute and caches them by that value, so each key costs at
 * most one query. For text attributes, keys are lowercased, matching the case-insensitive IN
 * filter used to fetch them. A value carried by more than one item is remembered as a duplicate
 * and never resolves. Callers can preload keys with EagerLoad, or use CanEagerLoadAllExisting to
 * fetch every item passing the always-applied filter on the first query. After either, a cache
 * miss means not found.
 */
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import
{
	sealed class ItemLoader<T> : IItemLoader<T> where T : DbParametricItem, new()
	{
		private readonly DbAttributeDefinition lookupAttributeDefinition;
		private readonly IDbItemBuilder<T> itemReader;
		private readonly Dictionary<object, T> loadedItems;
		/// <summary>
		/// A normalized key sits either here or in loadedItems, never in both.
		/// </summary>
		private readonly HashSet<object> duplicateKeys;
		private readonly bool caseInsensitive;
		private IEnumerable<AttributeDefinition> loadWithAttributeDefinitions;
		/// <summary>
		/// Once true, GetItem answers from the cache alone.
		/// </summary>
		private bool eagerLoaded;
		private DbFilter staticFilter;
		private bool canEagerLoadAllExisting;

		public ItemLoader(DbAttributeDefinition lookupAttributeDefinition, IDbItemBuilder<T> itemReader)
			: this(lookupAttributeDefinition, itemReader, null)
		{
		}
		public ItemLoader(DbAttributeDefinition lookupAttributeDefinition, IDbItemBuilder<T> itemReader, IEnumerable<AttributeDefinition> loadWithAttributeDefinitions)
		{
			this.lookupAttributeDefinition = lookupAttributeDefinition;
			this.itemReader = itemReader;
			this.loadWithAttributeDefinitions = loadWithAttributeDefinitions;

			loadedItems = new Dictionary<object, T>();
			duplicateKeys = new HashSet<object>();

			eagerLoaded = false;
			caseInsensitive = (this.lookupAttributeDefinition.AttributeType.StorageType == AttributeStorageType.Text);
		}

		/// <summary>
		/// Eager load all items and cache the hydrated items with the called GetItem() method.
		/// Must call this method to guarantee that no multiple roundtrips are made to the database.
		/// </summary>
		public void EagerLoad(IEnumerable<object> lookupValues, IEnumerable<AttributeDefinition> loadWithDefinitions = null)
		{
			if (loadWithDefinitions != null)
			{
				if (loadWithAttributeDefinitions != null)
				{
					// Definitions from later calls are appended to those already set rather than
					// replacing them.
					loadWithAttributeDefinitions = loadWithAttributeDefinitions.Concat(loadWithDefinitions).ToList();
				}
				else
				{
					loadWithAttributeDefinitions = loadWithDefinitions;
				}
			}
			DoLoadAndCache(lookupValues);
			eagerLoaded = true;
		}

		public ItemLoader<T> CanEagerLoadAllExisting()
		{
			canEagerLoadAllExisting = true;
			return this;
		}

		public ItemLoader<T> ApplyAlwaysFilter(DbFilter filter)
		{
			staticFilter = filter;
			return this;
		}

		/// <summary>
		/// Get a Read Only List of the items hydrated by the itemReader
		/// </summary>
		public IEnumerable<T> GetCachedItems()
		{
			return loadedItems.Values;
		}

		public ItemLoaderResult<T> GetItem(object keyValue)
		{
			if (keyValue == null)
			{
				return new ItemLoaderResult<T>(ItemLoaderResultStatus.ItemNotFound);
			}

			// Normalized before any cache check, so for text keys "ABC" and "abc" hit the same
			// entry.
			keyValue = LookupValue(keyValue);

			if (loadedItems.ContainsKey(keyValue))
			{
				return new ItemLoaderResult<T>(loadedItems[keyValue]);
			}

			// A key marked as a duplicate is reported as such without a query.
			if (duplicateKeys.Contains(keyValue))
			{
				return new ItemLoaderResult<T>(ItemLoaderResultStatus.DuplicateItemFound);
			}

			// After an eager load any other cache miss means the item does not exist, so no query is made.
			if (eagerLoaded)
			{
				return new ItemLoaderResult<T>(ItemLoaderResultStatus.ItemNotFound);
			}

			// Lazy path: one query per uncached key. With load-all enabled, this first query
			// fetches everything instead and switches to eager mode.
			DoLoadAndCache(new[] { keyValue });

			if (loadedItems.ContainsKey(keyValue))
			{
				return new ItemLoaderResult<T>(loadedItems[keyValue]);
			}

			if (duplicateKeys.Contains(keyValue))
			{
				return new ItemLoaderResult<T>(ItemLoaderResultStatus.DuplicateItemFound);
			}

			return new ItemLoaderResult<T>(ItemLoaderResultStatus.ItemNotFound);
		}

		/// <summary>
		/// Adding an item whose key is already cached turns that key into a duplicate.
		/// </summary>
		public void ItemAdded(T item)
		{
			AddToCache(item);
		}

		/// <summary>
		/// The static filter, load-with definitions and load-all setting survive, so with load-all
		/// the next query again fetches everything.
		/// </summary>
		public void Clear()
		{
			this.loadedItems.Clear();
			this.duplicateKeys.Clear();
			this.eagerLoaded = false;
		}

		private void DoLoadAndCache(IEnumerable<object> lookupValues)
		{
			DbFilter filter;

			if (canEagerLoadAllExisting && !eagerLoaded)
			{
				filter = DbFilter.Empty;
				eagerLoaded = true;
			}
			else
			{
				filter = caseInsensitive ? DbFilter.InCaseInsensitive(lookupAttributeDefinition, lookupValues) : DbFilter.In(lookupAttributeDefinition, lookupValues);
			}
			// The static filter is ANDed into every query, including the load-all one.
			var effectiveFilter = DbFilter.And(filter, staticFilter);
			IEnumerable<T> items = itemReader.Filter(effectiveFilter).WithAttributes(loadWithAttributeDefinitions).Get().ToList();

			foreach (T item in items)
			{
				AddToCache(item);
			}
		}

		/// <summary>
		/// Items with a null lookup value are not cached. Example: three items with code "a"
		/// arrive. The first goes into loadedItems, the second moves "a" to duplicateKeys, and the
		/// third is ignored.
		/// </summary>
		private void AddToCache(T item)
		{
			object lookupValue = LookupValue(item.GetValue(this.lookupAttributeDefinition));

			if (lookupValue != null)
			{
				if (duplicateKeys.Contains(lookupValue))
				{
					return;
				}
				if (loadedItems.ContainsKey(lookupValue))
				{
					loadedItems.Remove(lookupValue);
					duplicateKeys.Add(lookupValue);
				}
				else
				{
					loadedItems.Add(lookupValue, item);
				}
			}
		}

		private object LookupValue(object keyValue)
		{
			// Only string keys of text attributes are lowered; other keys are used unchanged.
			if (caseInsensitive && keyValue is string)
			{
				return ((string)keyValue).OrdinalToLower();
			}
			return keyValue;
		}
	}
}
