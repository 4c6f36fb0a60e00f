/*
 * Generic base joining FluentValidation's AbstractValidator to the IValidateInput contract;
 * subclasses add their rules in their constructors.
 */
using System.ComponentModel.DataAnnotations;
using Infrastructure.Framework.Validation;

namespace Integration.Components.FluentValidation
{
    public class InputValidator<T> : global::FluentValidation.AbstractValidator<T>, IValidateInput<T>
    {
        public InputValidator()
        {
        }
    }
}
