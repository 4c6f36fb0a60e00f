/*
 * Validates an import value by asking the attribute definition whether it can accept the data. A
 * refusal message is wrapped in a ValueValidationError labelled with the attribute. The item
 * argument is ignored, and the value passes through unchanged.
 */
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;

namespace Integration.Concepts.Import.Validators
{
    internal sealed class BasicAttributeImportValidator : IImportValidator
    {
        private readonly AttributeDefinition attributeDefinition;

        public BasicAttributeImportValidator(AttributeDefinition attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;
        }

        public ValidationResult Validate(object value, object onItem)
        {
            string error;
            if (!attributeDefinition.CanAssignData(value, out error))
            {
                return new ValidationResult(value, new ValueValidationError(value, error, attributeDefinition.Label));
            }

            return new ValidationResult(value);
        }
    }
}
