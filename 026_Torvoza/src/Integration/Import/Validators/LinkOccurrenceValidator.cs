/*
 * Builds a LinkOccurrence command for a set of modelled component ids. The occurrence id is taken
 * from the request or, when missing, from the occurrence the context records as created for
 * exactly that ordered id sequence. The command also records whether the occurrence was newly
 * created in this run. If no id can be resolved, the result stays needed but invalid, with a
 * localised error listing the ids.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;
using Languages;

namespace Integration.Import.Validators
{
    public class LinkOccurrenceValidator : CommandValidator<LinkOccurrenceAsInModel>
    {
        public Func<LinkOccurrenceAsInModel, ICommandExecutionContext, bool> OccurrenceIsCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.ModelledComponentIds)).Any();

        /// <summary>
        /// Single throws on zero or several matching creations. Validate calls it only when the
        /// request has no id and OccurrenceIsCreated has confirmed a match.
        /// </summary>
        public Func<LinkOccurrenceAsInModel, ICommandExecutionContext,PlannedOccurrenceId> GetCreatedOccurrenceId = 
            (request, context) => context.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                        (req, e) => req.ComponentIds.SequenceEqual(request.ModelledComponentIds)).Select(e => e.OccurrenceId).Single();

        protected override ICommandValidationResult Validate(LinkOccurrenceAsInModel request, ICommandExecutionContext context)
        {
            if (!request.OccurrenceId.HasValue && !OccurrenceIsCreated(request, context))
            {
                // Same quoting as elsewhere: [a, b] gives "a", "b", and an empty list gives an
                // empty string instead of an Aggregate exception.
                var ids = request.ModelledComponentIds.Select(id => string.Format("\"{0}\"", id)).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_OCCURRENCE_WAS_NOT_CREATED_FOR_THE_INSTANCE"),ids) };
            }
            var result = new CommandValidatorResult { IsStillNeeded = true, IsStillValid = true };
            // IsNew is true exactly when the id came from this run's creation rather than from the
            // request.
            result.Command = new LinkOccurrence { InstanceIds = request.ModelledComponentIds, OccurrenceId = !request.OccurrenceId.HasValue ? GetCreatedOccurrenceId(request, context) : request.OccurrenceId.Value, IsNew = !request.OccurrenceId.HasValue };
            return result;
        }
    }
}
