/*
 * Wraps another command handler manager so that each handled command runs inside a Revit
 * transaction named after the command's full type name.
 */
using Infrastructure.Framework;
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

        public void Handle(ICommand command)
        {
            // The inner Handle call runs only inside the delegate given to ExecuteInTransaction,
            // with this manager's command data.
            RevitTaskExecutor.ExecuteInTransaction(command.GetType().FullName, () => { this.@internal.Handle(command); }, this.commandData);
        }
    }
}
