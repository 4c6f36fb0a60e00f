namespace Integration.Concepts.Import
{
    using System;
    using System.Collections.Generic;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>
    /// Represents an attribute defined by value of another attribute which is used as lookup value for this attribute.
    /// </summary>
    /// <typeparam name="TRelatedItem">Type of entity which is lookup source/relation.</typeparam>
    /// <remarks>
    /// Usually you should consider using data-driven relations instead, but sometimes this is not possible if logic of 
    /// import requires defining import attributes manually.
    /// </remarks>
    public sealed class GenericItemByLookupOptionsImportAttribute<TRelatedItem> : IImportAttribute, IHasOptionsAttribute
        where TRelatedItem : DbParametricItem
    {
        /// <summary>
        /// Called again on every GetOptions call, so the options reflect the provider's current
        /// result rather than a snapshot.
        /// </summary>
        private readonly Func<IEnumerable<TRelatedItem>> validOptionsProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericItemByLookupOptionsImportAttribute{TRelatedItem}"/> class.
        /// </summary>
        /// <param name="relationToSet">
        /// Relation to be configured with this import attribute.
        /// </param>
        /// <param name="attributeDescriptor">Instance of class that should represent display name of this import attribute</param>
        /// <param name="stringId">
        /// String-id of definition of 'this' attribute.
        /// </param>
        /// <param name="validOptionsProvider">Should return collection of valid options upon all validations are made.</param>
        /// <param name="lookupValue">Should return value found on entity pointing to represent it as text.</param>
        /// <param name="allowEmptyValue">
        /// Controls if empty value can be assigned: true to allow empty import value; false otherwise.
        /// </param>
        public GenericItemByLookupOptionsImportAttribute(
            DbRelationAttributeDefinition<TRelatedItem> relationToSet,
            IAttributeDescriptor attributeDescriptor,
            string stringId,
            Func<IEnumerable<TRelatedItem>> validOptionsProvider,
            Func<TRelatedItem, string> lookupValue,
            bool allowEmptyValue)
            : this(relationToSet, validOptionsProvider, lookupValue, allowEmptyValue)
        {
            // Runs after the chained constructor and overrides the StringId it took from the
            // relation.
            this.LabelShort = attributeDescriptor.Label;
            this.LabelLong = attributeDescriptor.ExtendedLabelNoGroupContext;
            this.StringId = stringId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericItemByLookupOptionsImportAttribute{TRelatedItem}"/> class.
        /// </summary>
        /// <param name="relationToSet">
        /// Relation to be configured with this import attribute.
        /// </param>
        /// <param name="validOptionsProvider">Should return collection of valid options upon all validations are made.</param>
        /// <param name="lookupValue">Should return value found on entity pointing to represent it as text.</param>
        /// <param name="allowEmptyValue">
        /// Controls if empty value can be assigned: true to allow empty import value; false otherwise.
        /// </param>
        public GenericItemByLookupOptionsImportAttribute(
            DbRelationAttributeDefinition<TRelatedItem> relationToSet,
            Func<IEnumerable<TRelatedItem>> validOptionsProvider,
            Func<TRelatedItem, string> lookupValue,
            bool allowEmptyValue)
        {
            // Validation is left to the converter, which checks values against the provider's
            // options and the empty-value rule.
            this.Validator = new NonValidator();
            this.AttributeDefinition = relationToSet;
            // Defaults to the relation's id; the labels stay null on this constructor unless set
            // afterwards.
            this.StringId = relationToSet.StringId;

            this.validOptionsProvider = validOptionsProvider;
            this.Converter = new IdToItemOptionsConverter<TRelatedItem>(lookupValue, validOptionsProvider, this.AttributeDefinition.Label, allowEmptyValue);
        }

        public AttributeDefinition AttributeDefinition { get; }

        /// <summary>
        /// Gets validator that can validate suitability values assignable to 'this' attribute.
        /// </summary>
        public IImportValidator Validator { get; }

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

        /// <inheritdoc />
        public bool IsFixedSetOfOptions
        {
            // Always a fixed set, because values must match one of the provider's items.
            get { return true; }
        }

        /// <inheritdoc />
        public IEnumerable<object> GetOptions(object forItem)
        {
            return this.validOptionsProvider();
        }
    }
}
