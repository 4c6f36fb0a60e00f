namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// A request to change the system; handled by a Handle method of an <see cref="IHandleCommands"/> class.
    /// </summary>
    public interface ICommand
    {
    }

    /// <summary>
    /// Base class of the commands.
    /// </summary>
    public abstract class Command : ICommand
    {
    }

    /// <summary>
    /// Marks a class whose public Handle(TCommand) methods handle commands.
    /// </summary>
    public interface IHandleCommands
    {
    }

    /// <summary>
    /// Hands a command to the handler methods for its type.
    /// </summary>
    public interface ICommandHandlerManager
    {
        void Handle(ICommand command);
    }
}
