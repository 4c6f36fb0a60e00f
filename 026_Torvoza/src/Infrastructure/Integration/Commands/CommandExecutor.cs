/*
 * Base for a chain of executors. Each link runs commands of its own type and passes the rest to
 * its successor. The chain ends in a CommandPipelineException when no link fits.
 */
namespace Infrastructure.Integration.Commands {
    public abstract class CommandExecutor<TCommand> : ICommandExecutor where TCommand : ICommand {
        private ICommandExecutor Next { get; set; }

        public ICommandExecutor SetSuccessor(ICommandExecutor next) {
            Next = next;
            return this;
        }
        
        public ICommandExecutionResult Execute(ICommand cmd) {
            // The type test still guards the cast even if a subclass widens CanExecute.
            if (CanExecute(cmd) && cmd is TCommand) {
                return ExecuteConcrete((TCommand) cmd);
            }

            if (Next != null) {
                return Next.Execute(cmd);
            }

            throw new CommandPipelineException(string.Format("Command executor is not defined for the command {0}", cmd));
        }

        public abstract ICommandExecutionResult ExecuteConcrete(TCommand cmd);

        bool ICommandExecutor.CanExecute(ICommand cmd) {
            // Asks the whole chain, so the answer is true if any link can run the command.
            return CanExecute(cmd) || Next != null && Next.CanExecute(cmd);
        }

        protected virtual bool CanExecute(ICommand cmd) {
            return cmd is TCommand;
        }
    }
}
