/*
 * Wraps another command handler manager so that every command is handled inside
 * RevitTaskExecutor.ExecuteInTransaction. The transaction is named after the command's full type
 * name and gets the command data that SystemComponentsScenario currently holds.
 */
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Components;

namespace Torvoza.Galtenix.Revit
{
    public class TransactionalCommandHandlerManager : ICommandHandlerManager
    {
        private readonly ICommandHandlerManager @internal;

        public TransactionalCommandHandlerManager(ICommandHandlerManager @internal)
        {
            this.@internal = @internal;
        }

        public void Handle(ICommand command)
        {
            RevitTaskExecutor.ExecuteInTransaction(command.GetType().FullName, () => @internal.Handle(command), SystemComponentsScenario.CommandData);
        }
    }
}
