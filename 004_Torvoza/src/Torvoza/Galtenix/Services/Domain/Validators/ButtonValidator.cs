using System	;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Controls;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Torvoza.Galtenix.Services.Domain.Validators
{
	using Language = Languages.Language;
    /// <summary>
    /// Provides methods for validating attributes of type 'button'.
    /// </summary>
    public class ButtonValidator
    {
        /// <summary>
        ///     Validates a mapped DynGUI attribute of data type: BUTTON assigned a new value.
        /// </summary>
        /// <param name="property">
        /// Reference to the mapped DynGUI attribute definition of data type: 'button' (<see cref="AttributeDefinition"/>)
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
        ///     Error representing an <see cref="Exception"/> if the attribute
        ///     failed validation.
        ///     <para />    
        ///     For example:
        ///     <see cref="ReadOnlyException"/>:
        ///     Thrown when the DynGUI property systemType is read only and can
        ///     not be manually updated
        ///     e.g BUTTON and ENUM systemTypes are read only.
        /// </returns>
        public ValidationResult Validate(AttributeDefinition property, object value)
        {
            // Always fails, so button-like fields are treated as read only whatever the value.
            return new ValidationResult(false, $"'{property.Label}' {Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY")}");
        }
    }
}
