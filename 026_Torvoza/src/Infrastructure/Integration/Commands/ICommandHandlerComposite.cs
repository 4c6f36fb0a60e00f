/*
 * Handles a request as a set of commands and returns a composite result.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandHandlerComposite
    {
        ICompositeCommandResult Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider);
    }
}
