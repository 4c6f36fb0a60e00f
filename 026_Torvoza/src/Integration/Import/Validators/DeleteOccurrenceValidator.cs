/*
 * Passes a delete request straight through as a DeleteOccurrence command. It is always needed and
 * valid, and the execution context is never consulted.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    public class DeleteOccurrenceValidator : CommandValidator<DeleteOccurrenceRequest>
    {
        protected override ICommandValidationResult Validate(DeleteOccurrenceRequest request, ICommandExecutionContext context)
        {
            // Both the planned id and its description are copied into the command unchanged.
            return new CommandValidatorResult
                       {
                           Command = new DeleteOccurrence
                                         {
                                             PlannedId = request.PlannedId,
                                             PlannedOccurrenceDescription = request.PlannedOccurrenceDescription
                                         },
                           IsStillNeeded = true,
                           IsStillValid = true
                       };
        }
    }
}
