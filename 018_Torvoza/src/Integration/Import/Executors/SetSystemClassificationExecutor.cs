/*
 * Sets a system's classification through the system service and turns a result without a value
 * into a failed result.
 */
namespace Integration.Import.Executors
{
	using Infrastructure.Integration.Commands;

	public class SetSystemClassificationExecutor : CommandExecutor<SetSystemClassification>
	{
		private readonly ISystemService service;

		public SetSystemClassificationExecutor(ISystemService service)
		{
			this.service = service;
		}

		public override ICommandExecutionResult ExecuteConcrete(SetSystemClassification cmd)
		{
			var result = this.service.SetClassification(cmd.SystemId, cmd.Classification);

			if (result.HasValue == false)
			{
				// The result's Exception member is used directly as the error description text.
				return new CommandExecutorResult { IsSuccessful = false, ErrorDescription = result.Exception };
			}

			return new CommandExecutorResult { IsSuccessful = true };
		}
	}
}
