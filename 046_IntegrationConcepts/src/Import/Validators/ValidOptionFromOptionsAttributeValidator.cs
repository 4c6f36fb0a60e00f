/*
 * Checks that a value equals one of the options an options attribute offers for the target item,
 * so the valid set can differ from item to item. Null is accepted without querying any options. On
 * failure, the message lists every option, using the object id for items.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.Validators
{
    public class ValidOptionFromOptionsAttributeValidator : IImportValidator
    {
        private readonly IHasOptionsAttribute forAttribute;
        private readonly bool allowEmpty;

        public ValidOptionFromOptionsAttributeValidator(IHasOptionsAttribute forAttribute)
        {
            this.forAttribute = forAttribute;
            // Always true, so null values never reach the option lookup.
            this.allowEmpty = true;
        }


        public ValidationResult Validate(object valueToSet, object onItem)
        {
            if (valueToSet == null && allowEmpty)
            {
                return new ValidationResult(null);
            }

            List<object> validOptions = forAttribute.GetOptions(onItem).ToList();

            // Uses object Equals, so types must match: the string "5" does not equal the int 5.
            if (validOptions.Any(x => Equals(x, valueToSet)))
            {
                return new ValidationResult(valueToSet);
            }

            string options = string.Join(", ", validOptions.Select(v =>
            {
                DbParametricItem item = v as DbParametricItem;
                if (item == null)
                {
                    return v.ToString();
                }

                // Items are listed by their object id rather than by ToString.
                return (object)item.GetObjectId();
            }));
            
            return new ValidationResult(valueToSet, new ValueValidationError(valueToSet, Language.GetLang("LANG_NOT_A_VALID_OPTION") + " " + options, string.Empty));
        }
        
    }
}
