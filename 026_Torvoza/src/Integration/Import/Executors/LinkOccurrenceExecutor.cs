/*
 * Links a planned occurrence to the model instances named in the command and synchronizes their
 * data through the link service. External ids are resolved to internal ids, and then to instances,
 * before the service call. The event is raised only when the service reports success.
 */
using System.Linq;
using Infrastructure.Integration.Commands;
using Languages;
using Torvoza.Galtenix.Revit.ComponentLinking;

namespace Integration.Import.Executors {
    public class LinkOccurrenceExecutor<TInstance> : CommandExecutor<LinkOccurrence> {
        private readonly ICanLinkAndSync<TInstance> service;
        private readonly IOccurrencesManager occurrenceManager;
        private readonly IInstancesManager<TInstance> instanceManager;

        public LinkOccurrenceExecutor(ICanLinkAndSync<TInstance> service, IOccurrencesManager occurrenceManager, IInstancesManager<TInstance> instanceManager) {
            this.service = service;
            this.occurrenceManager = occurrenceManager;
            this.instanceManager = instanceManager;
        }

        public override ICommandExecutionResult ExecuteConcrete(LinkOccurrence cmd) {
            var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId);
            // A missing occurrence aborts with a CommandPipelineException rather than a failed
            // result.
            if (occurrence == null) {
                var errorDescription = string.Format(Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"),
                    cmd.OccurrenceId);
                throw new Infrastructure.Integration.CommandPipelineException(errorDescription);
            }

            var instanceIds =
                instanceManager.GetByExtIds(cmd.InstanceIds)
                    .Select(x => x.Value)
                    .ToList();

            // Empty ids, and ids whose instance cannot be loaded, are dropped silently. The
            // service can therefore receive fewer instances than requested, or none.
            var instances = instanceIds
                .Where(id => !id.IsEmpty())
                .Select(id => instanceManager.GetById(id))
                .Where(x => x != null)
                .ToList();

            var success = service.LinkAndSyncData(occurrence, instances, cmd.IsNew);

            // A false return yields a failed result with no exception and the default empty
            // description.
            return !success
                ? new CommandExecutorResult {
                    IsSuccessful = false
                }
                : new CommandExecutorResult {
                    IsSuccessful = true,
                    Events = new[] {
                        new OccurrenceSynchronized {
                            // The event takes the command's id through an explicit int cast.
                            OccurrenceId = (int) cmd.OccurrenceId
                        }
                    }
                };
        }
    }
}
