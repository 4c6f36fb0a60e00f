/*
 * Supplies an attribute picker with its attributes: available ones come from the hierarchy
 * builder, either as labelled groups or as a flat list, together with custom attributes registered
 * at runtime, plus the used and default attributes. Each builder descriptor is turned into an
 * attribute by the factory, which is given its default from the current defaults manager and a
 * read-only flag from the rule provider. Nothing is cached. Each read builds new attributes from
 * whatever filter and defaults manager are registered at that moment, so register those before
 * reading. The availability filter applies only to the hierarchy, not to the flat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.AttributePicker
{
    public class AttributeDescriptorDataProvider : IAttributeDataProvider
    {
        private readonly IReadOnlyRuleProvider readOnlyRuleProvider;
        private readonly IAttributeFactory attributeFactory;
        private readonly IAvailableAttributeHierarchyBuilder availableAttributeBuilder;
        /// <summary>
        /// The same list instance for the provider's whole life: SetUsedAttributes refills it and
        /// GetUsedAttributes hands it out directly.
        /// </summary>
        private readonly List<IIncludedAttribute> usedAttributes;
        /// <summary>
        /// Custom attributes added to both the hierarchy and the flat list; registration skips
        /// incoming ids that TechnicalEquals an id already held.
        /// </summary>
        private readonly List<IAttribute> customUnusedAttributes;
        /// <summary>
        /// Rebuilt from scratch on every GetAllAvailableAttributesAsHierarchy call.
        /// </summary>
        private List<IAttributeGroup> unusedGroups;
        private IDefaultAttributesManager defaultAttributesManager;
        private Func<IAttributeDescriptor, bool> availableAttributeFilter;

        public AttributeDescriptorDataProvider(IAvailableAttributeHierarchyBuilder builder, IReadOnlyRuleProvider readOnlyRuleProvider, IAttributeFactory attributeFactory, AttributePickerConfiguration configuration)
        {
            this.Configuration = configuration;
            builder.ThrowIfNull(nameof(builder));
            this.customUnusedAttributes = new List<IAttribute>();
            this.usedAttributes = new List<IIncludedAttribute>();
            this.readOnlyRuleProvider = readOnlyRuleProvider;
            this.attributeFactory = attributeFactory;
            this.availableAttributeBuilder = builder;
            // By default every descriptor counts as available.
            this.availableAttributeFilter = (IAttributeDescriptor descriptor) => true;
            // With the empty manager, SupportsDefaultOperations is false and GetDefaultsManager
            // throws until RegisterDefaultsManager is called.
            this.defaultAttributesManager = new EmptyDefaultAttributesManager();
        }

        public AttributePickerConfiguration Configuration { get; }

        /// <summary>
        /// Null unless the factory implements IContextAwareAttributeFactory.
        /// </summary>
        public IItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder
        {
            get
            {
                var contextAwareAttributeFactory = this.attributeFactory as IContextAwareAttributeFactory;
                if (contextAwareAttributeFactory != null)
                {
                    return contextAwareAttributeFactory.DescriptorBuilder;
                }

                return null;
            }
        }

        /// <summary>
        /// Relies on DescriptorBuilder being non-null; a definition counts as custom when the
        /// builder has no descriptor for it.
        /// </summary>
        public IEnumerable<AttributeDefinition> GetCustomAttributeDefinitions(IEnumerable<AttributeDefinition> defsToTest)
        {
            var customAttributeDefinitions = new List<AttributeDefinition>();

            foreach (var attributeDefinition in defsToTest)
            {
                var attributeDescriptorForAttributeDefinition = this.DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);
                if (attributeDescriptorForAttributeDefinition == null)
                {
                    customAttributeDefinitions.Add(attributeDefinition);
                }
            }

            return customAttributeDefinitions.AsReadOnly();
        }

        /// <summary>
        /// A null filter is ignored and the previous filter stays.
        /// </summary>
        public void RegisterIsAvailableAttributeFilter(Func<IAttributeDescriptor, bool> isAvailableFilter)
        {
            if (isAvailableFilter != null)
            {
                this.availableAttributeFilter = isAvailableFilter;
            }
        }

        /// <summary>
        /// Compares the exact runtime type, so only an EmptyDefaultAttributesManager instance
        /// itself counts as unsupported.
        /// </summary>
        public bool SupportsDefaultOperations()
        {
            return this.defaultAttributesManager.GetType() != typeof(EmptyDefaultAttributesManager);
        }

        public void RegisterDefaultsManager(IDefaultAttributesManager newDefaultAttributesManager)
        {
            this.defaultAttributesManager = newDefaultAttributesManager;
        }

        public void RegisterCustomUnusedAttributes(IEnumerable<IAttribute> attributesToAdd, ClearExisting clearExisting)
        {
            // With ClearExisting.Yes, duplicate checking below runs against an empty list.
            if (clearExisting == ClearExisting.Yes)
            {
                this.customUnusedAttributes.Clear();
            }

            // A lazy query over the live list, evaluated again for each incoming attribute.
            var existingStringIds = this.customUnusedAttributes.Select(cua => cua.StringId);

            var distinctAttributesToAdd = attributesToAdd
                .Where(ua => !existingStringIds.Any(esi => esi.TechnicalEquals(ua.StringId)));

            this.customUnusedAttributes.AddRangeUnique(distinctAttributesToAdd);
        }

        public void UnRegisterCustomUnusedAttribute(IEnumerable<IAttribute> attributesToRemove)
        {
            // ToList collects the matches first, because removing from the list while the query
            // still enumerates it would throw.
            var toRemoves = this.customUnusedAttributes
                .Where(cua => attributesToRemove.Select(ua => ua.StringId).Any(id => id.TechnicalEquals(cua.StringId)))
                .ToList();

            foreach (var toRemove in toRemoves)
            {
                this.customUnusedAttributes.Remove(toRemove);
            }
        }

        public IEnumerable<IAttribute> GetCustomAttributes()
        {
            // Returns a copy, so callers cannot change the registered set through it.
            return this.customUnusedAttributes.ToList();
        }

        public IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unusedAttributes)
        {
            return this.attributeFactory.CreateFrom(unusedAttributes);
        }

        public IDefaultAttributesManager GetDefaultsManager()
        {
            if (this.SupportsDefaultOperations() == false)
            {
                throw new InvalidOperationException("Cannot return the standard DefaultAttributesManager");
            }

            return this.defaultAttributesManager;
        }

        public IEnumerable<IIncludedAttribute> GetUsedAttributes()
        {
            return this.usedAttributes;
        }

        /// <summary>
        /// Builder groups come first, filtered and converted recursively. Then custom attributes
        /// are appended as one top-level group per GroupName with no subgroups. For example,
        /// customs in groups X, X and Y add a group X with two attributes and a group Y with one,
        /// even if a builder group has the same label. The availability filter is not applied to
        /// custom attributes.
        /// </summary>
        public IEnumerable<IAttributeGroup> GetAllAvailableAttributesAsHierarchy()
        {
            var availableAttributesAsHierarchy = this.availableAttributeBuilder.GetAvailableAttributes().ToList();

            this.unusedGroups = this.TranslateGroupDescriptorsToUnusedAttributeGroups(availableAttributesAsHierarchy).ToList();

            foreach (var customGroup in this.customUnusedAttributes.GroupBy(ca => ca.GroupName))
            {
                this.unusedGroups.Add(new AttributeGroup(customGroup.ToList(), Enumerable.Empty<IAttributeGroup>(), customGroup.Key));
            }

            return this.unusedGroups;
        }

        public IEnumerable<IIncludedAttribute> GetDefaultAttributes()
        {
            // The sorted defaults are passed to the factory together with the matching attributes.
            var defaultAttributes = this.defaultAttributesManager.DefaultsCollection.GetSortedValues().ToList();
            var defaultIds = defaultAttributes.Select(def => def.StringId).ToList();

            // Contains on a List of strings is ordinal and case-sensitive, and the kept attributes
            // stay in flat-list order.
            var defaultAttributeAsUnusedAttributes = this.GetAllAvailableAttributesAsFlatList()
                .Where(unusedAttribute => defaultIds.Contains(unusedAttribute.StringId)).ToList();

            return this.attributeFactory.CreateFrom(defaultAttributeAsUnusedAttributes, defaultAttributes);
        }

        public IEnumerable<IAttribute> GetAllAvailableAttributesAsFlatList()
        {
            // Keys are upper-cased and compared ignoring case, so ToDictionary throws if two
            // builder descriptors share an id that differs at most in case.
            var result = this.availableAttributeBuilder.GetAvailableAttributesAsFlatList()
                .Select(this.CreateUnusedAttributeFromAttributeDescriptor).ToDictionary(a => a.StringId.ToUpperInvariant(), a => a, StringComparer.OrdinalIgnoreCase);

            // Builder attributes win: for example, builder "Weight" with customs "WEIGHT" and
            // "Color" yields Weight (from the builder) and Color.
            var notDuplicated =
                this.customUnusedAttributes.Where(a => result.ContainsKey(a.StringId.ToUpperInvariant()) == false)
                    .ToDictionary(a => a.StringId, a => a);

            result.AddRangeUnique(notDuplicated);

            return result.Values;
        }

        public void SetUsedAttributes(IEnumerable<IIncludedAttribute> attributes)
        {
            // The list is cleared before adding, so the argument must not be a lazy view over this
            // same list, or nothing would be added.
            this.usedAttributes.Clear();
            this.usedAttributes.AddRange(attributes);
        }

        /// <summary>
        /// Runs once per descriptor on every read, using the defaults manager and rule provider as
        /// they are at that moment.
        /// </summary>
        private IAttribute CreateUnusedAttributeFromAttributeDescriptor(IAttributeDescriptor attributeDescriptor)
        {
            var defaultAttribute = this.defaultAttributesManager.DefaultsCollection.GetByIdOrDefault(attributeDescriptor.StringId);
            var isReadOnlyOverride = this.readOnlyRuleProvider.IsReadOnly(attributeDescriptor.Attribute);

            return this.attributeFactory.CreateFrom(attributeDescriptor, defaultAttribute, isReadOnlyOverride);
        }

        /// <summary>
        /// Recurses through subgroups. The filter removes attributes at every level, but every
        /// group is kept with its label, even when all of its attributes are filtered out.
        /// </summary>
        private IEnumerable<IAttributeGroup> TranslateGroupDescriptorsToUnusedAttributeGroups(IEnumerable<IGroupDescriptor> groupDescriptors)
        {
            var result = new List<IAttributeGroup>();
            foreach (var attributeGroup in groupDescriptors)
            {
                var unusedAttributes = new List<IAttribute>();
                var unusedSubGroups = new List<IAttributeGroup>();

                unusedAttributes.AddRange(attributeGroup.AttributeDescriptors.Where(this.availableAttributeFilter)
                    .Select(descriptor => this.CreateUnusedAttributeFromAttributeDescriptor(descriptor))
                    .ToList());

                unusedSubGroups.AddRange(this.TranslateGroupDescriptorsToUnusedAttributeGroups(attributeGroup.SubGroups));

                result.Add(new AttributeGroup(unusedAttributes, unusedSubGroups, attributeGroup.Label));
            }

            return result;
        }
    }
}
