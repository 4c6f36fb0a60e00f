/*
 * Runs a single command; CanExecute reports whether this executor can run it.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutor
    {
        ICommandExecutionResult Execute(ICommand cmd);

        bool CanExecute(ICommand cmd);
    }
}
