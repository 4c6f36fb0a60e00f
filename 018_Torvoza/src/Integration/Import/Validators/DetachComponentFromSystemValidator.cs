/*
 * Always accepts a DetachComponentFromSystemRequest and passes its system and occurrence ids
 * unchanged into a DetachComponentFromSystem command. Nothing is looked up or checked.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    public class DetachComponentFromSystemValidator : CommandValidator<DetachComponentFromSystemRequest>
    {
        protected override ICommandValidationResult Validate(DetachComponentFromSystemRequest request, ICommandExecutionContext context)
        {
            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new DetachComponentFromSystem
                {
                    SystemId = request.SystemId,
                    OccurrenceId = request.OccurrenceId
                }
            };
        }
    }
}
