/*
 * Removes a system from an occurrence's system memberships and saves the occurrence; the system
 * record is only looked up, never saved.
 */
namespace Integration.Import.Executors
{
	using Infrastructure.Data;
	using Infrastructure.Integration.Commands;

	public class DetachComponentFromSystemExecutor : CommandExecutor<DetachComponentFromSystem>
	{
		private readonly IOccurrencesManager occurrencesManager;
		private readonly IPlannedSystemsManager systemManager;
		private readonly ISqlExecuter sqlExecuter;

		public DetachComponentFromSystemExecutor(IOccurrencesManager occurrencesManager, IPlannedSystemsManager systemManager, ISqlExecuter sqlExecuter)
		{
			this.occurrencesManager = occurrencesManager;
			this.systemManager = systemManager;
			this.sqlExecuter = sqlExecuter;
		}

		public override ICommandExecutionResult ExecuteConcrete(DetachComponentFromSystem cmd)
		{
			var occurrence = occurrencesManager.GetByID(cmd.OccurrenceId.Value);
			var system = systemManager.GetByID(cmd.SystemId.Value);

			// The change is saved through a DbItemPersister created for this call alone.
			var persister = new DbItemPersister<Domain.Occurrence>(sqlExecuter);

			occurrence.MemberOfSystems.Remove(system);
			persister.Save(occurrence);
			
			// Success carries no events, so later steps cannot find this detach in the execution
			// context.
			return new CommandExecutorResult { IsSuccessful = true };
		}
	}
}
