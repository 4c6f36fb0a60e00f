/*
 * Import error for a value that failed validation; its message is built on each read from the
 * attempted value, the validation text and an optional property label. The two-argument
 * constructor passes a null label.
 */
using System;

namespace Integration.Concepts.Import
{
    public sealed class ValidationError : IImportError
    {
        public ValidationError(object attemptedValue, string validationErrorMessage) : this(
            attemptedValue, validationErrorMessage, null)
        {
        }

        public ValidationError(object attemptedValue, string validationErrorMessage, string propertyLabel)
        {
            AttemptedValue = attemptedValue;
            ValidationErrorMessage = validationErrorMessage;
            PropertyLabel = propertyLabel;
        }

        public object AttemptedValue { get; }
        public string ValidationErrorMessage { get; }
        public string PropertyLabel { get; }

        public string ErrorMessage
        {
            get
            {
                // A null or whitespace-only label drops the prefix: value 5 with text "is too
                // large" reads '5' is too large, and with label Size reads 'Size': '5' is too
                // large.
                if (PropertyLabel == null || string.IsNullOrEmpty(PropertyLabel.Trim()))
                {
                    return $"'{AttemptedValue}' {ValidationErrorMessage}";
                }

                return $"'{PropertyLabel}': '{AttemptedValue}' {ValidationErrorMessage}";
            }
        }
    }
}
