/*
 * Builds a SetSystemClassification command that carries the request's classification. The system
 * id comes from the request's PlannedSystemId or, failing that, from the one system the context
 * shows was created for the same modelled system id. A request with neither is reported as needed
 * but invalid, with a localised error naming the modelled system.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Languages;

namespace Integration.Import.Validators
{
    public class SetSystemClassificationValidator : CommandValidator<SetSystemClassificationRequest>
    {
        public Func<SetSystemClassificationRequest, ICommandExecutionContext, bool> SystemIsCreated = (request, context) =>
            context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => req.ModelledSystemId == request.ModelledSystemId).Any();

        /// <summary>
        /// Single throws unless exactly one earlier creation matches. The cast narrows the created
        /// system id to int.
        /// </summary>
        public Func<SetSystemClassificationRequest, ICommandExecutionContext, int> GetCreatedSystemId = 
            (request, context) => (int)context.Find<CreateSystemForModelledSystem, SystemCreated>(
                        (req, e) => req.ModelledSystemId == request.ModelledSystemId).Select(e => e.SystemId).Single();

        protected override ICommandValidationResult Validate(SetSystemClassificationRequest request, ICommandExecutionContext context)
        {
            if (!request.PlannedSystemId.HasValue && !SystemIsCreated(request, context))
            {
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_THE_SYSTEM_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledSystemId) };
            }
            // The fallback lookup can only succeed when a created system exists, and the check
            // above ensures that whenever PlannedSystemId is missing.
            return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = true,
                    Command = new SetSystemClassification { SystemId = request.PlannedSystemId.Else(() => GetCreatedSystemId(request, context)), Classification = request.Classification }
                };
        }
    }
}
