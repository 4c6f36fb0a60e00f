/*
 * Assigns a system component occurrence to a system through the system service and reports success
 * with no events. Any failure can surface only as an exception.
 */
namespace Integration.Import.Executors
{
	using Infrastructure.Integration.Commands;

	public class SetSystemComponentToNewSystemExecutor : CommandExecutor<SetSystemComponent>
	{
		private readonly ISystemService service;

		public SetSystemComponentToNewSystemExecutor(ISystemService service)
		{
			this.service = service;
		}

		public override ICommandExecutionResult ExecuteConcrete(SetSystemComponent cmd)
		{
			service.SetSystemComponentToSystem(cmd.SystemComponentOccurrenceId, cmd.SystemId);
			return new CommandExecutorResult { IsSuccessful = true };
		}
	}
}
