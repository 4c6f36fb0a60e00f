/*
 * Builds a SetSystemClassification command carrying the request's classification. The system id
 * comes from the request's PlannedSystemId, or else from the SystemCreated recorded for a
 * CreateSystemForModelledSystem with the same modelled system id. If neither exists, the request
 * is marked invalid with a localized message naming the modelled id.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class SetSystemClassificationValidator : CommandValidator<SetSystemClassificationRequest>
    {
        protected override ICommandValidationResult Validate(SetSystemClassificationRequest request, ICommandExecutionContext context)
        {
            // Rejects only when no planned id is given and no creation is recorded for this
            // modelled system id.
            if (!request.PlannedSystemId.HasValue && !SystemIsCreated(request, context))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_THE_SYSTEM_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledSystemId)
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new SetSystemClassification
                {
                    SystemId = request.PlannedSystemId.Else(() => GetCreatedSystemId(request, context)),
                    Classification = request.Classification
                }
            };
        }

        /// <summary>
        /// Ids are compared with String.Equals, which is ordinal and case-sensitive, so "Sys1" and
        /// "sys1" do not match.
        /// </summary>
        public Func<SetSystemClassificationRequest, ICommandExecutionContext, Boolean> SystemIsCreated = (request, context) =>
            context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => String.Equals(req.ModelledSystemId, request.ModelledSystemId)).Any();

        /// <summary>
        /// Single needs exactly one recorded creation and throws on none or several. The matching
        /// SystemId is cast to Int32 for the command.
        /// </summary>
        public Func<SetSystemClassificationRequest, ICommandExecutionContext, Int32> GetCreatedSystemId = (request, context)
            => context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => String.Equals(req.ModelledSystemId, request.ModelledSystemId)).Select(e => (Int32)e.SystemId).Single();
    }
}
