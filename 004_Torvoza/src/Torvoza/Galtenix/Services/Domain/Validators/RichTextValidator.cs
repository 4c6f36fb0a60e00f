using System.Security;
using System.Security.Cryptography;
using System.Windows.Controls;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators 
{
    using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'rich text'.
    /// </summary>
    public class RichTextValidator
    {
        /// <summary>
        ///     Validates a DynGUI attribute of type 'rich text' assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped DynGUI attribute definition of type 'rich text' (<see cref="AttributeDefinition"/>)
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
        ///     Error representing a <see cref="ReadOnlyException"/> if the property.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            // Always fails, so formatted text fields cannot be edited through this path.
            return new ValidationResult(false, $"'{property.Label}' {Language.GetLang("LANG_CAN_NOT_UPDATE_FORMATTED_TEXT_FIELD")}");
        }
    }
}
