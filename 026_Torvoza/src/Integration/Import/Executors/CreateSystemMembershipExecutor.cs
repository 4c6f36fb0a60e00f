/*
 * Handles a SetComponentMembership command. It loads the occurrence and the system by the
 * command's ids, adds the system to the occurrence's memberships, drops the systems listed as no
 * longer containing it, and saves the occurrence. If the occurrence then has no primary system, a
 * primary_system row is inserted and the occurrence is reloaded. When the occurrence is the
 * system's own system component, nothing is changed and success is returned.
 */
using Domain;
using Infrastructure.Integration.Commands;
using Infrastructure.Data;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Infrastructure.Extensions;

namespace Integration.Import.Executors
{
    public class CreateSystemMembershipExecutor : CommandExecutor<SetComponentMembership>
    {
        private readonly IOccurrencesManager occurrencesManager;
        private readonly IPlannedSystemsManager systemManager;
        private readonly ISqlExecuter sqlExecuter;

        public CreateSystemMembershipExecutor(IOccurrencesManager occurrencesManager, IPlannedSystemsManager systemManager, ISqlExecuter sqlExecuter)
        {
            this.occurrencesManager = occurrencesManager;
            this.systemManager = systemManager;
            this.sqlExecuter = sqlExecuter;
        }

        public override ICommandExecutionResult ExecuteConcrete(SetComponentMembership cmd)
        {
            // Both managers look items up by string-valued ids, so the command's ids are converted
            // with ToString.
            var occurrenceId = new PlannedOccurrenceId { Value = cmd.OccurrenceId.ToString() };
            var systemId = new PlannedSystemId { Value = cmd.SystemId.ToString() };
            var occurrence = this.occurrencesManager.GetByID(occurrenceId);
            var system = this.systemManager.GetByID(systemId);
            var systemsToRemovePrimary = cmd.SystemsNoLongerAMemberOf.ToList();

            // The system component of this system gets neither a membership change nor a
            // primary-system row.
            if (system.SystemComponent != null && system.SystemComponent.Id == occurrence.Id)
            {
                // Don't set membership on the first component in a system, return true.
                return new CommandExecutorResult { IsSuccessful = true };
            }

            var itemPersister = new DbItemPersister<Domain.Occurrence>(sqlExecuter);

            // AddUnique keeps a system that is already a membership from being added a second
            // time.
            occurrence.MemberOfSystems.AddUnique(system);
            // Memberships are matched on an integer Id, so each removed system id is cast to int
            // before the comparison.
            systemsToRemovePrimary.ForEach(removedSystemId => occurrence.MemberOfSystems.RemoveWhere(s => s.Id.Equals((int)removedSystemId)));
            // The membership change is persisted before the primary system is examined, so it
            // stays saved even if setting the primary afterwards fails.
            itemPersister.Save(occurrence);

            if (!PrimarySystemIsDefined(occurrence))
            {
                var result = SetAsPrimary(system, occurrence);
                if (!result.HasValue) return new CommandExecutorResult { IsSuccessful = false, ErrorDescription = result.Exception };
            }

            return new CommandExecutorResult { IsSuccessful = true };
        }

        /// <summary>
        /// Inserts the pair with named parameters. On success the occurrence is reloaded so the
        /// returned value reflects the new row; otherwise an error result carrying a localized
        /// message is returned.
        /// </summary>
        private Result<Domain.Occurrence> SetAsPrimary(Domain.System system, Domain.Occurrence occurrence)
        {
            var parameters = new Dictionary<string, object>
            {
                {"system_id", system.Id}, {"occurrence_id", occurrence.Id}
            };

            bool setSuccessfully = sqlExecuter.ExecuteNonQuery(@"INSERT INTO primary_system (system_id, occurrence_id) VALUES (:system_id, :occurrence_id)", parameters);
            return setSuccessfully ? occurrencesManager.Reload(occurrence) : Result<Domain.Occurrence>.Error(Languages.Language.GetLang("LANG_UNABLE_TO_SET_THE_PRIMARY_SYSTEM"));
        }

        private static bool PrimarySystemIsDefined(Domain.Occurrence occurrence)
        {
            // A PrimarySystemId of zero or below is treated as no primary system.
            return occurrence.PrimarySystemId > 0;
        }
    }
}
