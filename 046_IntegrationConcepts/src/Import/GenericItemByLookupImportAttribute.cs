namespace Integration.Concepts.Import
{
    using System;
    using System.Linq.Expressions;
    using Data;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>
    /// Represents an attribute defined by value of another attribute which is used as lookup value for this attribute.
    /// </summary>
    /// <typeparam name="TRelated">Type of entity which is lookup source/relation.</typeparam>
    /// <typeparam name="TLookupPropertyDataType">
    /// Data type of lookup property, i.e. <see cref="string"/>.
    /// </typeparam>
    public sealed class GenericItemByLookupImportAttribute<TRelated, TLookupPropertyDataType> : IImportAttribute
        where TRelated : DbParametricItem, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericItemByLookupImportAttribute{TRelated,TLookupPropertyDataType}"/> class.
        /// </summary>
        /// <param name="forAttributeDefinition">Definition of 'this' attribute.</param>
        /// <param name="lookupValue">Definition of attribute that is used as value to lookup items of type <see cref="TRelated"/>.</param>
        /// <param name="sqlExecuter">
        /// SQL executer to load items from DB. Database should contain <see cref="TRelated"/> items.
        /// </param>
        public GenericItemByLookupImportAttribute(AttributeDefinition forAttributeDefinition, Expression<Func<TRelated, TLookupPropertyDataType>> lookupValue, ISqlExecuter sqlExecuter)
        {
            this.AttributeDefinition = forAttributeDefinition;

            this.Validator = new NonValidator();

            // The mapper, lookup property and loader are built once per attribute and shared by
            // every converted value.
            var mapper = DbItemMapperFactory.Instance.Get<TRelated>();
            var lookupProperty = mapper.GetProperty(lookupValue);
            var itemLoader = new ItemLoader<TRelated>(lookupProperty, DbItemBuilder<TRelated>.CreateInternal(mapper, sqlExecuter));
            // Values not found by the lookup property are left to this converter; the validator
            // accepts anything.
            this.Converter = new IdToItemConverter<TRelated>(lookupProperty, itemLoader, forAttributeDefinition.Label);
        }

        /// <summary>
        /// Same as the first constructor, but the converter can create a related item through the
        /// given factory when the lookup finds none.
        /// </summary>
        public GenericItemByLookupImportAttribute(AttributeDefinition forAttributeDefinition, Expression<Func<TRelated, TLookupPropertyDataType>> lookupValue, ISqlExecuter sqlExecuter, Func<TRelated> createItem)
        {
            this.AttributeDefinition = forAttributeDefinition;

            this.Validator = new NonValidator();

            var mapper = DbItemMapperFactory.Instance.Get<TRelated>();
            var lookupProperty = mapper.GetProperty(lookupValue);
            var itemLoader = new ItemLoader<TRelated>(lookupProperty, DbItemBuilder<TRelated>.CreateInternal(mapper, sqlExecuter));
            // The executer is passed on as well, since creating an item needs database access
            // beyond loading.
            this.Converter = new IdToItemConverterCreateNewItem<TRelated>(lookupProperty, itemLoader, forAttributeDefinition.Label, createItem, sqlExecuter);
        }

        /// <summary>
        /// The labels and StringId are not set by either constructor and stay null unless the
        /// caller assigns them.
        /// </summary>
        public AttributeDefinition AttributeDefinition { get; }

        /// <summary>
        /// Gets validator that can validate suitability values assignable to 'this' attribute.
        /// </summary>
        public IImportValidator Validator { get; set; }

        /// <summary>Gets converter that can convert raw value of type into type acceptable by GALTENIX engine for  given attribute.</summary>
        public IImportValueConverter Converter { get; }

        /// <summary>
        /// Gets value usually displayed on UI to represent 'this' import attribute.
        /// </summary>
        public string LabelShort { get; set; }

        /// <summary>
        /// Gets value usually displayed on UI to represent 'this' import attribute.
        /// </summary>
        public string LabelLong { get; set; }

        /// <summary>
        /// Gets value that uniquely identifies 'this' import attribute.
        /// </summary>
        public string StringId { get; set; }
    }
}
