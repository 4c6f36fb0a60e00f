/*
 * Base for factories that build the import attribute table for occurrences. Build is sealed and
 * returns whatever the subclass's BuildCustom gives. Subclasses can use two helpers that make
 * lookup attributes for an occurrence's owner and priority. Each helper takes the relation from
 * the property mapper and builds a descriptor from the related name property. It returns an
 * attribute that resolves a cell value against the cached items of that type, read from the item
 * cache each time the options provider is called.
 */
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using System.Collections.Generic;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public abstract class OccurrenceImportAttributesFactoryBase : ImportAttributesFactoryBase<Occurrence>
    {
        private readonly IItemPropertyMapper<Occurrence> propertyMapper;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> descriptorBuilder;
        private readonly IItemCache itemCache;

        protected OccurrenceImportAttributesFactoryBase(IItemPropertyMapper<Occurrence> propertyMapper, IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> descriptorBuilder, IItemCache itemCache)
        {
            this.propertyMapper = propertyMapper;
            this.descriptorBuilder = descriptorBuilder;
            this.itemCache = itemCache;
        }

        protected sealed override IReadOnlyDictionary<string, IImportAttribute> Build()
        {
            return BuildCustom();
        }

        protected abstract IReadOnlyDictionary<string, IImportAttribute> BuildCustom();

        /// <summary>
        /// Builds the owner attribute: cell values are matched against cached OccurrenceOwner items
        /// by Name, and empty values are permitted. idType sets the attribute's string id.
        /// RelatedPropertyId uses the owner-name property's id; any other value uses the owner
        /// relation's id.
        /// </summary>
        protected IImportAttribute GetOwnerImportAttribute(IdType idType)
        {
            var ownerRelation = this.propertyMapper.GetPropertyForRelation(x => x.Owner);

            var ownerNamePropertyDefinition = this.propertyMapper.GetProperty(x => x.Owner.Name);
            var descriptor = this.descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(ownerNamePropertyDefinition);

            return new GenericItemByLookupOptionsImportAttribute<OccurrenceOwner>(
                relationToSet: ownerRelation,
                attributeDescriptor: descriptor,
                stringId: idType == IdType.RelatedPropertyId ? ownerNamePropertyDefinition.StringId : ownerRelation.StringId,
                validOptionsProvider: () => this.itemCache.Items<OccurrenceOwner>(),
                lookupValue: x => x.Name,
                allowEmptyValue: true);
        }

        /// <summary>
        /// Same shape as the owner helper, but it matches cached OccurrencePriority items by their
        /// Priority value, again permitting empty values.
        /// </summary>
        protected IImportAttribute GetPriorityImportAttribute(IdType idType)
        {
            var priorityRelation = this.propertyMapper.GetPropertyForRelation(x => x.Priority);

            var priorityNamePropertyDefinition = this.propertyMapper.GetProperty(x => x.Priority.Priority);
            var descriptor = this.descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(priorityNamePropertyDefinition);

            return new GenericItemByLookupOptionsImportAttribute<OccurrencePriority>(
                relationToSet: priorityRelation,
                attributeDescriptor: descriptor,
                stringId: idType == IdType.RelatedPropertyId ? priorityNamePropertyDefinition.StringId : priorityRelation.StringId,
                validOptionsProvider: () => this.itemCache.Items<OccurrencePriority>(),
                lookupValue: x => x.Priority,
                allowEmptyValue: true);
        }

        /// <summary>
        /// Picks which string id the helpers give the attribute: the relation's own id or the
        /// related property's id.
        /// </summary>
        protected enum IdType
        {
            RelationId = 0,
            RelatedPropertyId = 1
        }
    }
}
