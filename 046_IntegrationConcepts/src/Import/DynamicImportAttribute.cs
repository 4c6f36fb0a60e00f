/*
 * Builds an import attribute for a dynamic form field. It picks a validator, a value converter and
 * an options source from the field's data type. The constructor does all of this once, through
 * ConfigureAttribute. The options members then pass straight through to whichever options source
 * was chosen, so that source is the only state shared between construction and later calls.
 */
namespace Integration.Concepts.Import
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    public sealed class DynamicImportAttribute : IImportAttribute, IHasOptionsAttribute
    {
        private const int DefaultProvidedComboBoxOptionNumberLimit = 5;

        private IHasOptionsAttribute internalOptionsProvider;

        /// <summary>
        /// The definition must be a RelatedDbAttributeDefinitionProxy whose related object is an
        /// IDynGuiAttributeDefinition; otherwise the casts in ConfigureAttribute throw
        /// InvalidCastException.
        /// </summary>
        public DynamicImportAttribute(AttributeDefinition definition)
        {
            // Assigned first because ConfigureAttribute reads AttributeDefinition.
            this.AttributeDefinition = definition;
            this.ConfigureAttribute();
            this.LabelShort = this.AttributeDefinition.Label;
        }

        public AttributeDefinition AttributeDefinition { get; }

        public IImportValidator Validator { get; private set; }

        public IImportValueConverter Converter { get; private set; }

        public string LabelShort { get; }

        public string LabelLong { get; set; }

        public string StringId
        {
            get { return this.AttributeDefinition.StringId; }
        }

        /// <summary>
        /// Valid only after a successful construction, since internalOptionsProvider is set by
        /// every branch of ConfigureAttribute except the throwing default.
        /// </summary>
        public bool IsFixedSetOfOptions
        {
            get { return this.internalOptionsProvider.IsFixedSetOfOptions; }
        }

        public IEnumerable<object> GetOptions(object forItem)
        {
            return this.internalOptionsProvider.GetOptions(forItem);
        }

        private void ConfigureAttribute()
        {
            var importDefinition = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)this.AttributeDefinition).RelatedObjectDefinition;

            // Each supported type assigns all three of Validator, Converter and
            // internalOptionsProvider. Any other type, for example a picture field, makes the
            // constructor throw InvalidOperationException.
            switch (importDefinition.Field.Type)
            {
                case FieldDataType.ComboBox:
                    this.ConfigureComboBoxAttribute(importDefinition);
                    break;
                case FieldDataType.Date:
                // These types are imported as raw values, with no checks and no options.
                case FieldDataType.Gui:
                case FieldDataType.Label:
                case FieldDataType.Text:
                    this.Validator = new NonValidator();
                    this.Converter = new NonValueConverter();
                    this.internalOptionsProvider = new OptionsNotApplicable();
                    break;
                case FieldDataType.Number:
                    this.Validator = new BasicAttributeImportValidator(this.AttributeDefinition);
                    this.Converter = new ValueToNumberConverter(this.AttributeDefinition);
                    this.internalOptionsProvider = new OptionsNotApplicable();
                    break;
                case FieldDataType.Logic:
                    this.Validator = new BasicAttributeImportValidator(this.AttributeDefinition);
                    this.Converter = new ValueToBooleanConverter(this.AttributeDefinition);
                    this.internalOptionsProvider = new OptionsNotApplicable();
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Invalid field data type: {0}", importDefinition.Field.Type));
            }
        }

        /// <summary>
        /// A GuiNumber from 1 to 5 means a fixed set of options that imported values are checked
        /// against. Zero, a negative number or anything above 5 accepts any value and offers the
        /// DataEnum entries as a non-fixed list.
        /// </summary>
        private void ConfigureComboBoxAttribute(IDynGuiAttributeDefinition dynGuiDefinition)
        {
            var optionNumber = dynGuiDefinition.Field.GuiNumber;
            if (optionNumber <= DefaultProvidedComboBoxOptionNumberLimit && optionNumber > 0)
            {
                var options = new List<string>();

                var dataEnum = dynGuiDefinition.Field.DataEnum;
                if (dataEnum != null)
                {
                    // When GuiLogic is set, an empty string is added as an allowed value ahead of
                    // the enum entries.
                    if (dynGuiDefinition.Field.GuiLogic)
                    {
                        options.Add(string.Empty);
                    }

                    // Convert.ToString turns a null entry into an empty string, so the Trim below
                    // cannot fail on nulls.
                    options.AddRange(dataEnum.Select(value => Convert.ToString(value)));
                }

                // Example: with GuiLogic set and DataEnum {"A ", "B"}, the allowed list is ["",
                // "A", "B"]. A null DataEnum leaves the list empty.
                options = options.Select(s => s.Trim()).ToList();

                this.Validator = new OptionsAttributeValidator(this.AttributeDefinition, options);
                this.Converter = new NonValueConverter();
                // The provider gets the raw DataEnum, so its options are untrimmed and do not
                // include the added empty string.
                this.internalOptionsProvider = new OptionsProvider(dynGuiDefinition.Field.DataEnum, true);
            }
            else
            {
                this.Validator = new NonValidator();
                this.Converter = new NonValueConverter();
                this.internalOptionsProvider = new OptionsProvider(dynGuiDefinition.Field.DataEnum, false);
            }
        }

        /// <summary>
        /// Represents options options provider for both "not applicable" and safe-fail case.
        /// </summary>
        private class OptionsNotApplicable : IHasOptionsAttribute
        {
            /// <summary>
            /// Reports a fixed set that has no members.
            /// </summary>
            public bool IsFixedSetOfOptions
            {
                get { return true; }
            }

            public IEnumerable<object> GetOptions(object forItem)
            {
                return Enumerable.Empty<object>();
            }
        }

        /// <summary>
        /// Provides static pool of options to export.
        /// </summary>
        private class OptionsProvider : IHasOptionsAttribute
        {
            private readonly IEnumerable<object> options;

            public OptionsProvider(IEnumerable<object> options, bool isFixedSet)
            {
                // A null option list becomes an empty sequence, so GetOptions never returns null.
                this.options = options ?? Enumerable.Empty<object>();
                this.IsFixedSetOfOptions = isFixedSet;
            }

            public bool IsFixedSetOfOptions { get; }

            public IEnumerable<object> GetOptions(object forItem)
            {
                return this.options;
            }
        }
    }
}
