using System;
using System.Security;
using System.Windows.Controls;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'integer'.
    /// </summary>
    public class IntegerValidator
    {
        /// <summary>
        ///     Validates an attribute of type 'integer' assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped CSLib attribute definition of type 'integer' (<see cref="AttributeDefinition"/>)
        /// that you wish to validate. 
        /// </param>
        /// <param name="value">
        /// Value assigned to the attribute you wish to validate.
        /// </param>
        /// <returns>
        ///     OK (<see cref="ValidationResult.ValidResult"/>) if the
        ///     value assigned to the attribute are of a supported
        ///     type and value.
        ///     <para />
        ///     -OR-
        ///     <para />
        ///     Error representing a <see cref="System.Exception"/>.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            try
            {
                // Values out of Int32 range or of a non-convertible type are reported as invalid; a
                // fractional number such as 2.5 rounds to 2 and passes, while the string "2.5"
                // fails.
                Convert.ToInt32(value);
                
                return ValidationResult.ValidResult;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
            {
                return new ValidationResult(false,
                    $"'{property.Label}' {Language.GetLang("LANG_VALUE")} '{value}' {Language.GetLang("LANG_VALUE_IS_INVALID")}");
            }
        }
    }
}
