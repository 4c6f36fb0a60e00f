/*
 * Handles a command request, taking execution contexts from a provider, and returns a composite
 * result.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandHandlerComposite
    {
        ICompositeCommandResult Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider);
    }
}
