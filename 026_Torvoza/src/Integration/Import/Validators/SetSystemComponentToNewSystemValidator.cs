/*
 * Builds a SetSystemComponent command that binds one modelled component's occurrence to a system.
 * Each of the two ids comes from the request if present, otherwise from the context. The system is
 * found by matching the modelled system id. The occurrence is found by looking for any created
 * occurrence whose component list contains the modelled component. If either id cannot be
 * resolved, the result is needed but invalid.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Validators
{
    public class SetSystemComponentToNewSystemValidator : CommandValidator<SetSystemComponentAsInModel>
    {
        public Func<SetSystemComponentAsInModel, ICommandExecutionContext, bool> SystemIsCreated = (request, context) =>
            context.Find<CreateSystemForModelledSystem, SystemCreated>(
                (req, e) => req.ModelledSystemId == request.ModelledSystemId).Any();

        /// <summary>
        /// The cast narrows the created system id to int. Single throws on zero or several matches.
        /// </summary>
        public Func<SetSystemComponentAsInModel, ICommandExecutionContext, int> GetCreatedSystemId =
            (request, context) => (int)context.Find<CreateSystemForModelledSystem, SystemCreated>(
                (req, e) => req.ModelledSystemId == request.ModelledSystemId).Select(e => e.SystemId).Single();

        /// <summary>
        /// Unlike the ordered whole-sequence match used elsewhere, this checks membership. A
        /// component grouped with others into one occurrence still finds that occurrence: component
        /// 7 matches an occurrence created for [5, 7, 9].
        /// </summary>
        public Func<SetSystemComponentAsInModel, ICommandExecutionContext, bool> OccurrenceIsCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                (req, e) => req.ComponentIds.Contains(request.ModelledSystemComponentId)).Any();

        /// <summary>
        /// Single throws if the component appears in no created occurrence's id list or in more
        /// than one.
        /// </summary>
        public Func<SetSystemComponentAsInModel, ICommandExecutionContext, int> GetCreatedOccurrenceId =
            (request, context) => (int)context.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                (req, e) => req.ComponentIds.Contains(request.ModelledSystemComponentId)).Select(e => e.OccurrenceId).Single();

        protected override ICommandValidationResult Validate(SetSystemComponentAsInModel request, ICommandExecutionContext context)
        {
            // Each side is acceptable if the request already has the id or an earlier creation can
            // supply it.
            if ((!request.SystemId.HasValue && !SystemIsCreated(request, context)) || 
                (!request.SystemComponentOccurrenceId.HasValue && !OccurrenceIsCreated(request,context)))
            {
                // The error text is formatted with the modelled system id and the single modelled
                // component id.
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_EITHER_SYSTEM_OR_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"), request.ModelledSystemId, request.ModelledSystemComponentId) };
            }
            var result = new CommandValidatorResult { IsStillNeeded = true, IsStillValid = true };
            result.Command = new SetSystemComponent
                {
                    SystemId = !request.SystemId.HasValue ? GetCreatedSystemId(request, context) : request.SystemId.Value,
                    SystemComponentOccurrenceId = !request.SystemComponentOccurrenceId.HasValue ? GetCreatedOccurrenceId(request, context) : request.SystemComponentOccurrenceId.Value
                };
            return result;
        }
    }
}
