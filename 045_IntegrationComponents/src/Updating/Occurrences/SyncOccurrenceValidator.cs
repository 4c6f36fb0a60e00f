/*
 * Requires a SyncOccurrence command to carry both an occurrence id and instances; each failed rule
 * yields its own error for that property.
 */
using FluentValidation;

namespace Integration.Components.Updating.Occurrences
{
    public class SyncOccurrenceValidator: FluentValidation.Commands.CommandInputValidator<SyncOccurrence>
    {
        public SyncOccurrenceValidator()
        {
            RuleFor(c => c.OccurrenceId).NotEmpty();
            RuleFor(c => c.Instances).NotEmpty();
        }
    }
}
