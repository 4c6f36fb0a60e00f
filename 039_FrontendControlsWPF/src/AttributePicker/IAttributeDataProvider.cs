/*
 * Declares how the attribute picker gets and updates attributes. It can get the full set as groups
 * or as a flat list, as well as the used, default and custom attributes, a defaults manager and a
 * filter that decides which descriptors count as available. IReadOnlyRuleProvider decides for each
 * attribute definition whether to force read-only, force editable, or keep the definition's own
 * value.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.AttributePicker
{
    public enum IsReadOnlyOverride
    {
        /// <summary>
        /// UseAttributeDefinitionValue leaves the read-only decision to the attribute definition
        /// itself.
        /// </summary>
        Yes, No, UseAttributeDefinitionValue
    }

    public interface IReadOnlyRuleProvider
    {
        IsReadOnlyOverride IsReadOnly(IAttributeDefinition attributeDefinition);
    }

    public interface IAttributeDataProvider
    {
        IItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }

        AttributePickerConfiguration Configuration { get; }

        bool SupportsDefaultOperations();

        IDefaultAttributesManager GetDefaultsManager();

        IEnumerable<IIncludedAttribute> GetUsedAttributes();

        IEnumerable<IAttributeGroup> GetAllAvailableAttributesAsHierarchy();

        IEnumerable<IAttribute> GetAllAvailableAttributesAsFlatList();

        IEnumerable<IIncludedAttribute> GetDefaultAttributes();

        IEnumerable<IAttribute> GetCustomAttributes();

        void SetUsedAttributes(IEnumerable<IIncludedAttribute> attributes);

        void RegisterDefaultsManager(IDefaultAttributesManager newDefaultAttributesManager);

        void RegisterCustomUnusedAttributes(IEnumerable<IAttribute> attributesToAdd, ClearExisting clearExisting);

        void UnRegisterCustomUnusedAttribute(IEnumerable<IAttribute> attributesToRemove);

        IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unusedAttributes);

        IEnumerable<AttributeDefinition> GetCustomAttributeDefinitions(IEnumerable<AttributeDefinition> defsToTest); 

        void RegisterIsAvailableAttributeFilter(Func<IAttributeDescriptor, bool> isAvailableFilter);
    }

    /// <summary>
    /// Tells RegisterCustomUnusedAttributes whether earlier registrations are dropped first.
    /// </summary>
    public enum ClearExisting { Yes, No }
}
