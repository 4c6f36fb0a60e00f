/*
 * Runs a CreateOccurrence command. It asks the occurrence service to add an occurrence for the
 * command's article and quantity, then reloads it through the occurrences manager to get the
 * identifier it reports. On success it yields one OccurrenceCreated event that carries the
 * reloaded identifier. If the reload gives nothing or an empty value, the result is a failure
 * carrying a CommandPipelineException with a localized message.
 */
using System;
using System.Linq;
using Domain;
using Domain.Services.Occurrences;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Executors
{
    public class CreateOccurrenceExecutor : CommandExecutor<CreateOccurrence>
    {
        private readonly ICreateOccurrenceService service;
        private readonly IOccurrencesManager manager;

        public CreateOccurrenceExecutor(ICreateOccurrenceService service, IOccurrencesManager manager)
        {
            this.service = service;
            this.manager = manager;
        }

        public override ICommandExecutionResult ExecuteConcrete(CreateOccurrence cmd)
        {
            Occurrence occ = service.AddOccurrence(cmd.ArticleId, cmd.Quantity);

            // The new occurrence goes in as a one-element array, and only the Value of the first
            // refetched entry is kept. An empty refetch leaves null, which the check below treats
            // as a failure.
            var refetchedOccurrence = manager.RefetchItems(new[] {occ})
                              .Select(x => x.Value)
                              .FirstOrDefault();

            if (refetchedOccurrence == null || refetchedOccurrence.IsEmpty())
            {
                // The localized template gets the article id as argument 0 and the quantity as
                // argument 1, and the finished text is stored in both the exception and
                // ErrorDescription.
                string errorDescription = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_OCCURRENCE"), 
                    cmd.ArticleId, cmd.Quantity);
               
                return new CommandExecutorResult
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
                        OccurrenceId = refetchedOccurrence
                    }
                }
            };
        }
    }
}
