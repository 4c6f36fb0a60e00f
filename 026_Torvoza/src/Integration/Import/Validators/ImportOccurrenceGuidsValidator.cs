/*
 * Builds an ImportOccurrenceGuids command for a set of model instance ids. The occurrence id comes
 * from the request or, if the request has none, from the occurrence the execution context records
 * as created for exactly those ids in that order. A request with neither source becomes an invalid
 * but still needed result, with a localised error listing the quoted ids.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;
using Languages;

namespace Integration.Import.Validators
{
    public class ImportOccurrenceGuidsValidator : CommandValidator<ImportOccurrenceGuidsAsInModel>
    {
        public Func<ImportOccurrenceGuidsAsInModel, ICommandExecutionContext, bool> OccurrenceIsCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.InstanceIds)).Any();

        /// <summary>
        /// Single throws unless exactly one earlier creation matches the id sequence. Validate
        /// calls this only after OccurrenceIsCreated has returned true for the same request.
        /// </summary>
        public Func<ImportOccurrenceGuidsAsInModel, ICommandExecutionContext, PlannedOccurrenceId> GetCreatedOccurrenceId = 
            (request, context) => context.Find<CreateOccurrenceForComponent, OccurrenceCreated>(
                        (req, e) => req.ComponentIds.SequenceEqual(request.InstanceIds)).Select(e => e.OccurrenceId).Single();

        protected override ICommandValidationResult Validate(ImportOccurrenceGuidsAsInModel request, ICommandExecutionContext context)
        {
            if (!request.OccurrenceId.HasValue && !OccurrenceIsCreated(request, context))
            {
                // Quotes and comma-joins the ids: [a, b] becomes "a", "b". DefaultIfEmpty stops
                // Aggregate throwing on an empty list, so no ids yields an empty string.
                var ids = request.InstanceIds.Select(id => string.Format("\"{0}\"", id)).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
                return new CommandValidatorResult { IsStillNeeded = true, IsStillValid = false, ErrorDescription = string.Format(Language.GetLang("LANG_OCCURRENCE_WAS_NOT_CREATED_FOR_THE_INSTANCES"),ids)};
            }
            var result = new CommandValidatorResult {IsStillNeeded = true, IsStillValid = true};
            result.Command = new ImportOccurrenceGuids { InstanceIds = request.InstanceIds, OccurrenceId = !request.OccurrenceId.HasValue ? GetCreatedOccurrenceId(request, context) : request.OccurrenceId.Value };
            return result;
        }
    }
}
