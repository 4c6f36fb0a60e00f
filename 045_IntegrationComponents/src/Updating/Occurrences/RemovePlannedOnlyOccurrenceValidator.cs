/*
 * Marks a RemovePlannedOnlyOccurrence command invalid when its occurrence id is null, empty or its
 * type's default value.
 */
using FluentValidation;

namespace Integration.Components.Updating.Occurrences
{
    public class RemovePlannedOnlyOccurrenceValidator: FluentValidation.Commands.CommandInputValidator<RemovePlannedOnlyOccurrence>
    {
        public RemovePlannedOnlyOccurrenceValidator()
        {
            RuleFor(c => c.OccurrenceId).NotEmpty();
        }
    }
}
