using System;
using System.Security;
using System.Windows.Controls;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'boolean'.
    /// </summary>
    public class BooleanValidator
    {
        /// <summary>
        ///     Validates a mapped CSLib attribute definition of type Boolean assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped CSLib attribute definition of type Boolean (<see cref="AttributeDefinition"/>)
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
        ///     Error representing an <see cref="Exception"/> if the attribute
        ///     failed validation.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            // Only FormatException is caught; a value whose type Convert cannot handle throws
            // InvalidCastException to the caller.
            try
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and any numeric type,
                // where nonzero is true; null converts to false and passes.
                Convert.ToBoolean(value);
                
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
