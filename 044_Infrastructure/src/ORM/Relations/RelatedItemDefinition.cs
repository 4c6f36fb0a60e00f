/*
 * Models one navigation from a mapped item to a related item of type TRelatedItem. Foreign key
 * definitions on the owning item are paired by index with key definitions on the related item. The
 * related object is read, created, assigned and cleared through a bound property that holds it
 * either directly or wrapped in a Lazy, and the foreign key attribute values are kept in step with
 * whatever object is assigned. An optional parent relation chains definitions: accessors first
 * walk to the parent's object, aliases get the parent's alias as a prefix, and foreign keys are
 * wrapped through the parent. The same pairing drives the SQL fragments built here: joins,
 * equality, IN and EXISTS filters, and COUNT subselects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Relations
{
    ///<summary>
    /// Internal class used to capture relationships defined in mapper.
    ///</summary>
    public class RelatedItemDefinition<TRelatedItem> : IRelatedItemDefinition, IRelatedItemDefinitionBase, IClearValueOnReload
        where TRelatedItem : DbParametricItem, new()
    {
        /// <summary>
        /// Mapper of the related type; supplies its relation names, value attributes, keys and its
        /// own relation definitions for joins and nested wrapping.
        /// </summary>
        private readonly IDbItemMapper<TRelatedItem> relatedItemMapper;

        /// <summary>
        /// Index-aligned with realForeignKeyDefinitions: entry i on the related item matches
        /// foreign key i on the owner, and loops over one list index into the other, so both must
        /// have the same order and length.
        /// </summary>
        private readonly List<DbValueAttributeDefinition> relatedKeyDefinitions;
        /// <summary>
        /// Unwrapped foreign keys as stored on the owning item; ForeignKeyDefinitions exposes them
        /// wrapped through the parent when the relation is chained.
        /// </summary>
        private readonly List<DbValueAttributeDefinition> realForeignKeyDefinitions;

        /// <summary>
        /// Factory used by the lazy loader when the query for the related row returns nothing.
        /// </summary>
        private readonly Func<TRelatedItem> defaultResult;

        /// <summary>
        /// Null for a top-level relation; a value is only set through the private constructor,
        /// which CloneWithParent calls.
        /// </summary>
        private readonly IRelatedItemDefinitionBase parentRelated;

        /// <summary>
        /// Creates a top-level definition with no parent relation.
        /// </summary>
        public RelatedItemDefinition(List<DbValueAttributeDefinition> foreignKeyDefinitions,
            List<DbValueAttributeDefinition> relatedKeyDefinitions, IDbItemMapper<TRelatedItem> relatedMapper,
            Func<TRelatedItem> defaultResult, PropertyInfo propertyInfo, bool alwaysInclude)
            : this(foreignKeyDefinitions, relatedKeyDefinitions, relatedMapper, defaultResult, propertyInfo, alwaysInclude, null)
        {

        }

        private RelatedItemDefinition(List<DbValueAttributeDefinition> foreignKeyDefinitions,
            List<DbValueAttributeDefinition> relatedKeyDefinitions, IDbItemMapper<TRelatedItem> relatedMapper,
            Func<TRelatedItem> defaultResult, PropertyInfo propertyInfo, bool alwaysInclude, IRelatedItemDefinitionBase parentRelated)
        {

            realForeignKeyDefinitions = foreignKeyDefinitions;
            relatedItemMapper = relatedMapper;
            this.relatedKeyDefinitions = relatedKeyDefinitions;
            this.parentRelated = parentRelated;

            this.defaultResult = defaultResult;

            PropertyInfo = propertyInfo;
            AlwaysInclude = alwaysInclude;
        }

        public Type RelatedItemType => typeof(TRelatedItem);
        public IDbItemMapper<TRelatedItem> RelatedMapper => relatedItemMapper;

        /// <summary>
        /// Shortcut for single-key relations; throws for composite keys, and First throws on an
        /// empty key list.
        /// </summary>
        public DbAttributeDefinition ForeignKeyDefinition
        {
            get
            {
                if (ForeignKeyDefinitions.Count > 1)
                {
                    throw new NotSupportedException("Currently not supported for relations with multiple keys");
                }
                return ForeignKeyDefinitions.First();
            }
        }

        public IList<DbValueAttributeDefinition> RelatedKeyDefinitions => relatedKeyDefinitions;

        /// <summary>
        /// When chained, each key is passed through the parent's WrapAttributeDefinition so that it
        /// carries the parent's join context; a new list is built on every call.
        /// </summary>
        public IList<DbAttributeDefinition> ForeignKeyDefinitions
        {
            get
            {
                if (parentRelated != null)
                {
                    return realForeignKeyDefinitions.Select(parentRelated.WrapAttributeDefinition).Cast<DbAttributeDefinition>().ToList(); ;
                }

                return realForeignKeyDefinitions.Cast<DbAttributeDefinition>();
            }
        }


        /// <summary>
        /// Gathers the related mapper's bound value attributes wrapped in this relation's join,
        /// then this relation's own foreign keys if it is property-bound, then the foreign keys of
        /// the related mapper's bound relations, wrapped, with duplicates skipped for the last
        /// group only.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> PropertyBoundSiblingAttributes
        {
            get
            {
                List<DbAttributeDefinition> result = relatedItemMapper.ValueAttributes.Where(a => a.IsBound())
                    .Select(WrapAttributeDefinition).Cast<DbAttributeDefinition>().ToList();
                if (PropertyInfo != null)
                {
                    result.AddRange(ForeignKeyDefinitions);
                }

                result.AddRangeUnique(relatedItemMapper.RelatedItemDefinitions
                    .Where(def => def.PropertyInfo != null).SelectMany(def => def.ForeignKeyDefinitions)
                    .Select(WrapAttributeDefinition));
                return result;
            }
        }

        public PropertyInfo PropertyInfo { get; private set; }
        public bool AlwaysInclude { get; private set; }

        /// <summary>
        /// Table alias used for the related relation in joins. Foreign keys with StringIds "A" and
        /// "B" under a parent aliased "P" give "P_A_B"; without a parent they give "A_B". Aggregate
        /// has no seed, so an empty key list throws.
        /// </summary>
        public string RelationAlias
        {
            get
            {
                return (parentRelated != null ? parentRelated.RelationAlias + "_" : string.Empty) +
                       realForeignKeyDefinitions.Select(f => f.StringId).Aggregate((a, b) => a + "_" + b);
            }
        }

        /// <summary>
        /// Same construction as RelationAlias but built from PublicId values, so the two aliases
        /// stay parallel for the same chain.
        /// </summary>
        public string PublicRelationAlias
        {
            get
            {
                return (parentRelated != null ? parentRelated.PublicRelationAlias + "_" : string.Empty) +
                       realForeignKeyDefinitions.Select(f => f.PublicId).Aggregate((a, b) => a + "_" + b);
            }
        }

        /// <summary>
        /// Walks up the parent chain and stops at the first definition for which the evaluator
        /// returns true. A parent that is only IRelatedItemDefinitionBase ends the walk with false.
        /// </summary>
        public bool RecursiveEvaluateContext(Func<IRelatedItemDefinition, bool> evaluator)
        {
            if (evaluator(this))
            {
                return true;
            }

            IRelatedItemDefinition parentRelated = this.parentRelated as IRelatedItemDefinition;
            return parentRelated != null ? parentRelated.RecursiveEvaluateContext(evaluator) : false;
        }

        /// <summary>
        /// A top-level relation compares only the related type. A chained one hands itself and its
        /// parent to the other definition, so both levels get compared.
        /// </summary>
        public bool IsSameRelationAs(IRelatedItemDefinition context)
        {
            if (parentRelated == null)
            {
                return context.RelatedItemType == RelatedItemType;
            }
            return context.IsSameRelationWithParentAs(this, parentRelated);
        }

        /// <summary>
        /// True only when the related types match and both sides have parents with matching related
        /// types; a top-level definition on either side yields false.
        /// </summary>
        public bool IsSameRelationWithParentAs(IRelatedItemDefinition source, IRelatedItemDefinitionBase parent)
        {
            return source.RelatedItemType == RelatedItemType && parent != null && parentRelated != null && parent.RelatedItemType == parentRelated.RelatedItemType;
        }

        /// <summary>
        /// Prefix test on the alias. Because a nested alias starts with its parent's alias, a
        /// parent aliased "P_A" also claims ids under "P_A_B".
        /// </summary>
        public bool CanContainAttributeByStringId(string stringId)
        {
            return stringId.StartsWith(RelationAlias, StringComparison.Ordinal);
        }

        public bool CanContainAttributeByPublicId(string publicId)
        {
            return publicId.StartsWith(PublicRelationAlias, StringComparison.Ordinal);
        }

        public bool CanContainRelationByStringId(string stringId)
        {
            return stringId.StartsWith(RelationAlias, StringComparison.Ordinal);
        }

        /// <summary>
        /// If the current parent is an inverse definition, that parent is itself cloned under the
        /// new parent, giving the chain new parent → cloned inverse → this. Otherwise the new
        /// parent replaces any current parent. Mapper, key lists, property and default factory are
        /// shared by reference.
        /// </summary>
        public IRelatedItemDefinition CloneWithParent(IRelatedItemDefinitionBase parentRelated)
        {
            if(this.parentRelated is ISingleInverseRelatedItemDefinition)
            {
                var parent = ((ISingleInverseRelatedItemDefinition)this.parentRelated).CloneWithParent(parentRelated);
                return new RelatedItemDefinition<TRelatedItem>(realForeignKeyDefinitions, relatedKeyDefinitions,
                    relatedItemMapper, defaultResult, PropertyInfo, AlwaysInclude, parent);
            }

            return new RelatedItemDefinition<TRelatedItem>(realForeignKeyDefinitions, relatedKeyDefinitions,
                relatedItemMapper, defaultResult, PropertyInfo, AlwaysInclude, parentRelated);
        }

        /// <summary>
        /// Builds the join that brings the related relation into a query under RelationAlias. The
        /// owner side uses the parent's alias when chained, otherwise the first foreign key's table
        /// alias. Key pair i becomes "related key i under RelationAlias = foreign key i under owner
        /// alias", and the pairs are combined with AND. Definitions that are not context
        /// definitions yield null.
        /// </summary>
        public WrappedDbAttributeDefinitionProxy WrapAttributeDefinition(DbAttributeDefinition definition)
        {
            if (!(definition is IContextDbAttributeDefinition)) return null;

            string foreignKeyAlias = this.parentRelated != null ? this.parentRelated.RelationAlias : this.realForeignKeyDefinitions.First().TableRelationAlias;
            string join = realForeignKeyDefinitions.Select((fKey, i) => relatedKeyDefinitions[i].GetSelectAttrib(RelationAlias) + " = " + fKey.GetSelectAttrib(foreignKeyAlias)).Aggregate((a, b) => a + " AND " + b);
            // Default FROM fragment: "<read relation name> <RelationAlias> ON (<join>)".
            string from = string.Format("{0} {1} ON ({2})", relatedItemMapper.ReadRelationName, RelationAlias, join);

            // Extra attributes the proxy must also select; none by default.
            IEnumerable<DbAttributeDefinition> selects = new List<DbAttributeDefinition>();


            // Context external definitions render their own FROM part for this alias and need the
            // related mapper's keys selected, each wrapped by this relation.
            DbContextExternalSelectAttributeDefinition contextExternalDef = definition as DbContextExternalSelectAttributeDefinition;
            if (contextExternalDef != null)
            {
                from = contextExternalDef.GetFromPart(RelationAlias);
                selects = this.RelatedMapper.GetKeys().Select(x => this.WrapAttributeDefinition(x)).ToList();
            }

            var queryParams = new Dictionary<string, object>(StringComparer.Ordinal);
            var relatedObjectProxy = definition as RelatedDbAttributeDefinitionProxy;
            // When the wrapped attribute belongs to an inverse relation, the inverse supplies the
            // FROM part and query parameters, and this relation's related keys are selected. This
            // cannot be combined with the context external case, which is detected by selects
            // being non-empty.
            if (relatedObjectProxy != null && relatedObjectProxy.RelatedObjectDefinition is ISingleInverseRelatedItemDefinition)
            {
                if (selects.Any())
                {
                    throw new OrmException("Unable to wrap both context external and related inverse - ke?");
                }

                var inverseBinding = ((ISingleInverseRelatedItemDefinition) relatedObjectProxy.RelatedObjectDefinition);
                inverseBinding.GetFromPart(RelationAlias, relatedObjectProxy.RelationAlias, out from, out queryParams);
                selects = this.relatedKeyDefinitions.Select(d => (DbAttributeDefinition) this.WrapAttributeDefinition(d)).ToList();
            }
            

            return new WrappedDbAttributeDefinitionProxy(definition, this, from, queryParams, selects);
        }

        /// <summary>
        /// Does nothing for unbound relations. For a plain property holding a related item, it
        /// invalidates that item's own lazy relations. For a Lazy&lt;&gt; property it then installs
        /// a loader.
        /// </summary>
        public void CreateRelatedLazyItem(DbParametricItem forItem, ISqlExecuter executer)
        {
            if (this.PropertyInfo == null)
            {
                return;
            }

            // Invalidate lazy children relations
            var parentItem = PropertyInfo.GetValue(forItem) as TRelatedItem;
            if (parentItem != null)
            {
                DbItemBuilder<TRelatedItem>.CreateInternal(DbItemMapperManager.GetInstance<TRelatedItem>(), executer)
                    .InvalidateLazyRelations(parentItem);
            }

            // Or else keep going with this item
            Type propertyType = PropertyInfo.PropertyType;
            // Only Lazy<> properties continue past this point; plain properties stop after the
            // invalidation above.
            if (!propertyType.IsGenericType || propertyType.GetGenericTypeDefinition() != typeof(Lazy<>))
            {
                return;
            }

            if (relatedKeyDefinitions.Count > 1)
            {
                throw new ArgumentException("Lazy is currently only supported for single foreign keys");
            }

            // A Lazy that is already present is left as it is; a loader is installed only when the
            // property is null.
            if (this.PropertyInfo.GetValue(forItem) == null)
            {
                // The loader captures forItem and executer. On first access it reads the owner's
                // foreign key value as it is at that moment, queries the related relation on the
                // first related key, takes the first row and falls back to defaultResult.
                Lazy<TRelatedItem> item = new Lazy<TRelatedItem>(() =>
                {

                    TRelatedItem result = DbItemBuilder<TRelatedItem>.CreateInternal(DbItemMapperManager.GetInstance<TRelatedItem>(), executer)
                        .GetItems(relatedItemMapper.ValueAttributes.AsReadOnly(), new DbFilter(new DbFilterAttribute(this.relatedKeyDefinitions.First(), forItem.GetAttribute(ForeignKeyDefinition).Value))).FirstOrDefault();
                    if (result == null)
                    {
                        result = this.defaultResult();
                    }
                    return result;
                });
                this.PropertyInfo.SetValue(forItem, item);
            }
        }

        /// <summary>
        /// Resolves the parent's object first, creating it if needed, and returns null if the chain
        /// breaks. A bound property that already holds a loaded value returns it. Otherwise a
        /// placeholder is stored, so later reads find a value. Unbound relations return null.
        /// </summary>
        public DbParametricItem GetOrCreateRelatedObject(DbParametricItem forItem)
        {
            if (parentRelated != null)
            {
                forItem = parentRelated.GetOrCreateRelatedObject(forItem);
                if (forItem == null)
                {
                    return null;
                }
            }

            TRelatedItem relatedItem = null;
            if (this.PropertyInfo != null)
            {
                // Relationship property
                relatedItem = GetPropertyValue(forItem);
                if (relatedItem == null)
                {
                    // An empty TRelatedItem marked as not new is created only when the first
                    // foreign key holds a value, since it then stands for an existing row.
                    // Otherwise null is stored.
                    if (!forItem.GetAttribute(this.realForeignKeyDefinitions.First()).IsEmpty)
                    {
                        relatedItem = new TRelatedItem();
                        relatedItem.IsNew = false;
                    }

                    if (this.PropertyInfo.PropertyType == typeof (Lazy<TRelatedItem>))
                    {
                        Lazy<TRelatedItem> toSet = new Lazy<TRelatedItem>(() => relatedItem);
                        // Forcing evaluation matters because GetPropertyValue and
                        // RefreshKeyAttributes treat an unevaluated Lazy as not loaded.
                        _ = toSet.Value; // force initialization
                        PropertyInfo.SetValue(forItem, toSet); // return lazy to caller
                    }
                    else
                    {
                        PropertyInfo.SetValue(forItem, relatedItem); // return lazy to caller
                    }
                }
            }

            return relatedItem;
        }

        /// <summary>
        /// Syncs the foreign keys from the current related object first, without clearing them when
        /// nothing is loaded. The result is true only if every foreign key attribute exists and is
        /// non-empty; with no foreign keys, All returns true.
        /// </summary>
        public bool HasRelatedObjectFor(DbParametricItem forItem)
        {
            RefreshKeyAttributes(forItem, false);

            return realForeignKeyDefinitions.All(def => forItem.HasAttribute(def) && !forItem.GetAttribute(def).IsEmpty);
        }

        /// <summary>
        /// Read-only counterpart of GetOrCreateRelatedObject: it never creates intermediate
        /// objects, and an unevaluated Lazy yields null.
        /// </summary>
        public DbParametricItem GetRelatedObject(DbParametricItem forItem)
        {
            if (parentRelated != null)
            {
                forItem = parentRelated.GetRelatedObject(forItem);
                if (forItem == null)
                {
                    return null;
                }
            }

            if (PropertyInfo != null)
            {
                return GetPropertyValue(forItem); // return lazy to caller
            }
            return null;
        }

        /// <summary>
        /// Uses GetRelatedObject on the parent so that clearing never creates intermediate objects.
        /// Foreign key attributes are not refreshed here.
        /// </summary>
        public void ClearValue(DbParametricItem forItem)
        {
            if (parentRelated != null)
            {
                forItem = parentRelated.GetRelatedObject(forItem);
                if (forItem == null)
                {
                    return;
                }
            }

            DoSetRelatedObject(null, forItem);
        }

        /// <summary>
        /// Creates any missing intermediate objects along the chain so the value has an owner. Keys
        /// are then refreshed with setNullValues true, so assigning null also writes null foreign
        /// keys.
        /// </summary>
        public void SetRelatedObject(DbParametricItem value, DbParametricItem forItem)
        {
            if (parentRelated != null)
            {
                forItem = parentRelated.GetOrCreateRelatedObject(forItem);
                if (forItem == null)
                {
                    return;
                }
            }

            DoSetRelatedObject(value, forItem);
            // Cannot set key value unless property is set
            RefreshKeyAttributes(forItem, true);
        }

        /// <summary>
        /// Explicit interface member that forwards to the public method with the same arguments.
        /// </summary>
        void IRelatedItemDefinition.RefreshKeyAttributes(DbParametricItem onItem, bool setNullValues)
        {
            RefreshKeyAttributes(onItem, setNullValues);
        }

        /// <summary>
        /// Valid only under an inverse parent. Any item previously contained for that inverse is
        /// removed; a null item instead makes sure a placeholder related object exists.
        /// </summary>
        public void LoadContainedItem(DbParametricItem containedItem, DbParametricItem forItem)
        {
            ISingleInverseRelatedItemDefinition inverse = parentRelated as ISingleInverseRelatedItemDefinition;
            if (inverse != null)
            {
                forItem.TryRemoveContainedItem(inverse);
                if (containedItem != null)
                {
                    forItem.AddContainedItem(inverse, containedItem);
                }
                else
                {
                    this.GetOrCreateRelatedObject(forItem);
                }
            }
            else
            {
                throw new OrmException("Cannot load contained items " + GetType().Name);
            }
        }

        /// <summary>
        /// Copies the related item's key values into the owner's foreign key attributes, pair by
        /// pair; for example, a related key value of 5 sets the owner's foreign key to 5. Read-only
        /// foreign keys are skipped.
        /// </summary>
        public void RefreshKeyAttributes(DbParametricItem onItem, bool setNullValues)
        {
            onItem.ThrowIfNull("onItem");
            TRelatedItem relatedItem = GetPropertyValue(onItem);

            // Sync null values if not already done persisted..
            if (!setNullValues)
            {
                Lazy<TRelatedItem> asLazy = PropertyInfo.GetValue(onItem) as Lazy<TRelatedItem>;
                if (asLazy != null)
                {
                    setNullValues = asLazy.IsValueCreated;
                }
            }

            for (int i = 0; i < realForeignKeyDefinitions.Count; i++)
            {
                DbValueAttributeDefinition foreignKeyDefinition = realForeignKeyDefinitions[i];
                DbValueAttributeDefinition definition = relatedKeyDefinitions[i];
                if (!foreignKeyDefinition.IsReadOnly && (relatedItem != null || setNullValues))
                {
                    // The lock makes the check-then-create on the attribute atomic, so concurrent
                    // callers cannot both create it.
                    lock (onItem)
                    {
                        if (!onItem.HasAttribute(foreignKeyDefinition))
                        {
                            foreignKeyDefinition.CreateAttribute(onItem);
                        }
                    }

                    object value = relatedItem != null ? relatedItem.GetAttribute(definition).Value : null;
                    onItem.SetValue(foreignKeyDefinition, value);
                }
            }
        }

        /// <summary>
        /// Delegates to an inverse parent; any other parent, or none, gives false.
        /// </summary>
        public bool IsSinglePropertyFor(object staticValue)
        {
            ISingleInverseRelatedItemDefinition inverse = parentRelated as ISingleInverseRelatedItemDefinition;
            return inverse != null && inverse.IsSinglePropertyFor(staticValue);
        }


        /// <summary>
        /// Casts to TRelatedItem; an item of another type throws InvalidCastException.
        /// </summary>
        public DbFilter GetFilterForRelatedItem(DbParametricItem related)
        {
            return GetFilterForRelatedItem((TRelatedItem)related);
        }

        /// <summary>
        /// Single key: an equality filter on the possibly wrapped foreign key against the related
        /// item's key, or against null when related is null. Composite keys: an AND of per-pair
        /// equalities.
        /// </summary>
        internal DbFilter GetFilterForRelatedItem(TRelatedItem related)
        {
            if (this.relatedKeyDefinitions.Count == 1)
            {
                return new DbFilter(new DbFilterAttribute(ForeignKeyDefinition,
                    related != null ? related.GetValue(this.relatedKeyDefinitions.First()) : null));
            }


            List<DbFilterAttribute> filters = new List<DbFilterAttribute>();

            IList<DbAttributeDefinition> foreignDefs = ForeignKeyDefinitions;
            for (int i = 0; i < relatedKeyDefinitions.Count; i++)
            {
                filters.Add(new DbFilterAttribute(foreignDefs[i], related != null ? related.GetValue(relatedKeyDefinitions[i]) : null));
            }

            return DbFilter.And(filters);


        }

        /// <summary>
        /// Filters on the foreign key with the given operator and value; composite keys are
        /// rejected.
        /// </summary>
        internal DbFilter GetFilterForRelatedItemId(string compareOperator, object relatedId)
        {
            if (this.relatedKeyDefinitions.Count > 1)
            {
                throw new ArgumentException("Filter by value is only supported for relations with single foreign keys");
            }
            return new DbFilter(new DbFilterAttribute(ForeignKeyDefinition, compareOperator, relatedId));
        }

        /// <summary>
        /// Produces "&lt;foreign key&gt; IN (SELECT &lt;related key&gt; FROM &lt;read relation&gt;
        /// &lt;relation name&gt; WHERE ...)", with the related table aliased by its RelationName.
        /// The related filter's parameters are collected into queryParams and travel with the
        /// result.
        /// </summary>
        internal DbFilter GetFilterForRelatedItemFilter(DbFilter relatedItemFilter)
        {
            if (this.relatedKeyDefinitions.Count > 1)
            {
                throw new ArgumentException("In filter currently only supported for relations with single foreign keys (but can be fixed)");
            }

            DbValueAttributeDefinition keyDefinition = this.relatedKeyDefinitions.First();
            var queryParams = new ParamDictionary();

            var queryExecutor = new QueryBuilder(Enumerable.Empty<DbAttributeDefinition>(),relatedItemFilter, "FROM " + relatedItemMapper.ReadRelationName + " " + relatedItemMapper.RelationName, string.Empty, queryParams);
            return new DbFilter(ForeignKeyDefinition.SelectAttrib + " IN (SELECT " + keyDefinition.GetSelectAttrib(relatedItemMapper.RelationName) + " " + queryExecutor.FromPart + " " + queryExecutor.WherePart + ")", queryParams);
        }

        /// <summary>
        /// Builds a correlated EXISTS subquery over the sub relation, joined where the related key
        /// equals the foreign key under the sub relation's name, with subFilter's conditions and
        /// parameters added by QueryBuilder.
        /// </summary>
        internal DbFilter GetExistsFilter(DbFilter subFilter, IDbItemMapper subRelationMapper)
        {
            if (this.relatedKeyDefinitions.Count > 1)
            {
                throw new ArgumentException("Exists filter currently only supported for relations with single foreign keys (but can be fixed)");
            }

            DbValueAttributeDefinition relatedKey = relatedKeyDefinitions.First();
            DbValueAttributeDefinition foreignKey = realForeignKeyDefinitions.First();


            var queryParams = new ParamDictionary();
            var queryExecutor = new QueryBuilder(Enumerable.Empty<DbAttributeDefinition>(), subFilter, "FROM " + subRelationMapper.ReadRelationName + " " + subRelationMapper.RelationName, "WHERE " + relatedKey.SelectAttrib + " = " + foreignKey.GetSelectAttrib(subRelationMapper.RelationName), queryParams);


            return new DbFilter($"EXISTS (SELECT {foreignKey.GetSelectAttrib(subRelationMapper.RelationName)} {queryExecutor.FromPart} {queryExecutor.WherePart})", queryParams);
        }

        /// <summary>
        /// Builds an integer select attribute named stringId whose SQL is "(SELECT COUNT(*) FROM
        /// &lt;subRelationName&gt; &lt;subRelationAlias&gt; WHERE (&lt;join&gt;) ...)". The
        /// caller's builder forms the join from the foreign key under subRelationAlias and the
        /// related key, and the optional subFilter adds conditions and parameters.
        /// </summary>
        internal DbSelectAttributeDefinition GetCountAttribute(string stringId, string subRelationName, string subRelationAlias, Func<string, string, string> relationJoinBuilder, DbFilter subFilter = null)
        {
            if (this.relatedKeyDefinitions.Count > 1)
            {
                throw new ArgumentException("Exists filter currently only supported for relations with single foreign keys (but can be fixed)");
            }

            DbValueAttributeDefinition relatedKey = relatedKeyDefinitions.First();
            DbValueAttributeDefinition foreignKey = realForeignKeyDefinitions.First();
            string joinText = relationJoinBuilder(foreignKey.GetSelectAttrib(subRelationAlias), relatedKey.SelectAttrib);

            var queryParams = new ParamDictionary();
            var queryExecutor = new QueryBuilder(Enumerable.Empty<DbAttributeDefinition>(), subFilter, "FROM " + subRelationName + " " + subRelationAlias, "WHERE (" + joinText + ")", queryParams);

            string sqlSubSelect = $"(SELECT COUNT(*) {queryExecutor.FromPart} {queryExecutor.WherePart})";

            return new DbSelectAttributeDefinitionBuilder<TRelatedItem>(stringId, sqlSubSelect).WithAttributeType(new AttributeType(AttributeDataType.Integer)).WithQueryParams(queryParams).Build();
        }

        /// <summary>
        /// Never triggers a load: a Lazy is unwrapped only if already evaluated, otherwise the
        /// default (null) is returned. A plain property value is cast, so a value of another type
        /// throws. Unbound relations throw.
        /// </summary>
        private TRelatedItem GetPropertyValue(DbParametricItem onItem)
        {
            if (this.PropertyInfo == null)
            {
                throw new NotSupportedException("Related item persistence is only supported for bound properties!");
            }

            var value = PropertyInfo.GetValue(onItem);
            var lazyValue = value as Lazy<TRelatedItem>;
            if (lazyValue != null)
            {
                return lazyValue.IsValueCreated ? lazyValue.Value : default(TRelatedItem);
            }
            return (TRelatedItem) value;
        }
        /// <summary>
        /// Rejects values of the wrong type but allows null. A Lazy property receives an
        /// already-evaluated Lazy, so the assigned value counts as loaded.
        /// </summary>
        private void DoSetRelatedObject(DbParametricItem value, DbParametricItem forItem)
        {
            if (this.PropertyInfo == null)
            {
                throw new OrmException("No property info binding - not able to set item!");
            }

            if (value != null && !(value is TRelatedItem))
            {
                throw new OrmException($"Unable to assign object of type {value.GetType()} to relation of type {typeof(TRelatedItem)}");
            }

            if (this.PropertyInfo.PropertyType == typeof(Lazy<TRelatedItem>))
            {
                Lazy<TRelatedItem> lazyItem = new Lazy<TRelatedItem>(() => (TRelatedItem)(object)value);
                _ = lazyItem.Value; // force initialization
                PropertyInfo.SetValue(forItem, lazyItem); // return lazy to caller
            }
            else
            {
                PropertyInfo.SetValue(forItem, value);
            }
        }
    }
}
