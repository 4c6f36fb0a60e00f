/*
 * Gathers what syncing needs about configuration attributes: an id translator, descriptor lookup
 * by string id, an optional import attribute for a definition wrapped in Maybe, the runtime
 * attribute descriptors, and builders for the attribute hierarchy and for descriptors. The generic
 * variant adds no members; it only ties a manager to one item type, so each item type can be bound
 * to its own manager.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.Syntax;
using System.Collections.Generic;

namespace Integration.Concepts.Syncing
{
    public interface IConfigurationAttributeDefinitionManager 
    {
        IConfigAttributeIdTranslator AttributeIdTranslator { get; }
        IAttributeDescriptor GetAttributeDescriptorForId(string stringId);

        Maybe<Import.IImportAttribute> GetImportAttribute(IAttributeDefinition forDefinition);

        IEnumerable<IAttributeDescriptor> GetRuntimeAttributes();

        IAvailableAttributeHierarchyBuilder AvailableAttributeHierarchyBuilder { get; }
        ItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }
    }

    /// <summary>
    /// The attribute manager for one item type, as the modules bind it.
    /// </summary>
    public interface IConfigurationAttributeDefinitionManager<TItem> : IConfigurationAttributeDefinitionManager
    {
    }
}
