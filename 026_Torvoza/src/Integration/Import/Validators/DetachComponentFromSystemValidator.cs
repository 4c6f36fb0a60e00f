/*
 * Maps a detach request one-to-one onto a DetachComponentFromSystem command with the same system
 * and occurrence ids. It never rejects or skips the request and never reads the context.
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
                    Command = new DetachComponentFromSystem { SystemId = request.SystemId, OccurrenceId = request.OccurrenceId }
                };
        }
    }
}
