/*
 * Handles a CreateOccurrence command by having the occurrence service add and save an occurrence
 * for the command's article and quantity. It then refetches that occurrence through the
 * occurrences manager to obtain its planned identifier. A successful result carries one
 * OccurrenceCreated event holding that identifier. If the refetch gives nothing usable, a failed
 * result with a localized message and a CommandPipelineException is returned instead.
 */
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;
using System;

namespace Integration.Import.Executors
{
    public class CreateOccurrenceExecutor : CommandExecutor<CreateOccurrence>
    {
        private readonly ICreateOccurrenceService service;
        private readonly IOccurrencesManager manager;

        public CreateOccurrenceExecutor(
            ICreateOccurrenceService service,
            IOccurrencesManager manager)
        {
            this.service = service;
            this.manager = manager;
        }

        public override ICommandExecutionResult ExecuteConcrete(CreateOccurrence cmd)
        {
            var newOccurrence = service.AddSaveOccurrence(cmd.ArticleId, cmd.Quantity);

            // The new occurrence is wrapped in a one-element array so the batch refetch can be
            // reused; FirstOrDefault gives null when the refetch returns no entries.
            PlannedOccurrenceId planned = manager.RefetchItems(new[] { newOccurrence }).Select(x => x.Value).FirstOrDefault();

            // A null identifier and an empty identifier both count as a failed reload, so no event
            // is ever raised with an unusable id.
            if (planned == null || planned.IsEmpty())
            {
                // The localized template receives the article id and the quantity as its two
                // format arguments.
                var errorDescription = string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_OCCURRENCE"), cmd.ArticleId, cmd.Quantity);

                return new CommandExecutorResult()
                {
                    IsSuccessful = false,
                    Exception = new CommandPipelineException(errorDescription),
                    ErrorDescription = errorDescription
                };
            }

            return new CommandExecutorResult
            {
                IsSuccessful = true,
                Events = new[]
                { 
                    new OccurrenceCreated
                    {
                        OccurrenceId = planned
                    }
                }
            };
        }
    }
}
