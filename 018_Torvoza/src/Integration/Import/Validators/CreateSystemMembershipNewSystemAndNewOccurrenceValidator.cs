/*
 * Turns a request that places a component in a system into a SetComponentMembership command. The
 * system id and the occurrence id each come from the request, or else from what the context
 * records as created in the database for the modelled system or components. If either id cannot be
 * resolved, the request is marked invalid with a localized message.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;
using System;

namespace Integration.Import.Validators
{
    public class CreateSystemMembershipNewSystemAndNewOccurrenceValidator : CommandValidator<SetComponentMembershipAsInModel>
    {
        protected override ICommandValidationResult Validate(SetComponentMembershipAsInModel request, ICommandExecutionContext context)
        {
            // Rejects the request if either side is unresolved: no SystemId and no created system,
            // or no OccurrenceId and no created occurrence.
            if (!(request.SystemId.HasValue || context.SystemHasBeenCreatedInDb(request.ModelledSystemId))
                || !(request.OccurrenceId.HasValue || context.OccurrenceHasBeenCreatedInDb(request.ModelledComponentIds)))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_EITHER_SYSTEM_OR_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledSystemId, request.ModelledComponentIds)
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new SetComponentMembership
                {
                    SystemId = request.SystemId.Else(() => context.GetCreatedSystemIdInDb(request.ModelledSystemId)),
                    OccurrenceId = request.OccurrenceId.Else(() => context.GetCreatedOccurrenceIdInDb(request.ModelledComponentIds))
                }
            };
        }
    }
}
