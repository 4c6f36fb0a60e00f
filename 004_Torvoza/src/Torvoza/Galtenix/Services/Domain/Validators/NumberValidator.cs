using System;
using System.Security;
using System.Windows.Controls;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'number' i.e.
    /// fields of type 'decimal'.
    /// </summary>
    public class NumberValidator
    {
        /// <summary>
        ///     Validates an attribute of type 'number' assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped CSLib attribute definition of type 'number' (<see cref="AttributeDefinition"/>)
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
        ///     Error representing a <see cref="System.Exception"/>.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            try
            {
                // Strings are parsed with the current culture, so "1,5" and "1.5" are accepted
                // differently depending on locale.
                Convert.ToDecimal(value);

                return ValidationResult.ValidResult;
            }
            catch (FormatException)
            {
                return new ValidationResult(false,
                    $"'{property.Label}' {Language.GetLang("LANG_VALUE")} '{value}' {Language.GetLang("LANG_VALUE_IS_INVALID")}");
            }
        }
    }
}
