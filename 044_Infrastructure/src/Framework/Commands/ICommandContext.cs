using Infrastructure.Framework.Execution;
using Infrastructure.Framework.LifeCycle;
using Infrastructure.Framework.Sagas;

namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// The unit of work of one command: what is raised while it runs is committed or rolled back together.
    /// </summary>
    public interface ICommandContext : ITransaction
    {
        ICommand Command { get; }
        IExecutionContext ExecutionContext { get; }
    }

    public interface ICommandContextFactory
    {
        ICommandContext Build(ICommand command);
        ICommandContext Build(ISaga saga, ICommand command);
    }

    /// <summary>
    /// Holds the context of the command running on the current thread.
    /// </summary>
    public interface ICommandContextManager
    {
        bool HasCurrent { get; }
        ICommandContext GetCurrent();
        ICommandContext EstablishForCommand(ICommand command);
    }
}
