/*
 * Wraps another command handler manager so that each command runs inside a Revit transaction named
 * after the command's full type name, using the stored command data.
 */
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit
{
    public class TransactionalCommandHandlerManager : ICommandHandlerManager
    {
        private readonly ICommandHandlerManager @internal;
        private readonly IRevitCommandData commandData;

        public TransactionalCommandHandlerManager(ICommandHandlerManager @internal, IRevitCommandData commandData)
        {
            this.@internal = @internal;
            this.commandData = commandData;
        }

        public void Handle(Infrastructure.Framework.Commands.ICommand command)
        {
            // The inner Handle call sits in the lambda so it executes within the transaction.
            RevitTaskExecutor.ExecuteInTransaction(command.GetType().FullName, () => @internal.Handle(command), commandData);
        }
    }
}
