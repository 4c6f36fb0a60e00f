/*
 * Stores an occurrence's IFC GUIDs, converted from the command's Revit unique ids, and emits an
 * OccurrenceGuidsImported event.
 */
namespace Integration.Import.Executors
{
	using Domain;
	using Domain.Services.Occurrences;
	using Infrastructure.Data;
	using Infrastructure.Integration;
	using Infrastructure.Integration.Commands;
	using Torvoza.Galtenix;
	using Torvoza.Galtenix.Language;
	using System.Linq;

	public class ImportOccurrenceGuidsExecutor : CommandExecutor<ImportOccurrenceGuids>
	{
		private readonly ISqlExecuter executer;
		private readonly IOccurrencesManager occurrenceManager;

		public ImportOccurrenceGuidsExecutor(ISqlExecuter executer, IOccurrencesManager occurrenceManager)
		{
			this.executer = executer;
			this.occurrenceManager = occurrenceManager;
		}

		public override ICommandExecutionResult ExecuteConcrete(ImportOccurrenceGuids cmd)
		{
			//fetch the occurrence
			var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId);
			// A missing occurrence throws a pipeline exception; the composite handler wraps it as
			// an execution exception and does not commit.
			if (occurrence == null)
			{
				var msg = string.Format(Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"), cmd.OccurrenceId);
				throw new CommandPipelineException(msg);
			}

			// Each Revit element unique id is converted to an IFC GUID before being stored against
			// the occurrence id.
			new OccurrenceIfcGuidPersister(executer).StoreInDb(occurrence.Id, cmd.InstanceIds.Select(guid => IfcGuid.RevitElementUniqueIdToIfcGuid(guid)));

			var result = new CommandExecutorResult();
			result.IsSuccessful = true;
			// The event replaces the default empty list, so the execution context can find this
			// import.
			result.Events = new OccurrenceGuidsImported[]
				{
					new OccurrenceGuidsImported{ OccurrenceId = occurrence.Id}
				};
			return result;
		}
	}
}
