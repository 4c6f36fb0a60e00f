/*
 * Base for ORM items. Attribute values are stored by definition `StringId` in a concurrent
 * dictionary, and contained related items are stored by relation `StringId`. Modification checks
 * first refresh property attributes and related key attributes, then compare `HasChanged`, then
 * ask each contained item's definition. Identity comes from key attributes sorted by `StringId`,
 * which feed `ObjectId`, `Equals` and `GetHashCode`. `SetRelatedItemDefinitions` must run before
 * related keys are refreshed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
	public abstract class DbParametricItem : IParametricItem, IParametricItemRead
	{
		/// <summary>
		/// Every item starts as new; both dictionaries compare keys ordinally, so `StringId`
		/// lookups are case-sensitive.
		/// </summary>
		protected DbParametricItem()
		{
			IsNew = true;
			Dbattributes = new ConcurrentDictionary<string, DbAttribute>(StringComparer.Ordinal);
			containedRelatedObjects = new ConcurrentDictionary<string, (ISingleInverseRelatedItemDefinition, DbParametricItem)>(StringComparer.Ordinal);
		}

		public bool IsNew { get; set; }

		public IEnumerable<DbAttribute> Attributes
		{
			get { return Dbattributes.Values; }
		}

		public bool IsModified
		{
			get
			{
				// Own attributes are checked first; the contained items are checked only when none
				// of them changed.
				if (IsAttributesModified)
					return true;

				var containedItems = GetContainedItems();
				if (containedItems == null || !containedItems.Any())
					return false;

				foreach (var tuple in containedItems)
				{
					// Each contained item is judged by its own relation definition, not by calling
					// `IsModified` on the item directly.
					if (tuple.Item1.IsModified(tuple.Item2))
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Reading this has side effects: every `DbPropertyAttribute` is refreshed, and related key
		/// attributes are recalculated before `HasChanged` is read.
		/// </summary>
		public bool IsAttributesModified
		{
			get
			{
				foreach (var attribute in Attributes.OfType<DbPropertyAttribute>())
				{
					attribute.Refresh();
				}

				// The list stays null until `SetRelatedItemDefinitions` runs, so the related-key
				// refresh is skipped until then.
				if (relatedDefinitions != null)
				{
					relatedDefinitions.ForEach(d =>
					{
						d.Definition.RefreshKeyAttributes(this, d.LoadedFromDb);
					});
				}
				return Attributes.Any(attr => attr.HasChanged);
			}
		}

		#region fields

		/// <summary>
		/// Serializes the lazy creation of key attributes in `GetKeyAttributes`.
		/// </summary>
		private readonly object initLock = new object();
		protected ConcurrentDictionary<string, DbAttribute> Dbattributes { get; }

		#endregion fields

		#region ID

		/// <summary>
		/// Key values are joined in `StringId` order. For example, keys "a"=5 and "b"="x" give
		/// "5$$x", while a single key gives its `StrValue` alone. With no keys the result is null.
		/// </summary>
		protected virtual object ObjectId
		{
			get
			{
				var keyAttributes = GetKeyAttributes();

				if (!keyAttributes.Any())
					return null;

				return keyAttributes.Select(a => a.StrValue).Aggregate((prev, current) => $"{prev}$${current}");
			}
		}

		/// <summary>
		/// Checks reference equality and nulls, then defers to the type-specific instance
		/// comparison.
		/// </summary>
		public static bool Equals(DbParametricItem lhs, DbParametricItem rhs)
		{
			if (ReferenceEquals(lhs, rhs))
				return true;
			if (lhs is null || rhs is null)
				return false;
			return lhs.Equals(rhs);
		}

		#endregion ID

		#region ItemInterface

		public object GetObjectId()
		{
			return ObjectId;
		}

		/// <summary>
		/// Lookup order: a proxy returns its wrapped attribute, which is null for a persisted item
		/// that lacks it. Otherwise a stored attribute is returned. A new item gets the attribute
		/// created on demand. A persisted item without it throws an error listing the loaded keys.
		/// </summary>
		public DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition == null)
				return null;

			if (attributeDefinition is IWrappedDbAttributeDefinitionProxy proxy)
			{
				if (!proxy.HasWrappedAttribute(this) && !IsNew)
					return null;

				return proxy.GetWrappedAttribute(this);
			}

			if (Dbattributes.TryGetValue(attributeDefinition.StringId, out var attribute))
			{
				return attribute;
			}

			if (IsNew)
			{
				return attributeDefinition.CreateAttribute(this) as DbAttribute;
			}

			throw new OrmException(
				$"Attribute for key \"{attributeDefinition.StringId}\" was not found on item: {this}, please use one of the following: \"{string.Join("\",\"", Dbattributes.Keys)}\"");
		}

		/// <summary>
		/// Exactly one loaded attribute of Id data type must exist; zero or several throw, so
		/// composite keys need `GetKeyAttributes`.
		/// </summary>
		public DbAttribute GetIdAttribute()
		{
			var idAttributes = Dbattributes.Values.Where(attr => attr.Definition.AttributeType.DataType == AttributeDataType.Id).AsList();

			if (!idAttributes.Any())
				throw new OrmException("No ID attribute found. Make sure one is defined and loaded in the object");

			if (idAttributes.Count > 1)
				throw new OrmException($"{idAttributes.Count} ID attribute found! This method does not support composite keys");

			return idAttributes.First();
		}

		public bool HasIdAttribute()
		{
			return Dbattributes.Values.Any(attr => attr.Definition.AttributeType.DataType == AttributeDataType.Id);
		}

		/// <summary>
		/// Proxies and get-through definitions answer for themselves; other definitions count only
		/// when already loaded.
		/// </summary>
		public bool HasAttribute(IAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition is IWrappedDbAttributeDefinitionProxy proxy)
				return proxy.HasWrappedAttribute(this);
			if (attributeDefinition is IGetValueThroughDefinition getThru)
			{
				return getThru.IsLoaded(this);
			}
			return Dbattributes.ContainsKey(attributeDefinition.StringId);
		}

		public bool IsEmpty(IAttributeDefinition attributeDefinition)
		{
			var attr = GetAttribute((DbAttributeDefinition)attributeDefinition);
			// An attribute that resolves to null counts as not empty.
			return attr?.IsEmpty ?? false;
		}

		public object GetValue(IAttributeDefinition attributeDefinition)
		{
			// Get-through definitions bypass stored attributes entirely. For other definitions,
			// the `as` cast means one that is not a `DbAttributeDefinition` yields a null value.
			if (attributeDefinition is IGetValueThroughDefinition getThru)
			{
				return getThru.GetValue(this);
			}
			var attr = GetAttribute(attributeDefinition as DbAttributeDefinition);
			return attr?.Value;
		}

		public virtual void SetValue(IAttributeDefinition attributeDefinition, object value)
		{
			// Set-through definitions are handled before the read-only check, so that check does
			// not apply to them.
			if (attributeDefinition is ISetValueThroughDefinition setThru)
			{
				setThru.SetValue(value, this);
				return;
			}

			if (attributeDefinition.IsReadOnly)
				throw new OrmException(
					"Unable to assign value to attribute. Attribute is read only: " + attributeDefinition.StringId + " " + attributeDefinition.Label);

			var attr = GetAttribute((DbAttributeDefinition)attributeDefinition);

			if (attr == null)
				throw new OrmException("Unable to assign value to attribute. Attribute is null. Needs to be loaded before assigning data? Id: '" + attributeDefinition.StringId + "' '" + attributeDefinition.Label + "'");

			attr.Value = value;
		}

		public virtual bool CanSetValue(IAttributeDefinition attributeDefinition, object value)
		{
			// Definitions that are not `DbAttributeDefinition` are always accepted; others need a
			// resolvable attribute that accepts the value.
			return !(attributeDefinition is DbAttributeDefinition def) || GetAttribute(def)?.CanAssignValue(value) == true;
		}

		public virtual bool IsValidFor(IAttributeDefinition attributeDefinition)
		{
			// Non-database definitions, proxies and new items are always valid; a persisted item
			// is valid only for loaded attributes.
			if (!(attributeDefinition is DbAttributeDefinition dbDef) || dbDef is IWrappedDbAttributeDefinitionProxy)
				return true;
			if (IsNew)
				return true;
			return HasAttribute(dbDef);
		}

		public bool LoadValue(DbAttributeDefinition attributeDefinition, object value)
		{
			var attr = GetAttribute(attributeDefinition);

			return attr.LoadValue(value);
		}

		[Obsolete("Use TryGetContainedItem")]
		public DbParametricItem GetContainedItem(ISingleInverseRelatedItemDefinition def)
		{
			if (TryGetContainedItem(def, out DbParametricItem contained))
			{
				return contained;
			}

			throw new OrmException(
				"Related object \"" + def.StringId + "\" was not found. Unable to get value. Available objects are: \"" +
				string.Join("\", \"", containedRelatedObjects.Keys) + "\"");
		}

		public bool TryGetContainedItem(ISingleInverseRelatedItemDefinition def, out DbParametricItem item)
		{
			if (containedRelatedObjects.TryGetValue(def.StringId, out var tuple))
			{
				item = tuple.Item2;
				return true;
			}

			item = null;
			return false;
		}

		/// <summary>
		/// Returns the first contained item, in dictionary enumeration order, whose definition
		/// matches `staticValue` and is a `TWrappedItem`, or null.
		/// </summary>
		public TWrappedItem GetContainedItem<TWrappedItem>(object staticValue) where TWrappedItem : class
		{
			return containedRelatedObjects.Values
				.Where(item => item.Item1.IsSinglePropertyFor(staticValue))
				.Select(item => item.Item2).OfType<TWrappedItem>().FirstOrDefault();
		}

		public IReadOnlyCollection<(ISingleInverseRelatedItemDefinition, DbParametricItem)> GetContainedItems()
		{
			return containedRelatedObjects.Values.AsReadOnly();
		}

		[Obsolete("Use GetContainedItems")]
		public IReadOnlyCollection<Tuple<ISingleInverseRelatedItemDefinition, DbParametricItem>> GetContainedItemsTuple()
		{
			return containedRelatedObjects.Values.AsReadOnly().Select(x => Tuple.Create(x.Item1, x.Item2)).AsReadOnly();
		}

		public bool HasContainedItem(ISingleInverseRelatedItemDefinition def)
		{
			return containedRelatedObjects.ContainsKey(def.StringId);
		}

		[Obsolete("Use TryRemoveContainedItem")]
		public bool RemoveContainedItem(ISingleInverseRelatedItemDefinition def)
		{
			return TryRemoveContainedItem(def);
		}

		public bool TryRemoveContainedItem(ISingleInverseRelatedItemDefinition def)
		{
			return containedRelatedObjects.TryRemove(def.StringId, out _);
		}

		/// <summary>
		/// Keyed by the definition's `StringId`, so a second add for the same relation replaces the
		/// first.
		/// </summary>
		public void AddContainedItem(ISingleInverseRelatedItemDefinition def, DbParametricItem item)
		{
			// assigns (overrides) existing value if it already exists. this is intenionally
			containedRelatedObjects[def.StringId] = (def, item);
		}

		public IReadOnlyCollection<DbAttribute> GetKeyAttributes()
		{
			// The check is repeated inside the lock so only one thread creates key attributes.
			// This happens only for a new item with no attributes yet; a new item that already has
			// any attribute gets none created.
			if (IsNew && Dbattributes.IsEmpty)
			{
				lock (initLock)
				{
					if (Dbattributes.IsEmpty)
					{
						var mapper = DbItemMapperFactory.Instance.Get(GetType());
						// Only bound key definitions from the mapper of the runtime type are
						// created.
						var keyAttribs = mapper.ValueAttributes.Where(def => def.IsKey() && def.IsBound());

						foreach (var attribute in keyAttribs)
						{
							attribute.CreateAttribute(this);
						}
					}
				}
			}

			// Sorting by `StringId` makes `ObjectId` independent of the order attributes were
			// added.
			return Attributes.Where(a => a.Definition.IsKey()).OrderBy(a => a.Definition.StringId).AsReadOnly();
		}

		private readonly ConcurrentDictionary<string, (ISingleInverseRelatedItemDefinition, DbParametricItem)>
			containedRelatedObjects;

		private List<RelatedDefInfo> relatedDefinitions;

		#endregion ItemInterface

		#region DEBUG

		/// <summary>
		/// Records whether the related object was present when definitions were set; this flag is
		/// passed to `RefreshKeyAttributes`.
		/// </summary>
		private sealed class RelatedDefInfo
		{
			public RelatedDefInfo(IRelatedItemDefinition definition, bool loadedFromDb)
			{
				Definition = definition;
				LoadedFromDb = loadedFromDb;
			}

			public IRelatedItemDefinition Definition { get; private set; }
			public bool LoadedFromDb { get; private set; }
		}

		[Conditional("DEBUG")]
		public void DebugPrintAttribs()
		{
			foreach (var v in Dbattributes.Values)
			{
				var str = $"  \"{v.Definition.StringId}\", {v.Value}, {v.FormattedValue} - {v.Definition.Label}";
			}
			foreach (var kv in containedRelatedObjects)
			{
			}
		}

		/// <summary>
		/// Debugger display that avoids `ObjectId` and hashes on new or empty items, because
		/// computing them would run the lazy key creation.
		/// </summary>
		internal sealed class DbParametricItemDebugView
		{
			private readonly DbParametricItem inner;

			public DbParametricItemDebugView(DbParametricItem inner)
			{
				this.inner = inner;
			}

			public object ObjectId
			{
				get
				{
					if (!IsReady)
						return "<Keys not calculated yet. Doing so will cause problems for debugger>";

					return inner.GetObjectId();
				}
			}

			public List<DbAttribute> Attributes => inner.Attributes.ToList();
			public bool IsModified => inner.IsModified;
			public bool IsAttributesModified => inner.IsAttributesModified;

			public Dictionary<string, string> Values => inner.Attributes.ToDictionary(key => key.Definition.StringId, value => value.StrValue, StringComparer.Ordinal);

			public int HashCode
			{
				get
				{
					if (!IsReady)
						return 0;

					return inner.GetHashCode();
				}
			}

			private bool IsReady => !inner.IsNew && inner.Dbattributes.Any();
		}

		#endregion DEBUG

		#region GetHash

		public override int GetHashCode()
		{
			// Items without keys hash to 0.
			return ObjectId?.GetHashCode() ?? 0;
		}

		#endregion GetHash

		#region Equals

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Only the exact same runtime type can be equal; subclasses never match their base.
			if (obj.GetType() != GetType())
				return false;
			return Equals((DbParametricItem) obj);
		}

		public void SetRelatedItemDefinitions(IEnumerable<IRelatedItemDefinition> defs)
		{
			// Replaces any earlier list rather than appending to it.
			relatedDefinitions = new List<RelatedDefInfo>();
			foreach (var def in defs)
			{
				relatedDefinitions.Add(new RelatedDefInfo(def, def.GetRelatedObject(this) != null));
			}
		}

		internal bool AddAttribute(DbAttribute attribute)
		{
			// Overwrites any attribute with the same `StringId` and always reports success.
			Dbattributes[attribute.Definition.StringId] = attribute;
			return true;
		}

		protected virtual bool Equals(DbParametricItem other)
		{
			if (other.GetType() != GetType())
				return false;
			if (IsNew || other.IsNew)
			{
				// important for semantics - two new unsaved items are never considered equal
				return false;
			}
			// Two persisted items are equal when both `ObjectId` values are non-null and equal.
			// For example, "5$$x" equals "5$$x", but two new items with those same keys are not
			// equal.
			var oId = ObjectId;
			return oId != null && Equals(oId, other.ObjectId);
		}

		#endregion Equals
	}
}
