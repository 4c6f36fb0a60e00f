/*
 * Produces a LinkSystem command that ties a modelled system id to a stored system id. The stored
 * id is taken from the request or from a system the context shows was created earlier in the run.
 * If neither exists, the result is invalid with a localised error naming the modelled system.
 */
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Validators
{
    public class LinkSystemAsInModelValidator  : CommandValidator<LinkSystemAsInModel>
    {
        protected override ICommandValidationResult Validate(LinkSystemAsInModel request, ICommandExecutionContext context)
        {
            if (!request.SystemInDbId.HasValue && !context.SystemHasBeenCreatedInDb(request.SystemInModelId))
            {
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_THE_SYSTEM_WAS_NOT_CREATED"), request.SystemInModelId) };
            }
            var result = new CommandValidatorResult { IsStillNeeded = true, IsStillValid = true };
            // IsNew marks that the stored id came from this run's creation. The cast narrows the
            // context's returned id to int.
            result.Command = new LinkSystem
								{
									SystemInModelId = request.SystemInModelId,
									SystemInDbId = !request.SystemInDbId.HasValue ? (int)context.GetCreatedSystemIdInDb(request.SystemInModelId) : request.SystemInDbId.Value,
									IsNew = !request.SystemInDbId.HasValue
								};
            return result;
        }
    }
}
