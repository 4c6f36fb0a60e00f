/*
 * Always accepts a DeleteOccurrenceRequest and copies its planned id and description into a
 * DeleteOccurrence command, without consulting the context.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    public class DeleteOccurrenceValidator : CommandValidator<DeleteOccurrenceRequest>
    {
        protected override ICommandValidationResult Validate(DeleteOccurrenceRequest request, ICommandExecutionContext context)
        {
            return new CommandValidatorResult
            {
                Command = new DeleteOccurrence() { PlannedId = request.PlannedId, PlannedOccurrenceDescription = request.PlannedOccurrenceDescription },
                IsStillNeeded = true,
                IsStillValid = true
            };
        }
    }
}
