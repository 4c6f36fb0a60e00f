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
    /// the sync runs.
    /// </summary>
    public abstract class ConfigurationAttributeDefinitionManager<TItem> : IConfigurationAttributeDefinitionManager<TItem> where TItem : DbParametricItem, new()
    {
        private readonly IItemPropertyMapper<TItem> propertyMapper;

        private readonly IImportAttributeFactory<TItem> importAttributeProvider;

        protected ConfigurationAttributeDefinitionManager(IConfigAttributeIdTranslator attributeTranslator, IItemPropertyMapper<TItem> propertyMapper, IImportAttributeFactory<TItem> importAttributeProvider)
        {
            this.propertyMapper = propertyMapper;
            this.importAttributeProvider = importAttributeProvider;
            // The hierarchy builder gets null as its second argument.
            this.AvailableAttributeHierarchyBuilder = Infrastructure.ORM.AvailableAttributeHierarchyBuilder.Create(propertyMapper, null);
            this.DescriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);
            this.AttributeIdTranslator = attributeTranslator;
        }

        public IConfigAttributeIdTranslator AttributeIdTranslator { get; }

        public IAvailableAttributeHierarchyBuilder AvailableAttributeHierarchyBuilder { get; }

        public ItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }

        /// <summary>
        /// Mapped attributes are searched first, then the built-in run-time attributes.
        /// </summary>
        public IAttributeDescriptor GetAttributeDescriptorForId(string stringId)
        {
            // A new builder is made on every call instead of reusing DescriptorBuilder.
            var builder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);

            var descriptor = builder.GetAttributeDescriptorByStringId(stringId);

            return descriptor ?? GetRuntimeAttributes().FirstOrDefault(d => d.StringId == stringId);
        }

        public Maybe<IImportAttribute> GetImportAttribute(IAttributeDefinition forDefinition)
        {
            // Only concrete AttributeDefinition instances can have an import attribute; all others
            // get Nothing.
            if (!(forDefinition is AttributeDefinition definition))
                return Maybe<IImportAttribute>.Nothing;

            return Maybe.AThingOrNull(importAttributeProvider.Get(definition));
        }

        /// <summary>
        /// New descriptors are built on every call, so they should be compared by StringId and not
        /// by reference.
        /// </summary>
        public IEnumerable<IAttributeDescriptor> GetRuntimeAttributes()
        {
            return new List<IAttributeDescriptor>
            {
                CreateLastSynchronizedAttribute(),
                CreateCurrentDateTimeFromDbAttribute()
            };
        }

        /// <summary>
        /// The value is computed by the database with now() at the moment of the query, so the
        /// stored date and time is that of the sync.
        /// </summary>
        private static DbItemAttributeDescriptorProxy CreateCurrentDateTimeFromDbAttribute()
        {
            return new DbItemAttributeDescriptorProxy(
                new DbSelectAttributeDefinitionBuilder<TItem>("current_datetime", "now()")
                    .WithAttributeType(new AttributeType(AttributeDataType.DateTime))
                    .WithLabelConstant(Languages.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE_AND_TIME"))
                    .WithDescriptionConstant(Languages.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"))
                    .WithGroupLabelConstant(Languages.Language.GetLang("LANG_STATIC_VALUES"))
                    .Build());
        }

        /// <summary>
        /// Same as the date-time attribute, but cast to a date so the time of day is dropped.
        /// </summary>
        private static DbItemAttributeDescriptorProxy CreateLastSynchronizedAttribute()
        {
            return new DbItemAttributeDescriptorProxy(
                new DbSelectAttributeDefinitionBuilder<TItem>("current_date", "now()::date")
                    .WithAttributeType(new AttributeType(AttributeDataType.Date))
                    .WithLabelConstant(Languages.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE"))
                    .WithDescriptionConstant(Languages.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"))
                    .WithGroupLabelConstant(Languages.Language.GetLang("LANG_STATIC_VALUES"))
                    .Build());
        }
    }
}
