using System.Windows.Controls;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
    /// <summary>
    /// Proivdes methods for validating attributes of 'text' data type which supports
    /// all kinds of value.
    /// </summary>
    public class TextValidator
    {
        /// <summary>
        ///     Validates an attribute of data type 'text'.
        ///     Supports all giving values. The method is provided for the sake of valid coding standard
        ///     and future use of a text validator for instance to determine the max length of available
        ///     character to insert.
        ///     Since Torvoza.DWQ has limitations in of being entirely strongly typed,
        ///     the validator currently validates on text level that is everything.
        ///
        /// </summary>
        /// <param name="property">
        /// Reference to the attribute definition of type 'text' (<see cref="AttributeDefinition"/>)
        /// that you wish to validate. 
        /// </param>
        /// <param name="value">
        /// Value assigned to the attribute you wish to validate.
        /// </param>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            // Every value passes, including null.
            return ValidationResult.ValidResult;
        }
    }
}
