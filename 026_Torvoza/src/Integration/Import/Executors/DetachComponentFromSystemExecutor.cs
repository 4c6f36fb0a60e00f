/*
 * Removes a planned system from an occurrence's system memberships and saves the occurrence with a
 * database persister.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Executors
{
    public class DetachComponentFromSystemExecutor : CommandExecutor<DetachComponentFromSystem> {
        private readonly IOccurrencesManager occurrencesManager;
        private readonly IPlannedSystemsManager systemManager;
        private readonly ISqlExecuter sqlExecuter;

        public DetachComponentFromSystemExecutor(IOccurrencesManager occurrencesManager, IPlannedSystemsManager systemManager, ISqlExecuter sqlExecuter) {
            this.occurrencesManager = occurrencesManager;
            this.systemManager = systemManager;
            this.sqlExecuter = sqlExecuter;
        }

        public override ICommandExecutionResult ExecuteConcrete(DetachComponentFromSystem cmd) {
            // Both ids are unwrapped through Value before the lookup.
            var occurrence = occurrencesManager.GetByID(cmd.OccurrenceId.Value);
            var system = systemManager.GetByID(cmd.SystemId.Value);
            var persister = new DbItemPersister<Occurrence>(sqlExecuter);

            // Whether the system was in the list is not checked; the occurrence is saved either
            // way.
            occurrence.MemberOfSystems.Remove(system);
            persister.Save(occurrence);

            // Success carries no events, so the execution context has no event to find for this
            // change later.
            return new CommandExecutorResult {
                IsSuccessful = true
            };
        }
    }
}
