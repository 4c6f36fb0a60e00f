/*
 * Holds two pass-through validators for swapping an occurrence's article. Each copies the new
 * article id and the occurrence id into its matching command. Both always report the command as
 * needed and valid, without consulting the context.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    /// <summary>
    /// Handles the "from this occurrence" request and emits SwapArticleFromThisOccurrenceCommand.
    /// </summary>
    public class SwapArticleFromThisOccurrenceValidator : CommandValidator<SwapArticleFromThisOccurrenceRequest>
    {
        protected override ICommandValidationResult Validate(SwapArticleFromThisOccurrenceRequest request, ICommandExecutionContext context)
        {
            return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = true,
                    Command = new SwapArticleFromThisOccurrenceCommand
                                  {
                                      NewArticleId = request.NewArticleId,
                                      OccurrenceId = request.OccurrenceId
                                  }
                };
        }
    }

    /// <summary>
    /// Has the same shape as the validator above, but for the "to this occurrence" request and its
    /// own command type.
    /// </summary>
    public class SwapArticleToThisOccurrenceValidator : CommandValidator<SwapArticleToThisOccurrenceRequest>
    {
        protected override ICommandValidationResult Validate(SwapArticleToThisOccurrenceRequest request, ICommandExecutionContext context)
        {
            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new SwapArticleToThisOccurrenceCommand
                {
                    NewArticleId = request.NewArticleId,
                    OccurrenceId = request.OccurrenceId
                }
            };
        }
    }
}
