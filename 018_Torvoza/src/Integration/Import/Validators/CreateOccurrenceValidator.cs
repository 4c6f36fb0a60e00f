/*
 * Turns a CreateOccurrenceForComponent request into a CreateOccurrence command that carries the
 * article and quantity. If the context already holds an OccurrenceCreated for the same component
 * ids, the request is reported as no longer needed and no command is built.
 */
using Infrastructure.Integration.Commands;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class CreateOccurrenceValidator : CommandValidator<CreateOccurrenceForComponent>
    {
        protected override ICommandValidationResult Validate(CreateOccurrenceForComponent request, ICommandExecutionContext context)
        {
            if (OccurrenceIsAlreadyCreated(request, context))
            {
                return new CommandValidatorResult { IsStillNeeded = false };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new CreateOccurrence()
                {
                    ArticleId = request.ArticleId,
                    Quantity = request.Quantity
                }
            };
        }

        /// <summary>
        /// Matches earlier requests whose ComponentIds equal this one's element by element and in
        /// order, so [a, b] does not match [b, a]. As a public delegate field, it can be swapped
        /// out.
        /// </summary>
        public Func<CreateOccurrenceForComponent, ICommandExecutionContext, Boolean> OccurrenceIsAlreadyCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => request.ComponentIds.SequenceEqual(req.ComponentIds)).Any();

    }
}
