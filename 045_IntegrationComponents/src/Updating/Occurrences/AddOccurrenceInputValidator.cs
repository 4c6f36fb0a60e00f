/*
 * Rejects an AddOccurrence command unless both its article id and its instances pass
 * FluentValidation's NotEmpty check.
 */
using FluentValidation;

namespace Integration.Components.Updating.Occurrences
{
    public class AddOccurrenceInputValidator : FluentValidation.Commands.CommandInputValidator<AddOccurrence>
    {
        public AddOccurrenceInputValidator()
        {
            RuleFor(c => c.ArticleId).NotEmpty();
            // NotEmpty fails on null, an empty string or collection, or the type's default value.
            RuleFor(c => c.Instances).NotEmpty();
        }
    }
}
