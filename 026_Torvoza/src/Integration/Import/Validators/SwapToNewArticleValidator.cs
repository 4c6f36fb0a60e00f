/*
 * Turns a SwapToNewArticleRequest into a SwapArticleCommand with the same ids and performs no
 * checks. Every request is reported as still needed and still valid, so this step never rejects a
 * swap.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    public class SwapToNewArticleValidator : CommandValidator<SwapToNewArticleRequest>
    {
        protected override ICommandValidationResult Validate(SwapToNewArticleRequest request, ICommandExecutionContext context)
        {
            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new SwapArticleCommand
                {
                    NewArticleId = request.NewArticleId,
                    OccurrenceId = request.OccurrenceId
                }
            };
        }
    }
}
