/*
 * Decides whether an occurrence still has to be created for a set of modelled components. It
 * searches the execution context for an earlier matching request that produced an
 * OccurrenceCreated result. If none is found, it turns the request into a CreateOccurrence command
 * carrying the article and quantity.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Validators
{
    public class CreateOccurrenceValidator : CommandValidator<CreateOccurrenceForComponent>
    {
        /// <summary>
        /// This is a public delegate, so the lookup can be replaced. SequenceEqual compares the ids
        /// in order, so [1, 2] and [2, 1] count as different component sets.
        /// </summary>
        public Func<CreateOccurrenceForComponent, ICommandExecutionContext, bool> OccurrenceIsAlreadyCreated = (request, context) => 
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => Enumerable.SequenceEqual(request.ComponentIds, req.ComponentIds)).Any();

        protected override ICommandValidationResult Validate(CreateOccurrenceForComponent request, ICommandExecutionContext context)
        {
            if (OccurrenceIsAlreadyCreated(request, context))
            {
                // The occurrence already exists, so the result is marked not needed and carries no
                // command.
                return new CommandValidatorResult {IsStillNeeded = false};
            }
            return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = true,
                    Command = new CreateOccurrence {ArticleId = request.ArticleId, Quantity=request.Quantity}
                };
        }
    }
}
