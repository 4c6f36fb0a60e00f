/*
 * Holds the committed context: GetNext returns a copy to work on, and only Commit makes a copy
 * current, so uncommitted results are dropped.
 */
namespace Infrastructure.Integration.Commands
{
	public class CommandExecutionContextProvider
	{
		private CommandExecutionContext current;

		public CommandExecutionContextProvider()
		{
			current = new CommandExecutionContext();
		}

		public CommandExecutionContext GetNext()
		{
			return current.Clone();
		}

		public void Commit(CommandExecutionContext context)
		{
			this.current = context;
		}
	}
}
