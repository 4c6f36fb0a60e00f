/*
 * Handles one command request within an execution context and returns its result.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandHandler
    {
        ICommandResult Handle(ICommandRequest cmd, ICommandExecutionContext context);
    }
}
