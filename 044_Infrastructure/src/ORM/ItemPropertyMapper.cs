/*
 * Organises the attribute definitions of one database item type into named property groups and
 * keeps a list of mappers for related items, so callers can list all, base or extra properties and
 * look up related mappers. Subclasses fill it through the protected Add, Move and New helpers,
 * using the item's db mapper as the source of value attributes and relations. Groups are keyed by
 * the string that GetLangConstantOrStringValue yields for the group format. Each new group and
 * each related mapper is also reported to a nested orderer, which numbers them in the order they
 * were added. From those numbers the orderer lazily builds a position lookup, with any custom
 * preferred order placed first.
 */
namespace Infrastructure.ORM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    using Attribute;
    using Extensions;
    using Internal;
    using Property.Mapper;
    using Relations;

    public abstract class ItemPropertyMapper<TDbItem> : MapperFluentBase<TDbItem>, IItemPropertyMapper<TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Groups are found under the key computed from the format in LookupGroup but stored under
        /// PropertyGroup.GroupKey. The two must give the same string, or a second creation of the
        /// same group would make Add throw on the duplicate key.
        /// </summary>
        private readonly Dictionary<string, PropertyGroup> propertyGroups = new Dictionary<string, PropertyGroup>(StringComparer.Ordinal);

        private readonly IItemPropertyMapperFactory mapperFactory;

        /// <summary>
        /// Holds related mappers in the order they were added, including internal relations;
        /// RelatedPropertiesMappers filters those out.
        /// </summary>
        private readonly List<PropertyMapperInfo> relatedMappers;

        private readonly GroupsOrderer groupsOrderer;

        protected ItemPropertyMapper(IItemPropertyMapperFactory mapperFactory)
        {
            this.mapperFactory = mapperFactory;
            DbMapper = DbItemMapperManager.GetInstance<TDbItem>();
            relatedMappers = new List<PropertyMapperInfo>();

            groupsOrderer = new GroupsOrderer();
        }

        public IEnumerable<IPropertyGroup> PropertyGroups => propertyGroups.Values.CopyList();

        /// <summary>
        /// ToList takes a snapshot at call time, so later additions are not reflected in the
        /// returned list.
        /// </summary>
        public IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappers =>
            relatedMappers.Where(x => !x.IsInternal).Cast<IPropertyMapperInfo>().ToList();

        /// <summary>
        /// Returns the live list itself, so internal relations are included and later additions
        /// show through.
        /// </summary>
        public IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappersIncludingInternalRelations => relatedMappers;

        public IItemPropertyMapperGroupsOrderer AttributeAndGroupsOrderer => groupsOrderer;

        protected IDbItemMapper<TDbItem> DbMapper { get; }

        /// <summary>
        /// Group attributes come first, in dictionary enumeration order, followed by the
        /// ExposeAsAttribute of every related mapper that has one. A new list is built on every
        /// call.
        /// </summary>
        public IEnumerable<AttributeDefinition> GetAllProperties()
        {
            var properties = new List<AttributeDefinition>();
            foreach (var group in propertyGroups.Values)
            {
                properties.AddRange(group.Attributes);
            }

            properties.AddRange(relatedMappers.Where(mapper => mapper.Mapper.ExposeAsAttribute != null).Select(mapper => mapper.Mapper.ExposeAsAttribute));
            return properties;
        }

        public IEnumerable<AttributeDefinition> GetBaseProperties()
        {
            var baseProperties = new List<AttributeDefinition>();
            foreach (var group in propertyGroups)
            {
                // The predicate reduces to: every Id attribute is kept, and any other attribute
                // only if it implements ICanBindProperty and reports IsBound as true. Attributes
                // that related mappers expose are not included here, unlike GetAllProperties.
                baseProperties.AddRange(group.Value.Attributes.Where(x => (x.AttributeType.DataType != AttributeDataType.Id && (x as ICanBindProperty)?.IsBound == true) || x.AttributeType.DataType == AttributeDataType.Id));
            }

            return baseProperties;
        }

        /// <summary>
        /// Searches GetAllProperties, so proxies exposed by related mappers are candidates too. The
        /// first match wins, and null is returned when nothing matches.
        /// </summary>
        public RelatedDbAttributeDefinitionProxy GetExtraPropertyDefinition<TWrapped>(object staticValue) where TWrapped : DbParametricItem, new() => GetAllProperties().OfType<RelatedDbAttributeDefinitionProxy>().FirstOrDefault(p => p.IsSinglePropertyFor<TDbItem, TWrapped>(staticValue));

        public IEnumerable<DbAttributeDefinition> GetExtraPropertyDefinitions<TWrapped>() where TWrapped : DbParametricItem, new() => GetAllProperties().OfType<RelatedDbAttributeDefinitionProxy>().Where(p => p.IsSinglePropertyFor<TDbItem, TWrapped>());

        public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>(object staticValue) where TRelatedItem : DbParametricItem, new() => this.GetExtraRelatedPropertyDefinition<TDbItem, TRelatedItem>(staticValue);

        public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>(DbParametricItem staticValue) where TRelatedItem : DbParametricItem, new() => this.GetExtraRelatedPropertyDefinition<TDbItem, TRelatedItem>(staticValue);

        public IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda) where TRelatedItem : DbParametricItem =>
            ItemPropertyMapperQueryRelationsExtensions.GetRelatedMapper(this, sourcePropertyLambda);

        public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>() where TRelatedItem : DbParametricItem, new()
        {
            // SingleOrDefault throws if more than one extra related mapper matches, and null is
            // returned when none does.
            var mapper = this.GetExtraRelatedMappers<TDbItem, TRelatedItem>().SingleOrDefault();
            return mapper == null ? null : new DbRelationAttributeDefinition<TRelatedItem>(mapper.Context);
        }

        public IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>(object staticValue) where TRelatedItem : DbParametricItem, new() => this.GetExtraRelatedMapper<TDbItem, TRelatedItem>(staticValue);

        public IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>(DbParametricItem staticValue) where TRelatedItem : DbParametricItem, new() => this.GetExtraRelatedMapper<TDbItem, TRelatedItem>(staticValue);
        
        public IPropertyMapperInfo GetRelatedMapperInfo<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda)
        {
            PropertyInfo propertyInfo = sourcePropertyLambda.GetPropertyInfo();

            // Internal relations are searched as well; the first mapper bound to the property is
            // returned.
            PropertyMapperInfo mapper = relatedMappers.FirstOrDefault(def => def.IsBoundTo(propertyInfo));

            if (mapper == null)
            {
                throw new OrmException($"No item property relation found for property: '{propertyInfo.Name}' on '{propertyInfo.DeclaringType.Name}' (lambda: '{sourcePropertyLambda}')");
            }

            return mapper;
        }

        public AttributeDefinition GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda) => this.GetPropertyByExpression(sourcePropertyLambda);

        /// <summary>
        /// Linear scan across every group, comparing DbAttribName exactly. Null on no match, which
        /// MovePropertyToGroup then ignores.
        /// </summary>
        protected DbValueAttributeDefinition GetValuePropertyByName(string columnName)
        {
            foreach (var group in propertyGroups)
            {
                foreach (var def in group.Value.Attributes)
                {
                    if (def is DbValueAttributeDefinition attribute && attribute.DbAttribName == columnName)
                    {
                        return attribute;
                    }
                }
            }

            return null;
        }

        protected void AddAllPropertiesFromDbMapper(FormattableString groupName, params string[] except)
        {
            // A caller passing null explicitly for the params array is treated as excluding
            // nothing.
            except = except ?? new string[0];

            foreach (DbAttributeDefinition attb in DbMapper.ValueAttributes.Where(attb => !except.Contains(attb.StringId)))
            {
                // The attribute's own group format takes priority; groupName is only the fallback
                // when it has none.
                FormattableString newGroupName = attb.AttributeGroupFormat;
                if (attb.AttributeGroupFormat.IsNullOrEmpty())
                {
                    newGroupName = groupName;
                }

                AddProperty(attb, newGroupName);
            }
        }

        /// <summary>
        /// Every value attribute lands in groupName even if it already has its own group format,
        /// which is then left unchanged. No exclusion list and no duplicate check apply here.
        /// </summary>
        protected void AddAllPropertiesFromDbMapperForceGroup(FormattableString groupName)
        {
            foreach (DbAttributeDefinition attb in DbMapper.ValueAttributes)
            {
                AddPropertyToGroup(attb, groupName);
            }
        }

        protected void MovePropertyToGroup<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda, FormattableString newGroupName) => this.MovePropertyToGroup(this.GetProperty(sourcePropertyLambda), newGroupName);

        protected void MovePropertyToGroup(string columnName, FormattableString newGroupName) => this.MovePropertyToGroup(GetValuePropertyByName(columnName), newGroupName);

        protected void MovePropertyToGroup(AttributeDefinition definition, FormattableString newGroupName)
        {
            if (definition != null)
            {
                // Removes the definition from the first group that holds it; if no group holds it,
                // nothing is removed and it is simply added below.
                propertyGroups.Values.FirstOrDefault(g => g.Attributes.Contains(definition))?.Attributes.Remove(definition);

                // The group format is overridden first, so AddProperty places the definition in
                // the new group.
                definition.OverrideAttributeGroup(newGroupName);
                AddProperty(definition, newGroupName);
            }
        }

        protected void AddProperty(AttributeDefinition attribute, FormattableString groupNameFormat)
        {
            // The duplicate check compares StringId against GetAllProperties, including exposed
            // related attributes, and runs only when DebugBuild returns true. Because
            // GetAllProperties rebuilds its list on each call, adding n properties costs quadratic
            // time in that case.
            if (GaltenixInfo.DebugBuild() && GetAllProperties().Where(prop => prop.StringId == attribute.StringId).Any())
            {
                throw new ArgumentException($"WARNING!! Duplicate property {attribute.StringId}. Might have unexpected behaviour and cause property pane to crash!", nameof(attribute));
            }

            // An attribute that already carries a group format keeps it, and groupNameFormat is
            // ignored. For example, an attribute formatted for group X that is added with group Y
            // ends up in X.
            if (attribute.AttributeGroupFormat.IsNullOrEmpty())
            {
                attribute.OverrideAttributeGroup(groupNameFormat);
            }

            GetOrCreateGroup(attribute.AttributeGroupFormat).Attributes.Add(attribute);
        }

        protected void AddProperties(IEnumerable<AttributeDefinition> attributes)
        {
            foreach (var attribute in attributes)
            {
                // Each attribute is placed in the group named by its own format.
                AddProperty(attribute, attribute.AttributeGroupFormat);
            }
        }

        protected void AddPropertyToGroup(AttributeDefinition attribute, FormattableString groupNameFormat)
        {
            if (attribute.AttributeGroupFormat.IsNullOrEmpty())
            {
                attribute.OverrideAttributeGroup(groupNameFormat);
            }

            // Unlike AddProperty, the target is always groupNameFormat, so an attribute with its
            // own format can sit in a group that differs from that format. No duplicate check is
            // made.
            GetOrCreateGroup(groupNameFormat).Attributes.Add(attribute);
        }

        protected void AddPropertiesToGroup(IEnumerable<AttributeDefinition> attributes, FormattableString groupNameFormat)
        {
            foreach (var attribute in attributes)
            {
                AddPropertyToGroup(attribute, groupNameFormat);
            }
        }

        /// <summary>
        /// Value attributes are built against DbMapper.RelationName as the relation they belong to.
        /// </summary>
        protected override DbValueAttributeDefinitionBuilder<TDbItem> NewValueAttribute(string columnName) => new DbValueAttributeDefinitionBuilder<TDbItem>(columnName, DbMapper.RelationName);

        protected SingleInverseRelatedItemDefinition<TDbItem, TExtra> NewExtraProperty<TExtra>() where TExtra : DbParametricItem, new() => new SingleInverseRelatedItemDefinition<TDbItem, TExtra>();

        /// <summary>
        /// Passes a Func&lt;object, string&gt; to the Func&lt;string, string&gt; overload, which
        /// delegate contravariance allows. The built attribute gets the given type and label and is
        /// marked as not included in loads by default.
        /// </summary>
        protected DbContextSelectAttributeDefinition NewSelectAttribute(string selectAsId, Func<object, string> selectQueryFunc, AttributeDataType dataType, FormattableString labelFormat) => this.NewSelectAttribute(selectAsId, selectQueryFunc).WithAttributeType(dataType).WithLabel(labelFormat).AsDefaultIncludedInLoad(false).Build();

        /// <summary>
        /// Uses the item's own relation name as the base alias for the select query.
        /// </summary>
        protected override DbContextSelectAttributeDefinitionBuilder<TDbItem> NewSelectAttribute(string stringId, Func<string, string> selectQueryFunc) => this.NewSelectAttribute(stringId, selectQueryFunc, DbMapper.RelationName);

        protected DbContextSelectAttributeDefinitionBuilder<TDbItem> NewSelectAttribute(string stringId, Func<string, string> selectQueryFunc, string baseRelationAlias) => new DbContextSelectAttributeDefinitionBuilder<TDbItem>(stringId, selectQueryFunc, baseRelationAlias);

        protected DbContextExternalSelectAttributeDefinitionBuilder<TDbItem> NewExternalSelectAttribute(string stringId, Func<string, string> selectQueryFunc, string baseRelationAlias) => new DbContextExternalSelectAttributeDefinitionBuilder<TDbItem>(stringId, selectQueryFunc, baseRelationAlias);

        protected DbContextExternalSelectAttributeDefinitionBuilder<TDbItem> NewExternalSelectAttribute(string stringId, Func<string, string> selectQueryFunc, string baseRelationAlias, Func<string, string> fromPartFunc) => new DbContextExternalSelectAttributeDefinitionBuilder<TDbItem>(stringId, selectQueryFunc, baseRelationAlias, fromPartFunc);

        protected IPropertyMapperInfo AddRelatedMapper<TRelatedItem>(Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda, FormattableString groupPrefixFormat) where TRelatedItem : DbParametricItem, new()
        {
            // The relation must already be declared on the db mapper for this property; otherwise
            // an OrmException is thrown before anything is registered.
            RelatedItemDefinition<TRelatedItem> relation = DbMapper.GetRelation(sourcePropertyLambda);
            if (relation == null)
            {
                throw new OrmException($"No relation in DbMapper set for the property: {sourcePropertyLambda}. Unable to create relation.");
            }

            // The related mapper is wrapped with its group prefix; the prefix is also what the
            // orderer uses as the mapper's label.
            PropertyMapperInfo mapper = new PropertyMapperInfo(new ItemPropertyMapperInContext<TRelatedItem>(mapperFactory, relation), groupPrefixFormat);

            AddRelatedMapperInfo(mapper);

            return mapper;
        }
        
        /// <summary>
        /// Same as the Lazy overload, but for a property that returns the related item directly.
        /// </summary>
        protected IPropertyMapperInfo AddRelatedMapper<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda, FormattableString groupPrefixFormat) where TRelatedItem : DbParametricItem, new()
        {
            RelatedItemDefinition<TRelatedItem> relation = DbMapper.GetRelation(sourcePropertyLambda);
            if (relation == null)
            {
                throw new OrmException($"No relation in DbMapper set for the property: {sourcePropertyLambda}. Unable to create relation.");
            }

            PropertyMapperInfo mapper = new PropertyMapperInfo(new ItemPropertyMapperInContext<TRelatedItem>(mapperFactory, relation), groupPrefixFormat);

            AddRelatedMapperInfo(mapper);

            return mapper;
        }

        /// <summary>
        /// The relation is looked up on TThrough's db mapper, not this item's. The extra property
        /// must be given its wrapped value and built before it is used as the parent of the cloned
        /// relation, so these steps must stay in this order.
        /// </summary>
        protected IPropertyMapperInfo AddRelatedMapper<TRelatedItem, TThrough>(Expression<Func<TThrough, TRelatedItem>> sourcePropertyLambda, SingleInverseRelatedItemDefinition<TDbItem, TThrough> extraProperty, FormattableString groupPrefixFormat) where TRelatedItem : DbParametricItem, new() where TThrough : DbParametricItem, new()
        {
            // Prepare extra property
            extraProperty.WrappedValue(sourcePropertyLambda);

            extraProperty.Build();

            IRelatedItemDefinition relationWithParent = DbItemMapperManager.GetInstance<TThrough>().GetRelation(sourcePropertyLambda).CloneWithParent(extraProperty);

            PropertyMapperInfo mapper = new PropertyMapperInfo(new ItemPropertyMapperInContext<TRelatedItem>(mapperFactory, relationWithParent), groupPrefixFormat);

            AddRelatedMapperInfo(mapper);

            return mapper;
        }

        /// <summary>
        /// AttributeType is replaced with the result of Mutate, changing only the unit.
        /// </summary>
        protected void OverrideUnitType(AttributeDefinition attributeDefinition, Units.UnitTypes newUnitType) => attributeDefinition.AttributeType = attributeDefinition.AttributeType.Mutate(unit: newUnitType);

        /// <summary>
        /// Same pattern as OverrideUnitType, changing only the visibility.
        /// </summary>
        protected void OverrideVisibility(AttributeDefinition attributeDefinition, AttributeTypeVisibility newVisibility) => attributeDefinition.AttributeType = attributeDefinition.AttributeType.Mutate(visibility: newVisibility);

        protected void SetCustomGroupOrder(IEnumerable<FormattableString> groupNameOrder) => groupsOrderer.SetCustomGroupOrder(groupNameOrder);

        /// <summary>
        /// Registering with the orderer at the same time gives the mapper its position in the
        /// shared numbering.
        /// </summary>
        private void AddRelatedMapperInfo(PropertyMapperInfo mapperInfo)
        {
            relatedMappers.Add(mapperInfo);
            groupsOrderer.AddMapperInfo(mapperInfo);
        }

        /// <summary>
        /// A group is created and handed to the orderer only on first use, so its position reflects
        /// when it was first needed.
        /// </summary>
        private PropertyGroup GetOrCreateGroup(FormattableString groupName)
        {
            var propertyGroup = LookupGroup(groupName);
            if (propertyGroup == null)
            {
                propertyGroup = new PropertyGroup(groupName);

                propertyGroups.Add(propertyGroup.GroupKey, propertyGroup);
                groupsOrderer.AddGroup(propertyGroup);
            }

            return propertyGroup;
        }

        private PropertyGroup LookupGroup(FormattableString groupName)
        {
            string groupKey = groupName.GetLangConstantOrStringValue();
            propertyGroups.TryGetValue(groupKey, out PropertyGroup propertyGroup);
            return propertyGroup;
        }

        /// <summary>
        /// Mappers and groups share one running counter, so their positions interleave in addition
        /// order. Any change discards the cached lookup.
        /// </summary>
        private class GroupsOrderer : IItemPropertyMapperGroupsOrderer
        {
            private readonly Dictionary<PropertyMapperInfo, int> mapperOrderHelper;

            private readonly Dictionary<PropertyGroup, int> groupOrderHelper;

            /// <summary>
            /// Rebuilt lazily on the first query after any change, so repeated changes cost nothing
            /// until a position is actually needed.
            /// </summary>
            private Lazy<Dictionary<string, int>> addedOrderIndexLookup;

            private IList<FormattableString> preferedGroupsOrder;

            public GroupsOrderer()
            {
                // Calling Invalidate before the dictionaries exist works because the Lazy defers
                // Build until its value is first read.
                Invalidate();
                mapperOrderHelper = new Dictionary<PropertyMapperInfo, int>();
                groupOrderHelper = new Dictionary<PropertyGroup, int>();
                preferedGroupsOrder = new List<FormattableString>();
            }

            public int GetDesiredOrderPosition(FormattableString groupLabel)
            {
                var label = groupLabel.GetLangConstantOrStringValue();

                // A null label, or one not in the lookup, gets int.MaxValue, so it sorts after
                // every known group.
                if (groupLabel != null && addedOrderIndexLookup.Value.TryGetValue(label, out var result))
                {
                    return result;
                }

                return int.MaxValue;
            }
            
            public void AddMapperInfo(PropertyMapperInfo mapperInfo)
            {
                // The position is the number of mappers and groups registered so far, plus one.
                // For example, adding group A, then mapper M, then group B gives 1, 2 and 3.
                mapperOrderHelper.Add(mapperInfo, mapperOrderHelper.Count + groupOrderHelper.Count + 1);
                Invalidate();
            }

            public void AddGroup(PropertyGroup group)
            {
                groupOrderHelper.Add(group, mapperOrderHelper.Count + groupOrderHelper.Count + 1);
                Invalidate();
            }

            public void SetCustomGroupOrder(IEnumerable<FormattableString> groupNameOrder)
            {
                preferedGroupsOrder = groupNameOrder.AsList();
                Invalidate();
            }

            private void Invalidate() => addedOrderIndexLookup = new Lazy<Dictionary<string, int>>(() => Build());

            private Dictionary<string, int> Build()
            {
                // Mapper prefixes and group keys are merged and sorted by position, and Distinct
                // keeps each label at its earliest place. For example, a mapper prefix P at 2 and
                // a group keyed P at 5 yield P once, in the slot of 2.
                var existingGroup = mapperOrderHelper.Select(m => new { Label = m.Key.Prefix.GetLangConstantOrStringValue(), Value = m.Value }).Union(groupOrderHelper.Select(g => new { Label = g.Key.GroupKey, Value = g.Value })).OrderBy(t => t.Value).Select(t => t.Label).Distinct().ToList();

                // Existing labels not named in the preferred order keep their addition order.
                var remainingGroups = existingGroup.Except(preferedGroupsOrder.Select(x => x.GetLangConstantOrStringValue()));

                // Preferred labels come first even if no such group exists, and Union also drops
                // any repeats among them.
                var groupOrder = preferedGroupsOrder.Select(x => x.GetLangConstantOrStringValue()).Union(remainingGroups);

                // Indices start at 0, and Union guarantees distinct keys, so ToDictionary cannot
                // throw. For example, preferred [B] with existing [A, M, B] gives B:0, A:1, M:2.
                return groupOrder.Select((s, index) => new { s, index }).ToDictionary(x => x.s, x => x.index);
            }
        }
    }
}
