/*
 * Creates a system for a modelled system id only once. If the execution context shows an earlier
 * CreateSystemForModelledSystem with the same modelled id that produced SystemCreated, the request
 * is skipped; otherwise a bare CreateSystem command is emitted.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
    public class CreateSystemValidator : CommandValidator<CreateSystemForModelledSystem>
    {
        /// <summary>
        /// This is a public delegate, so the lookup can be replaced. It matches on modelled system
        /// id equality alone.
        /// </summary>
        public Func<CreateSystemForModelledSystem, ICommandExecutionContext, bool> SystemIsAlreadyCreated = (request, context) =>
            context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => req.ModelledSystemId == request.ModelledSystemId).Any();

        protected override ICommandValidationResult Validate(CreateSystemForModelledSystem request, ICommandExecutionContext context)
        {
            if (SystemIsAlreadyCreated(request, context))
            {
                return new CommandValidatorResult {IsStillNeeded = false};
            }
            // CreateSystem takes nothing from the request. Other validators find the result later
            // by matching the request's ModelledSystemId.
            return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = true,
                    Command = new CreateSystem()
                };
        }
    }
}
