using System;
using System.Windows.Controls;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    /// <summary>
    /// Validates a regular attribute.
    /// <c>note:</c> Regular attribute is used for fields like for instance:
    /// Boolean, text, integer and number.
    /// </summary>
    public class RegularAttributeValidator
    {
        private readonly BooleanValidator booleanValidator;
        private readonly IntegerValidator integerValidator;
        private readonly NumberValidator numberValidator;
        private readonly TextValidator textValidator;

        public RegularAttributeValidator()
        {
            booleanValidator = new BooleanValidator();
            integerValidator = new IntegerValidator();
            numberValidator = new NumberValidator();
            textValidator = new TextValidator();
        }

        /// <summary>
        ///     Validates an attribute of a regular attribute data type.
        /// </summary>
        /// <param name="attribute">
        /// Reference to the mapped attribute definition of assuming a regular attribute type (<see cref="AttributeDefinition"/>)
        /// e.g: text, number, integer, boolean, that you wish to validate. 
        /// </param>
        /// <param name="data">Contains CellId, Key and Value for the related property.</param>
        /// <returns>
        ///     OK (<see cref="ValidationResult.ValidResult"/>) if the
        ///     value assigned to the attribute are of a supported
        ///     type and value.
        ///     <para />
        ///     -OR-
        ///     <para />
        ///     Error representing a <see cref="TypeConversionException"/> if
        ///     the supplied value to validate, is invalid according to the
        ///     data type of the attribute.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition attribute, AttributeData data)
        {
            // Dispatches on the attribute's own data type, unlike the DynGUI validator, which uses
            // the related field type.
            switch (attribute.AttributeType.DataType)
            {
                case AttributeDataType.INTEGER:
                    return integerValidator.Validate(attribute, data.Value);

                case AttributeDataType.BOOLEAN:
                    return booleanValidator.Validate(attribute, data.Value);

                // Real and decimal numbers (one type) share decimal
                // conversion, so a double beyond the decimal range throws OverflowException instead
                // of failing validation.
                case AttributeDataType.REAL_NUMBER:
                    return numberValidator.Validate(attribute, data.Value);

                case AttributeDataType.TEXT:

                    return textValidator.Validate(attribute, data.Value);

                default:
                    // Any data type not listed, for example dates, fails with an untranslated
                    // message.
                    return new ValidationResult(false, $"Invalid attribute data type: {attribute.AttributeType.DataType}");
            }
        }
    }
}
