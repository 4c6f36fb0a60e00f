using System.Linq;
using System.Security;
using System.Windows.Controls;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'combobox'.
    /// </summary>
    public class ComboBoxValidator
    {
        /// <summary>
        ///     Validates a DynGUI attribute of type 'combobox' assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped DynGUI attribute definition of type 'combobox' (<see cref="AttributeDefinition"/>)
        /// that you wish to validate. 
        /// </param>
        /// <param name="value">
        /// Value assigned to the property you wish to validate.
        /// </param>
        /// <returns>
        ///     OK (<see cref="ValidationResult.ValidResult"/>) if the
        ///     value assigned to the attribute are of a supported
        ///     type and value.
        ///     <para />
        ///     -OR-
        ///     <para />
        ///     Error representing an <see cref="System.Exception"/> if the attribute
        ///     failed validation.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            // The cast assumes a related proxy wrapping a DynGUI definition; any other definition
            // throws InvalidCastException.
            IDynGuiAttributeDefinition dynGuiProperty = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)property).RelatedObjectDefinition;

            // Fields with GuiNumber 6 skip the list check and accept any value.
            if (dynGuiProperty.Field.GuiNumber == 6)
                return ValidationResult.ValidResult;
            
            var list = dynGuiProperty.Field.DataEnumCollection;

            //This checks if the list is NULL or EMPTY -> returns read only validation result 
            if (list.IsNullOrEmpty())
                return new ValidationResult(false, $"'{property.Label}' {Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY")}");

           // Convert.ToString turns null into an empty string, so a null value is matched against
           // the list as "".
           var stringValue = System.Convert.ToString(value);

            // The match ignores leading and trailing spaces on both sides but is case-sensitive,
            // and an empty list entry counts as no match.
            if (string.IsNullOrEmpty((string)list.FirstOrDefault(v => ((string)v).Trim().Equals(stringValue.Trim()))))
            {
                return new ValidationResult(false,
                    $"'{property.Label}' {Language.GetLang("LANG_VALUE")} '{value}' {Language.GetLang("LANG_VALUE_IS_INVALID")}");
            }

            return ValidationResult.ValidResult;
        }
        
    }
}
