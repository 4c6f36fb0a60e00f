/*
 * Stores the IFC GUIDs of an occurrence's model instances in the database, converting each Revit
 * unique id first. The occurrence must load, otherwise the command aborts.
 */
using System.Linq;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Languages;

namespace Integration.Import.Executors
{
    public class ImportOccurrenceGuidsExecutor : CommandExecutor < ImportOccurrenceGuids > {
        private readonly ISqlExecuter executer;
        private readonly IOccurrencesManager occurrenceManager;

        public ImportOccurrenceGuidsExecutor(ISqlExecuter executer, IOccurrencesManager occurrenceManager) {
            this.executer = executer;
            this.occurrenceManager = occurrenceManager;
        }

        public override ICommandExecutionResult ExecuteConcrete(ImportOccurrenceGuids cmd) {
            var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId);
            // A missing occurrence is thrown as a CommandPipelineException, not returned as a
            // failed result.
            if (occurrence == null) {
                var errorDescription = string.Format(
                    Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"),
                    cmd.OccurrenceId
                );
                throw new CommandPipelineException(errorDescription);
            }

            var idStorage = new OccurrenceIfcGuidPersister(executer);
            // The conversion is lazy and runs as StoreInDb enumerates. The GUIDs are stored
            // against the loaded occurrence's own Id.
            idStorage.StoreInDb(occurrence.Id, cmd.InstanceIds.Select(guid => IfcGuid.RevitElementUniqueIdToIfcGuid(guid)));
            // The event likewise reports the loaded occurrence's Id.
            return new CommandExecutorResult {
                IsSuccessful = true,
                Events = new[] {
                    new OccurrenceGuidsImported {OccurrenceId = occurrence.Id}
                }
            };
        }
    }
}
