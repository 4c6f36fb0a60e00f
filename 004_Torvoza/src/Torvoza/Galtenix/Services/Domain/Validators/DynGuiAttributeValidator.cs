using System;
using System.Security;
using System.Windows.Controls;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    /// <summary>
    /// Provides methods for validating DynGUI attributes.
    /// </summary>
    public class DynGuiAttributeValidator
    {
        /// <summary>
        /// Created once per instance and reused, since none of these validators holds state.
        /// </summary>
        private readonly BooleanValidator booleanValidator;
        private readonly ButtonValidator buttonValidator;
        private readonly ComboBoxValidator comboBoxValidator;
        private readonly NumberValidator numberValidator;
        private readonly RichTextValidator richTextValidator;
        private readonly TextValidator textValidator;

        /// <summary>
        ///     Constructs a new data type validator to be used to evaluate a passed in
        ///     value belonging to a specified DynGUI property.
        /// </summary>
        public DynGuiAttributeValidator()
        {
            booleanValidator = new BooleanValidator();
            buttonValidator = new ButtonValidator();
            comboBoxValidator = new ComboBoxValidator();
            numberValidator = new NumberValidator();
            richTextValidator = new RichTextValidator();
            textValidator = new TextValidator();
        }

        /// <summary>
        ///     Validates an attribute of type DynGUI property.
        /// </summary>
        /// <param name="attribute">
        /// Reference to the mapped <see cref="AttributeDefinition"/> of type DynGUI <see cref="RelatedDbAttributeDefinitionProxy"/> (<see cref="AttributeDefinition"/>)
        /// that you wish to validate. 
        /// </param>
        /// <param name="data">Contains CellId, Key and Value for the related DynGUI property.</param>
        /// <returns>
        ///     OK (<see cref="ValidationResult.ValidResult"/>) if the
        ///     value assigned to the attribute are of a supported
        ///     type and value.
        ///     <para />
        ///     -OR-
        ///     <para />
        ///     Error representing a <see cref="ReadOnlyException"/> if the DynGUI
        ///     property is read only and can not be updated.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition attribute, AttributeData data)
        {
            // Same cast assumption as the combo box validator: only related DynGUI definitions are
            // supported.
            IDynGuiAttributeDefinition dynGuiProperty = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)attribute).RelatedObjectDefinition;

            switch (dynGuiProperty.Field.Type)
            {
                case FieldDataType.BUTTON:
                // Button fields hold no value and are always rejected as read only.
                    return buttonValidator.Validate(attribute, data.Value);

                case FieldDataType.COMBO_BOX:
                    return comboBoxValidator.Validate(attribute, data.Value);

                case FieldDataType.DATE:
                // Dates and graphics are validated as text, which accepts any value.
                case FieldDataType.GRAPHIC:
                case FieldDataType.MULTITEXT:
                case FieldDataType.TEXT:
                    return textValidator.Validate(attribute, data.Value);

                case FieldDataType.RICH_TEXT:
                    return richTextValidator.Validate(attribute, data.Value);

                // Numbers go through decimal conversion, so values outside the decimal range throw
                // OverflowException, which is not caught.
                case FieldDataType.NUMBER:
                    return numberValidator.Validate(attribute, data.Value);

                case FieldDataType.BOOLEAN:
                    return booleanValidator.Validate(attribute, data.Value);

                default:
                    // Any field type not listed fails validation with an untranslated message.
                    return new ValidationResult(false, $"Invalid field data type: {dynGuiProperty.Field.Type}");
            }
        }
    }
}
