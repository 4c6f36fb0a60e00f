/*
 * Checks that an UpdateOccurenceQuantityToMatchModel command has a non-empty occurrence id and
 * non-empty instances; each failed rule becomes a ValidationResult naming that property.
 */
using FluentValidation;

namespace Integration.Components.Updating.Occurrences
{
    public class UpdateOccurenceQuantityToMatchModelValidator : FluentValidation.Commands.CommandInputValidator<UpdateOccurenceQuantityToMatchModel>
    {
        public UpdateOccurenceQuantityToMatchModelValidator()
        {
            RuleFor(c => c.OccurrenceId).NotEmpty();
            RuleFor(c => c.Instances).NotEmpty();            
        }
    }
}
