/*
 * Carries a value through validation or conversion together with an optional error. IsValid is
 * true exactly when no error is attached, and the value is kept even when validation fails.
 */
using Integration.Concepts.Import.Errors;

namespace Integration.Concepts.Import
{
    public sealed class ValidationResult
    {
        public ValidationResult(object value) : this(value, null)
        {
        }

        public ValidationResult(object value, ValueValidationError error)
        {
            Value = value;
            Error = error;
        }

        public object Value { get; }

        public ValueValidationError Error { get; }

        public bool IsValid => Error == null;
    }
}
