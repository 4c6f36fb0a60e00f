/*
 * Import error for a rejected value. It keeps the attempted value, the reason and an optional
 * property label, and builds ErrorMessage from them on each read.
 */
using System;
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public sealed class ValueValidationError : IImportError
    {
        public ValueValidationError(object attemptedValue, string validationErrorMessage) : this(attemptedValue, validationErrorMessage, null) { }
        public ValueValidationError(object attemptedValue, string validationErrorMessage, string propertyLabel)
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
                // A null or whitespace-only label is left out. For value 5 with reason "is
                // invalid", label "Qty" gives 'Qty': '5' is invalid, and no label gives '5' is
                // invalid.
                if (PropertyLabel == null || string.IsNullOrEmpty(PropertyLabel.Trim()))
                    return $"'{AttemptedValue}' {ValidationErrorMessage}";
                return $"'{PropertyLabel}': '{AttemptedValue}' {ValidationErrorMessage}";
            }
        }
    }
}
