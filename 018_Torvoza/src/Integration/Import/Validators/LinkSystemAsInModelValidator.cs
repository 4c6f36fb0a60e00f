/*
 * Builds a LinkSystem command that pairs a system's model id with its database id. The database id
 * is taken from the request, or else looked up as the system the context created for that model
 * id. If neither is available, the request is marked invalid with a localized message naming the
 * model id.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;
using System;

namespace Integration.Import.Validators
{
    public class LinkSystemAsInModelValidator : CommandValidator<LinkSystemAsInModel>
    {
        protected override ICommandValidationResult Validate(LinkSystemAsInModel request, ICommandExecutionContext context)
        {
            // Invalid only when no database id was supplied and the context shows no system
            // created for this model id.
            if (!request.SystemInDbId.HasValue && !context.SystemHasBeenCreatedInDb(request.SystemInModelId))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_THE_SYSTEM_WAS_NOT_CREATED"), request.SystemInModelId)
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new LinkSystem
                {
                    SystemInModelId = request.SystemInModelId,
                    SystemInDbId = request.SystemInDbId.Else(() => (int)context.GetCreatedSystemIdInDb(request.SystemInModelId)),
                    IsNew = !request.SystemInDbId.HasValue
                }
            };
        }
    }
}
