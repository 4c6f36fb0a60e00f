/*
 * Lists the filter conditions available for one attribute of an entity. The id is resolved through
 * the entity's property mapper, and unsupported attributes are screened out. Standard conditions
 * from the factory are merged with custom conditions from the entity's group provider. Each result
 * is wrapped in a descriptor that exposes the attribute's id, label, type and choices along with
 * the condition.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Domain.CompositeAttributes;
using Domain.Services.FilterConditions.Providers;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Domain.Services.FilterConditions
{
    public class FilterConditionProvider<TEntity> : IFilterConditionProvider<TEntity>
        where TEntity : DbParametricItem, new()
    {
        private readonly IItemPropertyMapper propertyMapper;
        private readonly IFilterConditionFactory filterFactory;
        private readonly IFilterGroupProvider customFilterGroupProvider;

        public FilterConditionProvider(IItemPropertyMapper<TEntity> propertyMapper, IFilterConditionFactory filterFactory, IFilterGroupProvider<TEntity> customFilterGroupProvider)
        {
            this.propertyMapper = propertyMapper;
            this.filterFactory = filterFactory;
            this.customFilterGroupProvider = customFilterGroupProvider;
        }

        public IEnumerable<IFilterAttributeTypeDescriptor> GetApplicableFilters(string stringId)
        {
            AttributeDefinition attributeDef;

            // An id the mapper does not know, or an unsupported attribute, yields an empty
            // sequence rather than an exception.
            if (!this.propertyMapper.TryGetPropertyRecursiveById(stringId, out attributeDef) || !IsSupportedAttribute(attributeDef))
            {
                return Enumerable.Empty<IFilterAttributeTypeDescriptor>();
            }

	        var customFilterConditions = this.customFilterGroupProvider.GetFilterConditionsFor(attributeDef);

	        // Standard conditions are built for the group provider's entity type, then merged with
	        // the custom ones through Union.
	        var standardFilterConditions = this.filterFactory.CreateFor(attributeDef, this.customFilterGroupProvider.EntityType).Union(customFilterConditions);
	        
	        // Scalar relations drop the standard conditions, so only custom conditions are offered
	        // for them; with none registered the result is empty.
	        if (attributeDef.AttributeType.StorageType.Equals(AttributeStorageType.Scalar) && attributeDef.AttributeType.DataType.Equals(AttributeDataType.Relation))
			{
				standardFilterConditions = customFilterConditions;
            }

	        // The result is materialized, so each descriptor is created once per call.
	        return standardFilterConditions.Select(filterCondition => new FilterAttributeTypeDescriptor(attributeDef, filterCondition)).ToList();
        }

		/// <summary>
		/// Supported means not a File attribute, mapped to exactly one database attribute, and not
		/// composite.
		/// </summary>
		private static bool IsSupportedAttribute(IAttributeDefinition definition)
        {
            return definition != null && definition.AttributeType.DataType != AttributeDataType.File
                && definition.ToDbAttributes().Count() == 1 && !definition.IsComposite();
		}

        /// <summary>
        /// Read-only pairing of an attribute and one of its conditions. Id, label and type come
        /// from the definition, and PossibleValues is read live from the condition.
        /// </summary>
        [DebuggerDisplay("FilterAttributeTypeDescriptor: {StringId}, Label: {Label}")]
        private sealed class FilterAttributeTypeDescriptor : IFilterAttributeTypeDescriptor
        {
            public FilterAttributeTypeDescriptor(AttributeDefinition definition, IFilterCondition filterCondition)
            {
                this.Definition = definition;
                this.DisplayableProperty = definition.AsDisplayableAttributeDefinition();
                this.FilterCondition = filterCondition;
            }

            public IAttributeDefinition Definition { get; }

            public IDisplayablePropertyDefinition DisplayableProperty { get; }

            public IFilterCondition FilterCondition { get; }

            public string StringId => this.Definition.StringId;

            public string Label => this.Definition.Label;

            public AttributeType Type => this.Definition.AttributeType;

            public IEnumerable<IFilterValue> PossibleValues => this.FilterCondition.PossibleValues;

            /// <summary>
            /// An empty-value choice is offered only when the attribute allows null.
            /// </summary>
            public bool SupportEmptyValue => Definition.AllowNull();
        }
    }
}
