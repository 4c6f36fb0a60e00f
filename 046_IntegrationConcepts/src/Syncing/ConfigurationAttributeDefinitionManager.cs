/*
 * Supplies the attribute metadata used to configure a sync for one item type. This covers
 * definitions read from the item's property mapper and its related mappers, descriptors looked up
 * by string id, and import attributes from the given factory. Two date attributes, whose values
 * the database computes when the sync runs, are appended to the full definition list and serve as
 * a fallback in descriptor lookup. The id translator is stored as given and is not used inside
 * this class.
 */
namespace Integration.Concepts.Syncing
{
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;

    using Integration.Concepts.Import;

    /// <summary>
    /// Gives the database attributes that can be mapped, plus two built-in attributes computed when
    /// the sync runs. It is also the item type's attribute manager that the IFC configuration
    /// containers take (IItemPropertyMapperAttributeManager).
    /// </summary>
    public abstract class ConfigurationAttributeDefinitionManager<TItem> : IConfigurationAttributeDefinitionManager<TItem>, IItemPropertyMapperAttributeManager<TItem> where TItem : DbParametricItem, new()
    {
        private readonly IItemPropertyMapper<TItem> propertyMapper;

        private readonly IImportAttributeFactory<TItem> importAttributeProvider;

        protected ConfigurationAttributeDefinitionManager(IConfigAttributeIdTranslator attributeTranslator, IItemPropertyMapper<TItem> propertyMapper, IImportAttributeFactory<TItem> importAttributeProvider)
        {
            this.propertyMapper = propertyMapper;
            this.importAttributeProvider = importAttributeProvider;
            // Both builders are created once here from the same mapper and exposed as properties;
            // the hierarchy builder gets null as its second argument.
            this.AvailableAttributeHierarchyBuilder = Infrastructure.ORM.AvailableAttributeHierarchyBuilder.Create(propertyMapper, null);
            this.DescriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);
            this.AttributeIdTranslator = attributeTranslator;
        }

        public IConfigAttributeIdTranslator AttributeIdTranslator { get; }

        public IAvailableAttributeHierarchyBuilder AvailableAttributeHierarchyBuilder { get; }

        public ItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }

        public IAttributeDescriptor GetAttributeDescriptorForId(string stringId)
        {
            // A new descriptor builder is created on each call instead of reusing
            // DescriptorBuilder. The mapper's descriptor is tried first; a runtime attribute with
            // the same StringId is used only when the mapper has none, and otherwise the result is
            // null.
            var builder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);

            var descriptor = builder.GetAttributeDescriptorByStringId(stringId);

            return descriptor ?? GetRuntimeAttributes().FirstOrDefault(d => d.StringId == stringId);
        }

        public Maybe<IImportAttribute> GetImportAttribute(IAttributeDefinition forDefinition)
        {
            // A definition of any other type gets Nothing without the import factory being asked.
            if (!(forDefinition is AttributeDefinition definition))
                return Maybe<IImportAttribute>.Nothing;

            return Maybe.AThingOrNull(importAttributeProvider.Get(definition));
        }

        public IEnumerable<IAttributeDescriptor> GetRuntimeAttributes()
        {
            // Each call builds fresh runtime definitions and wraps each one in a
            // DbItemAttributeDescriptorProxy. ToList makes the result a finished list rather than
            // a lazy sequence.
            return GetRuntimeAttributeDefinitions().Select(definition => new DbItemAttributeDescriptorProxy(definition)).ToList<IAttributeDescriptor>();
        }

        /// <summary>
        /// The labelled attributes of the item and of its related items (each related mapper gives
        /// its attributes in its relation's group), then the two values the sync reads from the
        /// database.
        /// </summary>
        public List<AttributeDefinition> GetAllAvilableAttributeDefinitions()
        {
            // The item's own mapper comes first, then the related mappers in their given order.
            // The label filter applies only to mapped attributes, not to the two runtime ones
            // appended last.
            return new IItemPropertyMapper[] { propertyMapper }
                .Concat(propertyMapper.RelatedPropertiesMappers.Select(related => related.Mapper))
                .SelectMany(mapper => mapper.PropertyGroups.SelectMany(group => group.Attributes))
                .Where(attribute => !string.IsNullOrEmpty(attribute.Label))
                .Concat(GetRuntimeAttributeDefinitions())
                .ToList();
        }

        public List<DbAttributeDefinition> GetAllAttributeDefinitions()
        {
            // Only entries that are DbAttributeDefinition instances are kept from the full list.
            return GetAllAvilableAttributeDefinitions().OfType<DbAttributeDefinition>().ToList();
        }

        /// <summary>
        /// Null for an id the item's mapper (with its related mappers) does not know, or for one
        /// that is no database attribute.
        /// </summary>
        public DbAttributeDefinition GetAttributeDefinition(string nameId)
        {
            // Unlike GetAttributeDescriptorForId, this lookup never falls back to the runtime
            // attributes.
            return propertyMapper.TryGetPropertyRecursiveById(nameId, out var attributeDefinition)
                ? attributeDefinition as DbAttributeDefinition
                : null;
        }

        private static IEnumerable<DbSelectAttributeDefinition> GetRuntimeAttributeDefinitions()
        {
            // The order is fixed: the date attribute first, then the date-and-time one.
            return new[]
            {
                CreateLastSynchronizedAttribute(),
                CreateCurrentDateTimeFromDbAttribute()
            };
        }

        private static DbSelectAttributeDefinition CreateCurrentDateTimeFromDbAttribute()
        {
            // now() is a PostgreSQL expression that the database evaluates when the select runs,
            // so the value comes from the database clock at sync time, not from the application.
            return new DbSelectAttributeDefinitionBuilder<TItem>("current_datetime", "now()")
                .WithAttributeType(new AttributeType(AttributeDataType.DateTime))
                .WithLabelConstant(Languages.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE_AND_TIME"))
                .WithDescriptionConstant(Languages.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"))
                .WithGroupLabelConstant(Languages.Language.GetLang("LANG_STATIC_VALUES"))
                .Build();
        }

        private static DbSelectAttributeDefinition CreateLastSynchronizedAttribute()
        {
            // The ::date cast cuts the same database timestamp down to its date, so the value is
            // the day of the current sync, shown under the last-synchronized label.
            return new DbSelectAttributeDefinitionBuilder<TItem>("current_date", "now()::date")
                .WithAttributeType(new AttributeType(AttributeDataType.Date))
                .WithLabelConstant(Languages.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE"))
                .WithDescriptionConstant(Languages.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"))
                .WithGroupLabelConstant(Languages.Language.GetLang("LANG_STATIC_VALUES"))
                .Build();
        }
    }
}
