/*
 * Turns a CreateSystemForModelledSystem request into a bare CreateSystem command. If a
 * SystemCreated is already recorded for the same modelled system id, the request is reported as no
 * longer needed.
 */
using Infrastructure.Integration.Commands;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class CreateSystemValidator : CommandValidator<CreateSystemForModelledSystem>
    {
        protected override ICommandValidationResult Validate(CreateSystemForModelledSystem request, ICommandExecutionContext context)
        {
            if (SystemIsAlreadyCreated(request, context))
            {
                return new CommandValidatorResult { IsStillNeeded = false };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new CreateSystem()
            };
        }

        /// <summary>
        /// String.Equals compares ordinally and case-sensitively, so ids that differ only in case
        /// count as different systems, while two null ids count as equal.
        /// </summary>
        public Func<CreateSystemForModelledSystem, ICommandExecutionContext, Boolean> SystemIsAlreadyCreated = (request, context) =>
            context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => String.Equals(req.ModelledSystemId, request.ModelledSystemId)).Any();

    }
}
