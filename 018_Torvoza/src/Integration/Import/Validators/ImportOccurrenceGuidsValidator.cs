/*
 * Builds an ImportOccurrenceGuids command that ties the request's instance ids to an occurrence.
 * The occurrence id comes from the request if present. Otherwise it comes from the
 * OccurrenceCreated recorded for a CreateOccurrenceForComponent whose component ids equal the
 * instance ids. If neither exists, the request is marked invalid and the error lists the instance
 * ids.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class ImportOccurrenceGuidsValidator : CommandValidator<ImportOccurrenceGuidsAsInModel>
    {

        protected override ICommandValidationResult Validate(ImportOccurrenceGuidsAsInModel request, ICommandExecutionContext context)
        {
            // Rejects only when no OccurrenceId is given and no matching occurrence creation is
            // found.
            if (!request.OccurrenceId.HasValue && !OccurrenceIsCreated(request, context))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_OCCURRENCE_WAS_NOT_CREATED_FOR_THE_INSTANCES"),
                        request.InstanceIds.Select(id => $"\"{id}\"").DefaultIfEmpty(String.Empty).Aggregate((res, next) => res + ", " + next))
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new ImportOccurrenceGuids
                {
                    OccurrenceId = request.OccurrenceId.Else(() => GetCreatedOccurrenceId(request, context)),
                    InstanceIds = request.InstanceIds
                }
            };
        }

        /// <summary>
        /// Order matters: SequenceEqual requires the same ids in the same positions, so [a, b] and
        /// [b, a] do not match.
        /// </summary>
        public Func<ImportOccurrenceGuidsAsInModel, ICommandExecutionContext, Boolean> OccurrenceIsCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.InstanceIds)).Any();

        /// <summary>
        /// Single requires exactly one matching creation and throws on none or several. Validate
        /// calls it only after OccurrenceIsCreated has found at least one.
        /// </summary>
        public Func<ImportOccurrenceGuidsAsInModel, ICommandExecutionContext, PlannedOccurrenceId> GetCreatedOccurrenceId = (request, context)
            => context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.InstanceIds)).Select(e => e.OccurrenceId).Single();
    }
}
