/*
 * Turns a model-based membership request into a SetComponentMembership command. The system id and
 * the occurrence id each come from the request or, when absent, from what the execution context
 * records as created earlier in the same run. If either side cannot be resolved, the result is
 * invalid, with a localised error naming the modelled system and components.
 */
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Validators
{
    public class CreateSystemMembershipNewSystemAndNewOccurrenceValidator : CommandValidator<SetComponentMembershipAsInModel>
    {
        protected override ICommandValidationResult Validate(SetComponentMembershipAsInModel request, ICommandExecutionContext context)
        {
            // Each id may come from the request or from an earlier creation. The request is
            // invalid as soon as either side has neither source.
            if ((!request.SystemId.HasValue && !context.SystemHasBeenCreatedInDb(request.ModelledSystemId))
                || (!request.OccurrenceId.HasValue && !context.OccurrenceHasBeenCreatedInDb(request.ModelledComponentIds)))
            { 
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_EITHER_SYSTEM_OR_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledSystemId, string.Join(", ", request.ModelledComponentIds)) };
            }
            // The context lookups below rely on the check above, which confirmed that a created
            // record exists for each id the request lacks.
            var command = new SetComponentMembership
                            {
                                SystemId = !request.SystemId.HasValue ? context.GetCreatedSystemIdInDb(request.ModelledSystemId) : request.SystemId.Value,
                                OccurrenceId = !request.OccurrenceId.HasValue ? context.GetCreatedOccurrenceIdInDb(request.ModelledComponentIds) : request.OccurrenceId.Value
                            };
            // Adds the systems the component should leave to the new command's own list,
            // unchanged.
            command.SystemsNoLongerAMemberOf.AddRange(request.SystemsNoLongerAMemberOf);
            return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = true,
                    Command = command
                };
        }
    }
}
