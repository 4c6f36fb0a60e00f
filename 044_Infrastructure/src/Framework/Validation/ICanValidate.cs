using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Infrastructure.Framework.Validation
{
    /// <summary>
    /// Validates an object; an empty result means valid.
    /// </summary>
    public interface ICanValidate
    {
        IEnumerable<ValidationResult> ValidateFor(object target);
    }

    public interface ICanValidate<in T> : ICanValidate
    {
        IEnumerable<ValidationResult> ValidateFor(T target);
    }

    /// <summary>
    /// Marks a validator of the input of T.
    /// </summary>
    public interface IValidateInput<T>
    {
    }
}
