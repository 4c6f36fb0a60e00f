/*
 * Base for a chain of executors: each link runs commands of its own type and passes any other
 * command to its successor, throwing when no link is left.
 */
namespace Infrastructure.Integration.Commands
{
	using Infrastructure.Integration;

	public abstract class CommandExecutor<TCommand> : ICommandExecutor where TCommand : ICommand
	{
		public abstract ICommandExecutionResult ExecuteConcrete(TCommand cmd);

		private ICommandExecutor Next { get; set; }

		public ICommandExecutor SetSuccessor(ICommandExecutor next)
		{
			Next = next;

			return this;
		}

		public ICommandExecutionResult Execute(ICommand cmd)
		{
			// The type test is required as well as CanExecute, so an override returning true for
			// other types still cannot reach the cast with a command of the wrong type.
			if (CanExecute(cmd) && cmd is TCommand)
			{
				return ExecuteConcrete((TCommand)cmd);
			}

			if (Next != null)
			{
				return Next.Execute(cmd);
			}

			throw new CommandPipelineException(string.Format("Command executor is not defined for the command {0}", cmd));
		}

		bool ICommandExecutor.CanExecute(ICommand cmd)
		{
			// The interface version asks the whole remaining chain, while the protected one
			// answers for this link only.
			return CanExecute(cmd) || (Next != null && Next.CanExecute(cmd));
		}

		protected virtual bool CanExecute(ICommand cmd)
		{
			return cmd is TCommand;
		}
	}
}
