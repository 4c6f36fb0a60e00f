/*
 * Builds a LinkOccurrence command that links the modelled component ids to an occurrence. The
 * occurrence id comes from the request, or else from the OccurrenceCreated whose component ids
 * equal the modelled ones in the same order. If neither exists, the request is marked invalid with
 * the quoted ids.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;

namespace Integration.Import.Validators
{
    public class LinkOccurrenceValidator : CommandValidator<LinkOccurrenceAsInModel>
    {

        protected override ICommandValidationResult Validate(LinkOccurrenceAsInModel request, ICommandExecutionContext context)
        {
            // Only the combination of no supplied OccurrenceId and no recorded creation is an
            // error.
            if (!request.OccurrenceId.HasValue && !OccurrenceIsCreated(request, context))
            {
                return new CommandValidatorResult
                {
                    IsStillNeeded = true,
                    IsStillValid = false,
                    ErrorDescription = String.Format(Language.GetLang("LANG_OCCURRENCE_WAS_NOT_CREATED_FOR_THE_INSTANCE"),
                        request.ModelledComponentIds.Select(id => $"\"{id}\"").DefaultIfEmpty(String.Empty).Aggregate((res, next) => res + ", " + next))
                };
            }

            return new CommandValidatorResult
            {
                IsStillNeeded = true,
                IsStillValid = true,
                Command = new LinkOccurrence
                {
                    OccurrenceId = request.OccurrenceId.Else(() => GetCreatedOccurrenceId(request, context)),
                    InstanceIds = request.ModelledComponentIds,
                    IsNew = !request.OccurrenceId.HasValue
                }
            };
        }

        /// <summary>
        /// Matching is order-sensitive via SequenceEqual.
        /// </summary>
        public Func<LinkOccurrenceAsInModel, ICommandExecutionContext, Boolean> OccurrenceIsCreated = (request, context) =>
            context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.ModelledComponentIds)).Any();

        /// <summary>
        /// Single throws unless exactly one creation matches. The guard in Validate ensures at
        /// least one does.
        /// </summary>
        public Func<LinkOccurrenceAsInModel, ICommandExecutionContext, PlannedOccurrenceId> GetCreatedOccurrenceId = (request, context)
            => context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.SequenceEqual(request.ModelledComponentIds)).Select(e => e.OccurrenceId).Single();
    }
}
