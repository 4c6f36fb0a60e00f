/*
 * Builds the grouped, ordered tree of attribute descriptors offered for an item's property mapper,
 * plus a flat lookup of the same descriptors by id. One run of GetAvailableAttributes turns
 * property groups and related mappers (recursively) into group descriptors. Related-mapper groups
 * are compacted and split into primary attributes plus a More group. Groups are then wrapped by
 * shared group label, merged by equal label and sorted by desired position, and leaf groups move
 * secondary attributes into a More subgroup. Each descriptor created is also recorded by StringId,
 * and the flat-list and lookup methods run a build first if none has run yet.
 */
namespace Infrastructure.ORM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.AvailabilityRules;
    using Infrastructure.ORM.Property;
    using Infrastructure.ORM.Property.Mapper;

    using Languages;

    public class AvailableAttributeHierarchyBuilder : IAvailableAttributeHierarchyBuilder
    {
        private readonly IItemPropertyMapper propertyMapper;

        private readonly IHierarchyAvailabilityRuleProvider ruleProvider;

        protected AvailableAttributeHierarchyBuilder(IItemPropertyMapper propertyMapper, IHierarchyAvailabilityRuleProvider ruleProvider)
        {
            this.propertyMapper = propertyMapper;

            // A null rule provider falls back to the default rules, so the Create factories may
            // omit it.
            this.ruleProvider = ruleProvider ?? new DefaultHierarchyAvailabilityRulesProvider();
        }

        public static IAvailableAttributeHierarchyBuilder Create(IItemPropertyMapper mapper, IHierarchyAvailabilityRuleProvider ruleProvider = null)
        {
            return new AvailableAttributeHierarchyBuilder(mapper, ruleProvider);
        }

        /// <summary>
        /// Returns the typed subclass, which adds only constructors to the untyped builder.
        /// </summary>
        public static IAvailableAttributeHierarchyBuilder<TEntityType> Create<TEntityType>(IItemPropertyMapper<TEntityType> mapper, IHierarchyAvailabilityRuleProvider ruleProvider = null)
            where TEntityType: DbParametricItem
        {
            return new AvailableAttributeHierarchyBuilder<TEntityType>(mapper, ruleProvider);
        }

        /// <summary>
        /// Set after a build has filled attributeDescriptors, so flat-list and lookup calls reuse
        /// that content until GetAvailableAttributes runs again.
        /// </summary>
        private bool attributeDescriptorsBuilt;
        /// <summary>
        /// Every descriptor made during a build, keyed by StringId with case-sensitive ordinal
        /// comparison; a second descriptor with an equal StringId makes Add throw.
        /// </summary>
        private readonly Dictionary<string, IAttributeDescriptor> attributeDescriptors = new Dictionary<string, IAttributeDescriptor>(StringComparer.Ordinal);

        public IEnumerable<IGroupDescriptor> GetAvailableAttributes()
        {
            // Cleared first because a rebuild creates every descriptor again, and re-adding the
            // same StringIds would make Add throw.
            attributeDescriptors.Clear();
            var res = CreateEntityDescriptorGroups(propertyMapper.RelatedPropertiesMappers, propertyMapper.PropertyGroups, propertyMapper.AttributeAndGroupsOrderer);
            attributeDescriptorsBuilt = true;
            // Secondary attributes are moved last, after merging and ordering, so their More
            // subgroups attach to the final leaf groups.
            return AddSecondaryAttributesToMoreGroup(res);
        }

        public IEnumerable<IAttributeDescriptor> GetAvailableAttributesAsFlatList()
        {
            EnsureAttributeDescriptorsBuilt();
            return attributeDescriptors.Values.ToList();
        }

        public IAttributeDescriptor GetAttributeDescriptor(string id)
        {
            EnsureAttributeDescriptorsBuilt();
            // Throws KeyNotFoundException when no descriptor has that id.
            return attributeDescriptors[id];
        }

        private bool ShouldCreateDescriptorFor(AttributeDefinition attributeDefinition)
        {
            // Hidden attributes are excluded before the rule provider is consulted.
            if (attributeDefinition.AttributeType.DataType == AttributeDataType.Hidden)
            {
                return false;
            }

            return this.ruleProvider.IsLegal(attributeDefinition);
        }

        private void EnsureAttributeDescriptorsBuilt()
        {
            if (attributeDescriptorsBuilt)
            {
                return;
            }

            this.GetAvailableAttributes();
        }

        /// <summary>
        /// Keeps attributes that pass ShouldCreateDescriptorFor and records each descriptor in the
        /// shared dictionary as well as the returned list; a null groupName uses each attribute's
        /// own AttributeGroup.
        /// </summary>
        private IEnumerable<AttributeDescriptor> CreateDescriptorsForAttributes(IEnumerable<AttributeDefinition> attributes, string groupName = null, string labelPrefix = null, string parentContext = null, string labelHelpTextPrefix = null, bool includeLabelPrefix = true)
        {
            List<AttributeDescriptor> result = new List<AttributeDescriptor>();
            foreach (AttributeDefinition attributeDefinition in attributes.Where(ShouldCreateDescriptorFor))
            {
                var descriptor = new AttributeDescriptor(
                    attributeDefinition,
                    propertyMapper.TargetType, 
                    groupName ?? attributeDefinition.AttributeGroup, 
                    attributeDefinition.Label, 
                    attributeDefinition.LongLabel,
                    labelPrefix, 
                    includeLabelPrefix, 
                    parentContext:parentContext, 
                    labelHelpTextPrefix: labelHelpTextPrefix);

                result.Add(descriptor);
                this.attributeDescriptors.Add(descriptor.StringId, descriptor);
            }
            return result;
        }

        /// <summary>
        /// Recurses through CreateDescriptorForMapperInfo, so every nested mapper level gets the
        /// same compaction, extraction, wrapping, merging and ordering steps.
        /// </summary>
        private List<GroupDescriptor> CreateEntityDescriptorGroups(IEnumerable<IPropertyMapperInfo> mappers, IEnumerable<IPropertyGroup> propertyGroups, IItemPropertyMapperGroupsOrderer attributeAndGroupsOrderer)
        {
            var result = new List<GroupDescriptor>();
            foreach (var group in propertyGroups)
            {
                result.Add(CreateDescriptorForPropertyGroup(group, attributeAndGroupsOrderer));
            }

            foreach (var mapper in mappers)
            {
                var info = CreateDescriptorForMapperInfo(mapper, attributeAndGroupsOrderer);

                // Compaction must run before extraction: once extraction wraps the children in a
                // More group, the single remaining child has subgroups of its own and can no
                // longer be compacted.
                info = CompactSingleChildGroupIfPossible(info);
                info = ExtractPrimaryAttributesAndAddMoreGroup(info);
                result.Add(info);
            }

            var groups = GroupDescriptorsByGroupLabel(result);
            groups = MergeGroupsWithSameLabel(groups);
            // Only this level is sorted here; the nested levels were sorted when their own
            // recursive call returned.
            return groups.OrderBy(g => g.DesiredPosition).ToList();
        }

        private IEnumerable<GroupDescriptor> GroupDescriptorsByGroupLabel(IEnumerable<GroupDescriptor> groups)
        {
            return groups
                        .GroupBy(g => g.GroupLabel)
                        .SelectMany(ag =>
                            {
                                // Groups sharing a non-empty GroupLabel become children of one new
                                // group labelled with it, positioned at their lowest position; for
                                // example labels X at positions 5, 2 and 9 give one X group at 2.
                                // Groups with an empty or null GroupLabel pass through unchanged.
                                if (!ag.Key.IsNullOrEmpty())
                                {
                                    return new List<GroupDescriptor>
                                               {
                                                   new GroupDescriptor(ag, ag.Key, string.Empty)
                                                       {
                                                           DesiredPosition
                                                               =
                                                               ag.Min(
                                                                   g
                                                                   =>
                                                                   g.DesiredPosition)
                                                       }
                                               };
                                }

                                return ag.ToList();
                            })
                        .OrderBy(
                            g
                            =>
                            g.DesiredPosition)
                        .ToList();
        }

        private IEnumerable<GroupDescriptor> MergeGroupsWithSameLabel(IEnumerable<GroupDescriptor> groups)
        {
            return groups
                .GroupBy(g => g.Label)
                .Select(
                    grouping =>
                        {
                            // Several groups with one Label become a single group holding all
                            // their attributes, with their subgroups merged by the same rule
                            // recursively, at the lowest position and with an empty GroupLabel.
                            if (grouping.Count() > 1)
                            {
                                return new GroupDescriptor(
                                    grouping.SelectMany(g => g.AttributeDescriptors),
                                    MergeGroupsWithSameLabel(grouping.SelectMany(g => g.SubGroups).Cast<GroupDescriptor>()),
                                    grouping.Key, string.Empty)
                                           {
                                               DesiredPosition =
                                                   grouping.Min(
                                                       g => g.DesiredPosition)
                                           };
                            }

                            return grouping.FirstOrDefault();
                        }).ToList();
        }

        private GroupDescriptor CompactSingleChildGroupIfPossible(GroupDescriptor source)
        {
            // When OnlyOrDefault yields a GroupDescriptor with no subgroups that allows
            // compaction, the wrapper level is dropped. Its attributes take the parent's label,
            // group label and position, and CanCompactGroup is cleared so that group is not
            // flattened again.
            if (source.SubGroups.AsList().OnlyOrDefault() is GroupDescriptor desc 
                && desc.SubGroups.IsNullOrEmpty()
                && desc.CanCompactGroup)
            {
                return new GroupDescriptor(desc.AttributeDescriptors, source.Label, source.GroupLabel) { CanCompactGroup = false, DesiredPosition = source.DesiredPosition };
            }

            return source;
        }

        private GroupDescriptor ExtractPrimaryAttributesAndAddMoreGroup(GroupDescriptor sourceGroup)
        {
            // Only direct subgroups are searched for Primary attributes; with none found the group
            // is returned as it is.
            var primaryGroups = sourceGroup.SubGroups.Where(g => g.AttributeDescriptors.Any(d => d.Attribute.AttributeType.Visibility == AttributeTypeVisibility.Primary)).AsList();
            if (!primaryGroups.Any())
            {
                return sourceGroup;
            }

            var primaryRootAttributes = new List<IAttributeDescriptor>();
            var newSubGroups = new List<GroupDescriptor>();
            foreach (var child in sourceGroup.SubGroups.Cast<GroupDescriptor>())
            {
                var newChild = child;

                // For example, subgroups A{p1, s1} and B{s2} with primary p1 give a root holding
                // p1 and a More group containing A{s1} and B{s2}.
                if (primaryGroups.Contains(child))
                {
                    //Move all primary attributes to the parent, and group everything else lower
                    var primaryAttributesForCurrentChild = child.AttributeDescriptors.Where(d => d.Attribute.AttributeType.Visibility == AttributeTypeVisibility.Primary).AsList();
                    primaryRootAttributes.AddRange(primaryAttributesForCurrentChild);
                    newChild = new GroupDescriptor(child.AttributeDescriptors.Except(primaryAttributesForCurrentChild), child.SubGroups, child.Label, child.GroupLabel) 
                                   {
                                       DesiredPosition = child.DesiredPosition
                                   };
                }

                newSubGroups.Add(newChild);
            }

            // Every subgroup, including those without primaries, is placed under the single More
            // group.
            var moreGroup = new GroupDescriptor(newSubGroups, Language.GetLang("LANG_MORE"), string.Empty);
            
            return new GroupDescriptor(primaryRootAttributes, new[] { moreGroup }, sourceGroup.Label, sourceGroup.GroupLabel)
                       {
                           DesiredPosition = sourceGroup.DesiredPosition,
                           CanCompactGroup = false
                       };
        }

        private GroupDescriptor CreateDescriptorForMapperInfo(IPropertyMapperInfo relatedMapper, IItemPropertyMapperGroupsOrderer attributeAndGroupsOrderer)
        {
            // Nested related mappers are limited to Primary or Visible ones, while the top-level
            // call takes RelatedPropertiesMappers as they are; the nested build uses the nested
            // mapper's own orderer.
            var relatedMappersNoneRecursive = relatedMapper.Mapper.RelatedPropertiesMappersNoneReqursive.Where(m => m.Visibility == PropertyMapperInfoVisibility.Primary || m.Visibility == PropertyMapperInfoVisibility.Visible);
            // The group is labelled by the mapper's Prefix and carries its AttributeGroup as
            // GroupLabel. Its position is the lower of the parent orderer's positions for both,
            // for example 3 for the prefix and 7 for the group give 3.
            return new GroupDescriptor(
                CreateEntityDescriptorGroups(relatedMappersNoneRecursive, relatedMapper.Mapper.PropertyGroups, relatedMapper.Mapper.AttributeAndGroupsOrderer).ToList(),
                relatedMapper.Prefix,
                relatedMapper.AttributeGroup)
                       {
                           DesiredPosition =
                               Math.Min(attributeAndGroupsOrderer.GetDesiredOrderPosition(relatedMapper.Prefix),
                                        attributeAndGroupsOrderer.GetDesiredOrderPosition(relatedMapper.AttributeGroup))
                       };
        }

        private GroupDescriptor CreateDescriptorForPropertyGroup(IPropertyGroup propertyGroup, IItemPropertyMapperGroupsOrderer attributeAndGroupsOrderer)
        {
            GroupDescriptor result;
            // If any attribute belongs to a different AttributeGroup than the property group's
            // name, the attributes are split into one subgroup per AttributeGroup; for example
            // "General" holding attributes of General and Size yields subgroups General and Size.
            if (propertyGroup.Attributes.Any(a => a.AttributeGroup != propertyGroup.GroupName))
            {
                result = new GroupDescriptor(propertyGroup.Attributes
                    .GroupBy(attr => attr.AttributeGroup)
                    .Select(attributeGroup => new GroupDescriptor(
                        CreateDescriptorsForAttributes(attributeGroup, attributeGroup.Key), 
                        attributeGroup.Key, string.Empty)), 
                    propertyGroup.GroupName, 
                    string.Empty);
            }
            else
            {
                result = new GroupDescriptor(
                    CreateDescriptorsForAttributes(propertyGroup.Attributes, propertyGroup.GroupName), 
                    propertyGroup.GroupName, 
                    string.Empty);
            }
            // The position is looked up by GroupNameFormat, not by GroupName.
            result.DesiredPosition = attributeAndGroupsOrderer.GetDesiredOrderPosition(propertyGroup.GroupNameFormat);
            return result;
        }

        private IEnumerable<GroupDescriptor> AddSecondaryAttributesToMoreGroup(IEnumerable<GroupDescriptor> groups)
        {
            foreach (var child in groups)
            {
                // Groups with subgroups are cloned with their own attributes kept in place, and
                // the move is applied to their subgroups recursively.
                if (child.SubGroups.Any())
                {
                    var childClone = new GroupDescriptor(child.AttributeDescriptors, AddSecondaryAttributesToMoreGroup(child.SubGroups.Cast<GroupDescriptor>()), child.Label, child.GroupLabel)
                                         {
                                             DesiredPosition = child.DesiredPosition
                                         };
                    yield return childClone;
                }
                else if (child.AttributeDescriptors.Any(d => d.Attribute.AttributeType.Visibility == AttributeTypeVisibility.Secondary))
                {
                    // In a leaf group the Secondary attributes go into a new More subgroup and the
                    // rest stay directly on the clone.
                    var secondaries = child.AttributeDescriptors.Where(d => d.Attribute.AttributeType.Visibility == AttributeTypeVisibility.Secondary);
                    var subGroup = new GroupDescriptor(secondaries, Language.GetLang("LANG_MORE"), string.Empty);
                    var childClone = new GroupDescriptor(child.AttributeDescriptors.Except(secondaries), new[] { subGroup }, child.Label, child.GroupLabel) { DesiredPosition = child.DesiredPosition };
                    yield return childClone;
                }
                else
                {
                    yield return child;
                }
            }
        }
    }
}
