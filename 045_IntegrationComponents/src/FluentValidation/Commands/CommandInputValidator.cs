/*
 * Runs the rules a subclass declares through FluentValidation against a command and turns each
 * failure into a DataAnnotations ValidationResult tied to the failing member name; the non-generic
 * ICanValidate entry point casts its argument and reuses the same path.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Validation;

namespace Integration.Components.FluentValidation.Commands
{
    public abstract class CommandInputValidator<T> : InputValidator<T>, ICanValidate<T>, ICanValidate, ICommandInputValidator
        where T : class, ICommand
    {
        public virtual IEnumerable<ValidationResult> ValidateFor(T command)
        {
            return Validate(command).Errors.Select(error => 
                                                {
                                                    var member = error.PropertyName;
                                                    // A property name ending in a dot, such as
                                                    // "Address.", is trimmed to "Address" so the result
                                                    // names a plain member.
                                                    if (member.EndsWith("."))
                                                    {
                                                        member = member.Substring(0, member.Length - 1);
                                                    }

                                                    return new ValidationResult(error.ErrorMessage, new[]{member});
                                                }
                                                );
        }

        IEnumerable<ValidationResult> ICanValidate.ValidateFor(object target)
        {
            // A target of any other type throws InvalidCastException here.
            return ValidateFor((T)target);
        }
    }
}
