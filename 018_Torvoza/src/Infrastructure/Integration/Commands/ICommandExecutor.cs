/*
 * Runs a command and answers whether a given command can be executed.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutor
    {
        ICommandExecutionResult Execute(ICommand cmd);
        bool CanExecute(ICommand cmd);
    }
}
